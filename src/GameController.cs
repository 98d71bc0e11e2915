/*
 * Runs the game's screen flow as a static state machine. changeGameState records the previous
 * state and stops the hand animation when leaving GAME. It then arranges the bottom buttons, top
 * counters, drag input and sliding screens for the new state. One instance is kept in the static
 * i, and the Spinner property picks the game or editor spinner from the current state. Escape
 * opens an exit dialog that freezes the active spinner, and No restores its angular velocity. A
 * coroutine counts the coins text towards the saved coin total.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    public static GameState currentState;
    public static GameState previousState;
    /// <summary>
    /// Set in Awake to the first controller; other scripts reach the controller through it.
    /// </summary>
    public static GameController i;

    [Header("Spinner References")]
    public SpinnerBasicController spinnerGame;
    public SpinnerBasicController spinnerEditor;
    public InputEventHandler inputHandler;

    [Header("UI-Bottom references")]
    public SlideAnimation upgradeBtn;
    public SlideAnimation spinnerBtn;
    public SlideAnimation settingsBtn;
    public Image newSpinnerIcon;

    [Header("UI-Top references")]
    public SlideAnimation coinsHolder;
    public SlideAnimation rpmHolder;
    public RectTransform[] screens;
    [Space]

    public MenuSpinnersController menuSpinnersController;
    public UpgradesController upgradesController;
    public Image dimm;
    public SlideAnimation exitDialog;

    private float prePauseSpd;
    public static bool exitDialogVisible = false;
    private Coroutine animatedCoins;
    /// <summary>
    /// Screen aspect relative to 9:16 portrait; values above 1 mean a wider screen and widen the
    /// slide distance in showScreen.
    /// </summary>
    public static float wAspect = 1;

    void Awake()
    {
        if (i == null)
        {
            i = this;
        }
        else
        {
            DestroyImmediate(gameObject);
        }

        // Example: 1080x1920 gives 0.5625 / 0.5625 = 1, while 1440x1920 gives 0.75 / 0.5625, about
        // 1.33.
        wAspect = (float)Screen.width / Screen.height / 0.5625f;
    }

    void Start()
    {
        // Drag input stays off until the delayed first change to GAME turns it on.
        inputHandler.gameObject.SetActive(false);
        reloadCoins();

        StartCoroutine(startDelay());
    }

    public SpinnerBasicController Spinner
    {
        get
        {
            // The zero value names no state, so before the first change the game spinner is
            // returned.
            if (currentState == GameState.GAME || currentState == GameState.SPINNING || currentState == default(GameState))
            {
                return spinnerGame;
            }
            else
            {
                return spinnerEditor;
            }
        }
    }

    void Update()       //  Exit dialog window
    {
        if (!GameController.exitDialogVisible && Input.GetKeyDown(KeyCode.Escape))
        {
            this.OnQuitDialogClicked();
        }
    }

    public void OnQuitDialogClicked()
    {
        // Stores the spin rate before the body is put to sleep so OnExitNoClicked can set it back
        // after waking it.
        this.prePauseSpd = this.Spinner.spinnerRB.angularVelocity;
        this.Spinner.spinnerRB.Sleep();

        this.dimm.enabled = true;
        this.dimm.DOFade(0.72f, 0.15f);

        this.exitDialog.Visible(null);
        // Stops Update from reopening the dialog on further Escape presses.
        GameController.exitDialogVisible = true;
    }

    public void OnExitYesClicked()
    {
        PlayerController.Save();
        Application.Quit();
    }

    public void OnExitNoClicked()
    {
        this.Spinner.spinnerRB.WakeUp();
        this.Spinner.spinnerRB.angularVelocity = this.prePauseSpd;

        // The dim image is disabled only once the fade out finishes, so it stays visible while
        // fading.
        this.dimm.DOFade(0f, 0.15f).OnComplete( () => { this.dimm.enabled = false; } );

        this.exitDialog.Hidden(null);
        GameController.exitDialogVisible = false;
    }

    public void reloadCoins()
    {
        // Stops a count still running so two coroutines never write the text at once.
        if (animatedCoins != null)
            StopCoroutine(animatedCoins);

        this.animatedCoins = StartCoroutine(animatedCoinsText());
    }

    IEnumerator animatedCoinsText()
    {
        // The count starts from the number the text shows now, so that text must hold a plain
        // integer.
        int startValue = int.Parse(this.coinsHolder.transform.GetChild(0).GetComponent<Text>().text);
        int endValue = PlayerController.Player.Data.coins;
        // Steps are sized so the count lasts about 0.85 seconds at the current frame time.
        // Example: at 60 fps there are 51 steps, and going from 0 to 1000 coins adds 19 per step,
        // reaching 969.
        int steps = (int)(0.85f / Time.deltaTime);
        int delta = (endValue - startValue) / steps;

        for(int i = 0; i < steps; i++)
        {
            startValue += delta;
            this.coinsHolder.transform.GetChild(0).GetComponent<Text>().text = Mathf.Abs(startValue) + "";
            yield return new WaitForEndOfFrame();
        }

        // Sets the exact total, since integer division of the delta leaves a remainder.
        this.coinsHolder.transform.GetChild(0).GetComponent<Text>().text = PlayerController.Player.Data.coins + "";
    }

    public void changeGameState(GameState newState)
    {
        // A request for the current state does nothing, so buttons and screens are not animated
        // again.
        if (currentState == newState)
        {
            return;
        }

        previousState = currentState;
        switch (previousState)
        {
            // currentState has not changed yet, so Spinner still returns the game spinner; the
            // cast needs it to be a SpinnerController.
            case GameState.GAME:
                {
                    ((SpinnerController)this.Spinner).spinHandAnimationStop();
                    break;
                }
            default:
                break;
        }


        // Set before the switch so Spinner and the screen callbacks act on the new state.
        currentState = newState;
        switch (newState)
        {
            case GameState.GAME:        // -----------------   action
                {
                    this.Spinner.reloadSpinner(PlayerController.Player.Data.spinnerData, false, false);
                    ((SpinnerController)this.Spinner).reloadSpinnerValues();

                    this.upgradeBtn.SemiHidden(null);
                    this.spinnerBtn.SemiHidden(null);
                    this.settingsBtn.SemiHidden(null);
                    this.coinsHolder.Visible(null);
                    this.rpmHolder.Visible(null);
                    this.inputHandler.gameObject.SetActive(true);

                    // Screen 0 is the game screen; 1, 2 and 3 hold the upgrades, spinner select
                    // and settings controllers used in OnPreShowScreen.
                    showScreen(0);
                    break;
                }
            case GameState.SPINNING:    // -----------------   spinning
                {
                    ((SpinnerController)this.Spinner).spinnerIndicatorShow();

                    this.upgradeBtn.AlmostHidden(null);
                    this.spinnerBtn.AlmostHidden(null);
                    this.settingsBtn.AlmostHidden(null);
                    break;
                }
            // Only the state is recorded; nothing on screen changes.
            case GameState.SPINNING_FINISHED:       // -----------------  finished spinning
                {
                    break;
                }
            case GameState.MENU_SETTINGS:       // -----------------   menu settings
                {
                    this.upgradeBtn.SemiHidden(null);
                    this.spinnerBtn.SemiHidden(null);
                    this.settingsBtn.Visible(null);
                    this.coinsHolder.Hidden(null);
                    this.rpmHolder.Hidden(null);

                    showScreen(3);
                    this.inputHandler.gameObject.SetActive(false);
                    break;
                }
            case GameState.MENU_SPINNER:        // -----------------   spinner select
                {
                    // currentState is already MENU_SPINNER here, so this reloads the editor
                    // spinner from the saved data.
                    this.Spinner.reloadSpinner(PlayerController.Player.Data.spinnerData, false, false);

                    this.upgradeBtn.AlmostHidden(null);
                    this.spinnerBtn.AlmostHidden(null);
                    this.settingsBtn.AlmostHidden(null);
                    this.coinsHolder.Hidden(null);
                    this.rpmHolder.Hidden(null);

                    showScreen(2);
                    // Input stays on in spinner select, so drags turn the editor spinner.
                    this.inputHandler.gameObject.SetActive(true);
                    break;
                }
            case GameState.MENU_UPGRADE:
                {
                    this.upgradeBtn.Visible(null);
                    this.spinnerBtn.SemiHidden(null);
                    this.settingsBtn.SemiHidden(null);

                    showScreen(1);
                    this.coinsHolder.Visible(null);
                    this.rpmHolder.Hidden(null);
                    this.inputHandler.gameObject.SetActive(false);
                    break;
                }
            default:
                break;
        }
    }

    IEnumerator startDelay()
    {
        // currentState keeps its zero value until this first change to GAME.
        yield return new WaitForSeconds(0.2f);

        changeGameState(GameState.GAME);
    }

    void showScreen(int id)         //  Animating screen swiping
    {
        for (int i = 0; i < screens.Length; i++)
        {
            this.OnPreShowScreen();
            // Each screen moves to its index minus the target index, times the width. Example:
            // showing screen 2 with wAspect at or below 1 puts screen 0 at -1440, screen 2 at 0
            // and screen 3 at 720. OnPreShowScreen and the completion callback run once per
            // screen, not once per swipe.
            screens[i].DOLocalMoveX((i - id) * (wAspect <= 1 ? 720f : 720f * wAspect), 0.5f).OnComplete( () => { this.OnShowScreenCompleted(); } );
        }
    }

    private void OnPreShowScreen()
    {
        if (currentState == GameState.MENU_SPINNER)
        {
            screens[2].GetComponent<MenuSpinnersController>().PreShowUI();
        }

        // All menu screens are shown before the slide so they are visible while moving;
        // OnShowScreenCompleted hides them again only when the target is GAME.
        screens[1].GetComponent<UpgradesController>().Show();
        screens[2].GetComponent<MenuSpinnersController>().Show();
        screens[3].GetComponent<SettingsController>().Show();
    }

    private void OnShowScreenCompleted()
    {
        // The spinner select UI gets its ShowUI call once a slide has finished.
        if (currentState == GameState.MENU_SPINNER)
        {
            screens[2].GetComponent<MenuSpinnersController>().ShowUI();
        }

        if (currentState == GameState.GAME)
        {
            screens[1].GetComponent<UpgradesController>().Hide();
            screens[2].GetComponent<MenuSpinnersController>().Hide();
            screens[3].GetComponent<SettingsController>().Hide();
        }
    }

    public void OnUpgradeScreenClicked()        //  Button listeners
    {
        changeGameState(GameState.MENU_UPGRADE);
    }

    public void OnSpinnerSelectClicked()
    {
        changeGameState(GameState.MENU_SPINNER);
    }

    public void OnSettingsScreenClicked()
    {
        changeGameState(GameState.MENU_SETTINGS);
    }

    public void OnSpinnerGameScreenClicked()
    {
        changeGameState(GameState.GAME);
    }
}

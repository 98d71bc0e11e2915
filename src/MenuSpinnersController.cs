/*
 * Drives the spinner customisation menu: four tabs of part buttons (main, secondary, static, epic)
 * plus a colour strip. Each choice is written into the player's saved spinner data and pushed to
 * the game's spinner as a live preview. Start wires every part button by its child index, then
 * reloadAll greys out the parts and colours the player's level hasn't reached, counts the unlocked
 * items to raise "new" badges, and restores the saved selection. Tab changes go through
 * OnSelectTabClicked, which swaps the visible content inside the bottom panel's slide-out
 * callback. Colour choices are routed to a part by the static currentTabSelection, so it must be
 * set before OnColorSelected runs.
 */
using System.Collections.Generic;
using DG.Tweening;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class MenuSpinnersController : MonoBehaviour {
	/// <summary>
	/// Arrow images hinting that there is more to scroll; OnScrollChange and tab switches toggle
	/// them.
	/// </summary>
	public Image leftArrow;
	public Image rightArrow;

	/// <summary>
	/// Tab buttons; the Canvas on each button's parent gets overrideSorting so the active tab draws
	/// on top.
	/// </summary>
	[Space]
	public Button mainPartBtn;
	public Button secondPartBtn;
	public Button staticPartBtn;
	public Button epicPartBtn;

	/// <summary>
	/// Each content object holds a selection marker at child 0 and part buttons from child 1 on, so
	/// a part id equals its child index.
	/// </summary>
	[Space]
	public GameObject mainContent;
	public GameObject secondaryContent;
	public GameObject staticContent;
	public GameObject epicContent;

	[Space]
	public ScrollRect scrollRect;

	[Space]
	public SlideAnimation bottomSlideAnimation;
	public SlideAnimation backBtnSlideAnimation;
	public SlideAnimation colorsSlideAnimation;
	/// <summary>
	/// Active tab: 0 main, 1 secondary, 2 static, 3 epic. It is static, so every instance shares it
	/// and it outlives this component; OnColorSelected reads it to decide which part's colour to
	/// write.
	/// </summary>
	public static int currentTabSelection = 0;

	[Space]
	public RectTransform levelIndicator;
	public RectTransform levelBar;
	public Text levelTextValue;

	/// <summary>
	/// Full-XP width and fixed height of the level bar, read from its layout in Start before any
	/// resizing.
	/// </summary>
	private float maxBarSizeX;
	private float barSizeY;

	[Space]
	public GameObject classicArea;
	public GameObject epicArea;
	public Text epicUnlockText;

	/// <summary>
	/// Shown while a locked epic part is being previewed.
	/// </summary>
	public GameObject spinnerBigLock;

	/// <summary>
	/// Tab that was active before the last switch; a value of 3 makes the next switch reset the
	/// classic parts.
	/// </summary>
	public static int previousTabSelection = 0;

	[Header ("Main buttons icons")]
	public RectTransform mainIcon;
	public RectTransform secondaryIcon;
	public RectTransform staticIcon;
	public RectTransform epicIcon;

	public Image newMainIcon;
	public Image newSecondaryIcon;
	public Image newStaticIcon;
	public Image newEpicIcon;

	/// <summary>
	/// Set when the content fits inside the scroll view, so OnScrollChange leaves both arrows
	/// hidden.
	/// </summary>
	private bool skipScrollCheck = false;
	private bool barFull = false;
	private Color selectedColor = Color.white;
	public Canvas localCanvas;
	/// <summary>
	/// Swatch colours in child order, so colour id n maps to colour strip child n + 1.
	/// </summary>
	private List<Color> colorList = new List<Color> ();
	/// <summary>
	/// Whether the colour strip is fully shown; OnColorHideClicked toggles it against the
	/// semi-hidden state.
	/// </summary>
	private bool colorPickerVisible = true;

	private void Start () {
		leftArrow.enabled = false;

		// Captured before anything resizes the bar; setBarSize scales against this width.
		maxBarSizeX = levelBar.sizeDelta.x;
		barSizeY = levelBar.sizeDelta.y;
		HideUI ();
		reloadAll ();
		initPools ();
		// Assigning a new onClick event drops any listeners attached earlier. Copying i into a
		// gives each lambda its own index, whereas capturing the shared loop variable would hand
		// every button its final value. The loops start at 1 to skip the marker at child 0.
		for (int i = 1; i < mainContent.transform.childCount; i++) {
			Button btn = mainContent.transform.GetChild (i).GetComponent<Button> ();
			btn.onClick = new Button.ButtonClickedEvent ();
			int a = i;
			btn.onClick.AddListener (() => OnMainPartClicked (a));
		}
		for (int i = 1; i < secondaryContent.transform.childCount; i++) {
			Button btn = secondaryContent.transform.GetChild (i).GetComponent<Button> ();
			btn.onClick = new Button.ButtonClickedEvent ();
			int a = i;
			btn.onClick.AddListener (() => OnSecondaryPartClicked (a));
		}
		for (int i = 1; i < staticContent.transform.childCount; i++) {
			Button btn = staticContent.transform.GetChild (i).GetComponent<Button> ();
			btn.onClick = new Button.ButtonClickedEvent ();
			int a = i;
			btn.onClick.AddListener (() => OnStaticPartClicked (a));
		}
		for (int i = 1; i < epicContent.transform.childCount; i++) {
			Button btn = epicContent.transform.GetChild (i).GetComponent<Button> ();
			btn.onClick = new Button.ButtonClickedEvent ();
			int a = i;
			btn.onClick.AddListener (() => OnEpicPartClicked (a));
		}

		// Applies the saved main colour to whichever part the current tab selects and highlights
		// its swatch.
		OnColorSelected (PlayerController.Player.Data.spinnerData.mainPartColor);
		// Opening on the epic tab; OnSelectTabClicked does nothing if the static tab is already 3.
		// The marker is placed directly, e.g. part 3 puts it at x = 240.
		if (PlayerController.Player.Data.spinnerData.isEpic) {
			OnEpicPartsClicked ();
			((RectTransform)epicContent.transform.GetChild (0)).anchoredPosition = new Vector2 ((PlayerController.Player.Data.spinnerData.mainRotatingPart - 1) * 120, 0);
		} else {
			spinnerBigLock.SetActive (false);
			((RectTransform)mainContent.transform.GetChild (0)).anchoredPosition = new Vector2 ((PlayerController.Player.Data.spinnerData.mainRotatingPart - 1) * 120, 0);
			((RectTransform)secondaryContent.transform.GetChild (0)).anchoredPosition = new Vector2 ((PlayerController.Player.Data.spinnerData.secondaryRotatingPart - 1) * 120, 0);
			((RectTransform)staticContent.transform.GetChild (0)).anchoredPosition = new Vector2 ((PlayerController.Player.Data.spinnerData.staticPart - 1) * 120, 0);
		}
	}

	/// <summary>
	/// Rebuilds colorList from the swatch images, skipping child 0. reloadLockedColors calls it
	/// after setting each swatch's alpha, so the cached colours carry that alpha (1 or 0.5).
	/// </summary>
	private void initPools () {
		colorList.Clear ();
		for (int i = 1; i < colorsSlideAnimation.transform.childCount; i++) {
			colorList.Add (colorsSlideAnimation.transform.GetChild (i).GetComponent<Image> ().color);
		}
	}

	/// <summary>
	/// Equips main part i (a child index from 1) and leaves epic mode; the marker moves to (i - 1)
	/// * 120, e.g. part 1 sits at x 0. Re-selecting the saved colour refreshes the swatch
	/// highlight, and it writes mainPartColor only while tab 0 is active. The spinner is then
	/// reloaded and the data saved.
	/// </summary>
	private void OnMainPartClicked (int i) {
		levelIndicator.DOScaleY (1, 0.15f);
		PlayerController.Player.Data.spinnerData.isEpic = false;
		((RectTransform)mainContent.transform.GetChild (0)).anchoredPosition = new Vector2 ((i - 1) * 120, 0);
		PlayerController.Player.Data.spinnerData.mainRotatingPart = i;
		OnColorSelected (PlayerController.Player.Data.spinnerData.mainPartColor);
		GameController.i.Spinner.reloadSpinner (false);
		PlayerController.Save ();
	}

	/// <summary>
	/// Same flow as OnMainPartClicked, for the secondary part and its colour.
	/// </summary>
	private void OnSecondaryPartClicked (int i) {
		levelIndicator.DOScaleY (1, 0.15f);
		PlayerController.Player.Data.spinnerData.isEpic = false;
		((RectTransform)secondaryContent.transform.GetChild (0)).anchoredPosition = new Vector2 ((i - 1) * 120, 0);
		PlayerController.Player.Data.spinnerData.secondaryRotatingPart = i;
		OnColorSelected (PlayerController.Player.Data.spinnerData.secondaryPartColor);
		GameController.i.Spinner.reloadSpinner (false);
		PlayerController.Save ();
	}

	/// <summary>
	/// Same flow as OnMainPartClicked, for the static part and its colour.
	/// </summary>
	private void OnStaticPartClicked (int i) {
		levelIndicator.DOScaleY (1, 0.15f);
		PlayerController.Player.Data.spinnerData.isEpic = false;
		((RectTransform)staticContent.transform.GetChild (0)).anchoredPosition = new Vector2 ((i - 1) * 120, 0);
		PlayerController.Player.Data.spinnerData.staticPart = i;
		OnColorSelected (PlayerController.Player.Data.spinnerData.staticPartColor);
		GameController.i.Spinner.reloadSpinner (false);
		PlayerController.Save ();
	}

	/// <summary>
	/// Shows the unlock condition for epic part i, whose data sits at index i - 1 of the GameData
	/// epic arrays. Child 1 of the part is its lock overlay. While it is active the part is only
	/// previewed through a throwaway Spinner and player data stays as it was; otherwise the part is
	/// equipped as both rotating and static part and isEpic is set. Data is saved in either case.
	/// </summary>
	private void OnEpicPartClicked (int i) {
		Debug.Log ("Epic clicked " + i);
		// Text order depends on the type: speed and level conditions put the value last, spin
		// counts put it first. A type not listed here leaves the previous text.
		switch ((GameData.EpicType)GameData.epicConditionType[i - 1]) {
			case GameData.EpicType.REACHED_RPM:
				epicUnlockText.text = LanguageManager.Instance.GetTextValue ("reach") + " " + LanguageManager.Instance.GetTextValue ("speed") + " " + GameData.epicReachValue[i - 1];
				break;
			case GameData.EpicType.REACH_LEVEL:
				epicUnlockText.text = LanguageManager.Instance.GetTextValue ("reach") + " " + LanguageManager.Instance.GetTextValue ("level") + " " + GameData.epicReachValue[i - 1];
				break;
			case GameData.EpicType.SPINS_ROUND:
				epicUnlockText.text = GameData.epicReachValue[i - 1] + " " + LanguageManager.Instance.GetTextValue ("spinsInOneRound");
				break;
			case GameData.EpicType.SPINS_TOTAL:
				epicUnlockText.text = GameData.epicReachValue[i - 1] + " " + LanguageManager.Instance.GetTextValue ("spinsTotal");
				break;
		}

		((RectTransform)epicContent.transform.GetChild (0)).anchoredPosition = new Vector2 ((i - 1) * 120, 0);
		// The level indicator opens only while a locked part is previewed and collapses once an
		// epic part is equipped.
		if (epicContent.transform.GetChild (i).GetChild (1).gameObject.activeInHierarchy) {
			levelIndicator.DOScaleY (1, 0.15f);
			spinnerBigLock.SetActive (true);
			Spinner tempSpinner = new Spinner ();
			tempSpinner.mainRotatingPart = i;
			tempSpinner.staticPart = i;
			tempSpinner.isEpic = true;
			GameController.i.Spinner.reloadSpinner (tempSpinner, false, true);
		} else {
			levelIndicator.DOScaleY (0, 0.15f);
			spinnerBigLock.SetActive (false);
			PlayerController.Player.Data.spinnerData.mainRotatingPart = i;
			PlayerController.Player.Data.spinnerData.staticPart = i;
			PlayerController.Player.Data.spinnerData.isEpic = true;
			GameController.i.Spinner.reloadSpinner (false);
		}
		PlayerController.Save ();
	}

	/// <summary>
	/// Sprite of the part button at child index i; i is the same id stored in spinnerData, starting
	/// at 1.
	/// </summary>
	public Sprite getMainPartSprite (int i) {
		return mainContent.transform.GetChild (i).GetComponent<Image> ().sprite;
	}

	public Sprite getSecondaryPartSprite (int i) {
		return secondaryContent.transform.GetChild (i).GetComponent<Image> ().sprite;
	}

	public Sprite getStaticPartSprite (int i) {
		return staticContent.transform.GetChild (i).GetComponent<Image> ().sprite;
	}

	/// <summary>
	/// Returns the epic part's own sprite first and its child 0 sprite second.
	/// </summary>
	public Sprite[] getEpicPartSprite (int i) {
		Sprite[] rotor = new Sprite [2];
		rotor[0] = epicContent.transform.GetChild (i).GetComponent<Image> ().sprite;
		rotor[1] = epicContent.transform.GetChild (i).GetChild (0).GetComponent<Image> ().sprite;
		return rotor;
	}

	/// <summary>
	/// Slides the back button and colour strip out, deactivating each one when its slide ends, and
	/// moves the level indicator away.
	/// </summary>
	public void HideUI () {
		backBtnSlideAnimation.Hidden (() => backBtnSlideAnimation.gameObject.SetActive (false));
		colorsSlideAnimation.Hidden (() => colorsSlideAnimation.gameObject.SetActive (false));
		levelIndicatorHide ();
	}

	/// <summary>
	/// Refreshes lock states and unlock counters before the menu slides in; unlike reloadAll it
	/// leaves the new-part badges alone.
	/// </summary>
	public void PreShowUI () {
		reloadLockedColors ((int) PlayerController.Player.getPlayerLevelCurrentValue (0));
		reloadLockedParts (mainContent, GameData.spinnerMainLevels, 0);
		reloadLockedParts (secondaryContent, GameData.spinnerSecondLevels, 1);
		reloadLockedParts (staticContent, GameData.spinnerStaticLevels, 2);
		reloadEpicParts ();
	}

	/// <summary>
	/// The colour strip is activated on every tab but only slid in away from the epic tab, where
	/// colours are not used.
	/// </summary>
	public void ShowUI () {
		backBtnSlideAnimation.gameObject.SetActive (true);
		backBtnSlideAnimation.Visible ();
		colorsSlideAnimation.gameObject.SetActive (true);
		if (currentTabSelection != 3) {
			colorsSlideAnimation.Visible ();
			colorPickerVisible = true;
		}
		bottomSlideAnimation.Visible ();
		levelIndicatorShow ();
	}

	/// <summary>
	/// vector.x is the horizontal normalised position, 0 at the left end and 1 at the right. Each
	/// arrow hides at its own end, e.g. 0.5 shows both.
	/// </summary>
	public void OnScrollChange (Vector2 vector) {
		if (skipScrollCheck)
			return;
		if (vector.x <= 0) {
			leftArrow.enabled = false;
		} else {
			leftArrow.enabled = true;
		}

		if (vector.x >= 1) {
			rightArrow.enabled = false;
		} else {
			rightArrow.enabled = true;
		}
	}

	/// <summary>
	/// The game state changes only after the back button finishes sliding out, and the bottom panel
	/// and level indicator follow it.
	/// </summary>
	public void OnBackClicked () {
		Debug.Log ("Back clicked");
		backBtnSlideAnimation.Hidden (() => { 
			backBtnSlideAnimation.gameObject.SetActive (false); 
			GameController.i.changeGameState (GameState.GAME);
			bottomSlideAnimation.Hidden ();
			levelIndicatorHide ();
		}
		);
		colorsSlideAnimation.Hidden (() => colorsSlideAnimation.gameObject.SetActive (false));
	}

	public void OnColorHideClicked () {
		if (colorPickerVisible) {
			colorPickerVisible = false;
			colorsSlideAnimation.SemiHidden ();
		} else {
			colorPickerVisible = true;
			colorsSlideAnimation.Visible ();
		}
	}

	/// <summary>
	/// Repeating the active tab returns at once. Sorting resets, spinner reload, clearing the
	/// chosen tab's new-part badge and the colour strip happen right away. The content swap, part
	/// resets and scroll setup wait until the bottom panel is semi-hidden.
	/// </summary>
	public void OnSelectTabClicked (int i) {
		Debug.Log ("Select TAB " + i + " " + currentTabSelection);
		if (currentTabSelection == i)
			return;
		previousTabSelection = currentTabSelection;
		Debug.Log ("Select TAB " + i);
		currentTabSelection = i;
		// Clears every tab's sorting override; the switch below re-enables it for the chosen tab.
		mainPartBtn.transform.parent.GetComponent<Canvas> ().overrideSorting = false;
		secondPartBtn.transform.parent.GetComponent<Canvas> ().overrideSorting = false;
		staticPartBtn.transform.parent.GetComponent<Canvas> ().overrideSorting = false;
		epicPartBtn.transform.parent.GetComponent<Canvas> ().overrideSorting = false;
		GameController.i.Spinner.reloadSpinner (false);

		GameObject contentObject;
		switch (i) {
			case 0:
				// Coming back from epic: the indicator collapses, then the classic area is swapped
				// back in when the tween completes.
				if (previousTabSelection == 3) {
					levelIndicator.DOScaleY (0, 0.1f).OnComplete (() => {
						epicArea.SetActive (false);
						classicArea.SetActive (true);
					});
				}
				if (PlayerController.Player.Data.newMainPart) {
					PlayerController.Player.Data.newMainPart = false;
					newMainIcon.enabled = false;
					// The global badge stays lit while any tab still shows its own badge.
					GameController.i.newSpinnerIcon.enabled = newMainIcon.enabled || newSecondaryIcon.enabled || newStaticIcon.enabled || newEpicIcon.enabled;
				}
				spinnerBigLock.SetActive (false);
				colorsSlideAnimation.Visible ();
				colorPickerVisible = true;
				contentObject = mainContent;
				mainPartBtn.transform.parent.GetComponent<Canvas> ().overrideSorting = true;
				// currentTabSelection already holds this tab, so this re-saves the part's stored
				// colour and highlights its swatch.
				OnColorSelected (PlayerController.Player.Data.spinnerData.mainPartColor);
				break;
			case 1:
				if (previousTabSelection == 3) {
					levelIndicator.DOScaleY (0, 0.1f).OnComplete (() => {
						epicArea.SetActive (false);
						classicArea.SetActive (true);
					});
				}
				if (PlayerController.Player.Data.newSecondaryPart) {
					PlayerController.Player.Data.newSecondaryPart = false;
					newSecondaryIcon.enabled = false;
					GameController.i.newSpinnerIcon.enabled = newMainIcon.enabled || newSecondaryIcon.enabled || newStaticIcon.enabled || newEpicIcon.enabled;
				}
				spinnerBigLock.SetActive (false);
				colorsSlideAnimation.Visible ();
				colorPickerVisible = true;
				contentObject = secondaryContent;
				secondPartBtn.transform.parent.GetComponent<Canvas> ().overrideSorting = true;
				OnColorSelected (PlayerController.Player.Data.spinnerData.secondaryPartColor);
				break;
			case 2:
				if (previousTabSelection == 3) {
					levelIndicator.DOScaleY (0, 0.1f).OnComplete (() => {
						epicArea.SetActive (false);
						classicArea.SetActive (true);
					});
				}
				if (PlayerController.Player.Data.newStaticPart) {
					PlayerController.Player.Data.newStaticPart = false;
					newStaticIcon.enabled = false;
					GameController.i.newSpinnerIcon.enabled = newMainIcon.enabled || newSecondaryIcon.enabled || newStaticIcon.enabled || newEpicIcon.enabled;
				}
				spinnerBigLock.SetActive (false);
				colorsSlideAnimation.Visible ();
				colorPickerVisible = true;
				contentObject = staticContent;
				staticPartBtn.transform.parent.GetComponent<Canvas> ().overrideSorting = true;
				OnColorSelected (PlayerController.Player.Data.spinnerData.staticPartColor);
				break;
			case 3:
				// The epic area is swapped in only after the indicator finishes collapsing.
				levelIndicator.DOScaleY (0, 0.1f).OnComplete (() => {
					epicArea.SetActive (true);
					classicArea.SetActive (false);
				});
				if (PlayerController.Player.Data.newEpicPart) {
					PlayerController.Player.Data.newEpicPart = false;
					newEpicIcon.enabled = false;
					GameController.i.newSpinnerIcon.enabled = newMainIcon.enabled || newSecondaryIcon.enabled || newStaticIcon.enabled || newEpicIcon.enabled;
				}
				colorsSlideAnimation.Hidden ();
				colorPickerVisible = true;
				contentObject = epicContent;
				epicPartBtn.transform.parent.GetComponent<Canvas> ().overrideSorting = true;
				break;
			// An unknown index falls back to the main content without changing sorting, colours or
			// badges.
			default:
				contentObject = mainContent;
				break;
		}

		bottomSlideAnimation.SemiHidden (() => {
			levelIndicator.DOScaleY (1, 0.1f);
			secondaryContent.SetActive (false);
			staticContent.SetActive (false);
			epicContent.SetActive (false);
			mainContent.SetActive (false);
			contentObject.SetActive (true);
			// Coming back from epic, the three classic parts are reset to part 1 and isEpic is
			// cleared.
			if (previousTabSelection == 3) {
				// Under the epic index colour selection writes no colour, so each part keeps its own.
				currentTabSelection = 3;
				OnStaticPartClicked (1);
				OnSecondaryPartClicked (1);
				OnMainPartClicked (1);
			}
			// Restores the chosen tab after the temporary 3; entering epic equips or previews epic
			// part 1.
			currentTabSelection = i;
			if (currentTabSelection == 3) {
				OnEpicPartClicked (1);
			}

			scrollRect.content = contentObject.GetComponent<RectTransform> ();
			// The scroll starts where the marker is, e.g. a marker at x 360 on content 1200 wide
			// gives 0.3.
			scrollRect.horizontalNormalizedPosition = contentObject.transform.GetChild (0).GetComponent<RectTransform> ().anchoredPosition.x / contentObject.GetComponent<RectTransform> ().sizeDelta.x;
			// Content no wider than the viewport has nothing to scroll, so both arrows stay
			// hidden. Otherwise only the right arrow is turned on here, and the next scroll event
			// sets the left one.
			if (scrollRect.GetComponent<RectTransform> ().rect.width >= contentObject.GetComponent<RectTransform> ().sizeDelta.x) {
				skipScrollCheck = true;
				rightArrow.enabled = false;
				leftArrow.enabled = false;
			} else {
				skipScrollCheck = false;
				rightArrow.enabled = true;
			}
			bottomSlideAnimation.Visible ();
		});
	}

	/// <summary>
	/// id is the colour id stored in spinnerData.
	/// </summary>
	public Color getColor (int id) {
		return colorList[id];
	}

	/// <summary>
	/// Every swatch goes back to scale 1 and swatch id (child id + 1) pops to 1.25. The id is
	/// written to the active tab's part and the spinner reloads; on the epic tab nothing is
	/// written, but data is still saved.
	/// </summary>
	public void OnColorSelected (int id) {
		Debug.Log ("Selected color ID: " + id);
		for (int i = 0; i < colorsSlideAnimation.transform.childCount - 1; i++) {
			colorsSlideAnimation.transform.GetChild (i + 1).DOScale (1, 0.1f);
		}
		colorsSlideAnimation.transform.GetChild (id + 1).DOScale (1.25f, 0.1f).SetEase (Ease.OutElastic);

		switch (currentTabSelection) {
			case 0:
				PlayerController.Player.Data.spinnerData.mainPartColor = id;
				GameController.i.Spinner.reloadSpinner (true);
				break;
			case 1:
				PlayerController.Player.Data.spinnerData.secondaryPartColor = id;
				GameController.i.Spinner.reloadSpinner (true);
				break;
			case 2:
				PlayerController.Player.Data.spinnerData.staticPartColor = id;
				GameController.i.Spinner.reloadSpinner (true);
				break;
			case 3:
				break;
		}
		PlayerController.Save ();
	}

	public void OnMainPartsClicked () {
		OnSelectTabClicked (0);
	}

	public void OnSecondaryPartsClicked () {
		OnSelectTabClicked (1);
	}

	public void OnStaticPartsClicked () {
		OnSelectTabClicked (2);
	}

	public void OnEpicPartsClicked () {
		OnSelectTabClicked (3);
	}

	/// <summary>
	/// Refreshes the bar width and level text before sliding the indicator in.
	/// </summary>
	public void levelIndicatorShow () {
		setBarSize ();
		levelIndicator.DOLocalMoveY (450, 0.15f);
	}

	public void levelIndicatorHide () {
		levelIndicator.DOLocalMoveY (715, 0.15f);
	}

	/// <summary>
	/// Bar width is the share of XP earned within the current level. E.g. a level that starts at
	/// 100 XP, with the next at 200 and a total of 150, gives (150 - 100) / (200 - 100) = 0.5, half
	/// of maxBarSizeX. Clamp01 holds totals outside that span to 0..1.
	/// </summary>
	private void setBarSize () {
		float levelStart = PlayerController.Player.getPlayerLevelCurrentXP ();
		float clampedXP = Mathf.Clamp01 ((PlayerController.Player.Data.totalXp - levelStart) / (PlayerController.Player.getPlayerLevelNextXP () - levelStart));
		levelTextValue.text = LanguageManager.Instance.GetTextValue ("level") + ": " + PlayerController.Player.getPlayerLevelCurrentValue (0);
		levelBar.sizeDelta = new Vector2 (clampedXP * maxBarSizeX, barSizeY);
	}

	/// <summary>
	/// Full refresh. All badges are cleared, then re-lit from the saved new-part flags except on
	/// the open tab, so the tab being viewed shows no badge; any lit badge also lights
	/// GameController's global icon.
	/// </summary>
	public void reloadAll () {
		reloadLockedColors ((int) PlayerController.Player.getPlayerLevelCurrentValue (0));
		reloadLockedParts (mainContent, GameData.spinnerMainLevels, 0);
		reloadLockedParts (secondaryContent, GameData.spinnerSecondLevels, 1);
		reloadLockedParts (staticContent, GameData.spinnerStaticLevels, 2);
		reloadEpicParts ();

		GameController.i.newSpinnerIcon.enabled = false;
		newMainIcon.enabled = false;
		newSecondaryIcon.enabled = false;
		newStaticIcon.enabled = false;
		newEpicIcon.enabled = false;

		if (PlayerController.Player.Data.newEpicPart && currentTabSelection != 3) {
			GameController.i.newSpinnerIcon.enabled = true;
			newEpicIcon.enabled = true;
		}
		if (PlayerController.Player.Data.newMainPart && currentTabSelection != 0) {
			GameController.i.newSpinnerIcon.enabled = true;
			newMainIcon.enabled = true;
		}
		if (PlayerController.Player.Data.newSecondaryPart && currentTabSelection != 1) {
			GameController.i.newSpinnerIcon.enabled = true;
			newSecondaryIcon.enabled = true;
		}
		if (PlayerController.Player.Data.newStaticPart && currentTabSelection != 2) {
			GameController.i.newSpinnerIcon.enabled = true;
			newStaticIcon.enabled = true;
		}
	}

	/// <summary>
	/// Swatch child i unlocks when GameData.spinnerColorLevels[i - 1] is at most currentLevel: full
	/// alpha, clickable, lock overlay child 0 hidden. Otherwise it gets half alpha, is disabled and
	/// shows the overlay.
	/// </summary>
	private void reloadLockedColors (int currentLevel) {
		for (int i = 1; i < colorsSlideAnimation.transform.childCount; i++) {

			Transform part = colorsSlideAnimation.transform.GetChild (i);
			if (GameData.spinnerColorLevels[i - 1] <= currentLevel) {
				Color c = part.GetComponent<Image> ().color;
				part.GetComponent<Image> ().color = new Color (c.r, c.g, c.b, 1f);
				part.GetComponent<Button> ().interactable = true;
				part.GetChild (0).gameObject.SetActive (false);
			} else {
				Color c = part.GetComponent<Image> ().color;
				part.GetComponent<Image> ().color = new Color (c.r, c.g, c.b, .5f);
				part.GetComponent<Button> ().interactable = false;
				part.GetChild (0).gameObject.SetActive (true);
			}
		}
		initPools ();
	}

	/// <summary>
	/// Parts unlock by the same rule as colours, using levels; partsCount counts the unlocked ones.
	/// partsTabID picks which saved counter and flag to update.
	/// </summary>
	private void reloadLockedParts (GameObject content, int[] levels, int partsTabID) {
		int partsCount = 0;
		int currentLevel = (int) PlayerController.Player.getPlayerLevelCurrentValue (0);
		for (int i = 1; i < content.transform.childCount; i++) {

			Transform part = content.transform.GetChild (i);
			if (levels[i - 1] <= currentLevel) {
				partsCount++;
				Color c = part.GetComponent<Image> ().color;
				part.GetComponent<Image> ().color = new Color (c.r, c.g, c.b, 1f);
				part.GetComponent<Button> ().interactable = true;
				part.GetChild (0).gameObject.SetActive (false);
			} else {
				Color c = part.GetComponent<Image> ().color;
				part.GetComponent<Image> ().color = new Color (c.r, c.g, c.b, .5f);
				part.GetComponent<Button> ().interactable = false;
				part.GetChild (0).gameObject.SetActive (true);
			}
		}

		switch (partsTabID) {
			case 0:
				// A stored -1 means no count yet, so the count is recorded silently. Later a
				// larger count raises the new-part flag, e.g. stored 3 and now 4 sets the flag and
				// stores 4. A smaller count leaves the stored value.
				if (PlayerController.Player.Data.mainPartsCount != -1) {
					if (PlayerController.Player.Data.mainPartsCount < partsCount) {
						PlayerController.Player.Data.newMainPart = true;
						PlayerController.Player.Data.mainPartsCount = partsCount;
					}
				} else {
					PlayerController.Player.Data.mainPartsCount = partsCount;
				}
				break;
			case 1:
				if (PlayerController.Player.Data.secondaryPartsCount != -1) {
					if (PlayerController.Player.Data.secondaryPartsCount < partsCount) {
						PlayerController.Player.Data.newSecondaryPart = true;
						PlayerController.Player.Data.secondaryPartsCount = partsCount;
					}
				} else {
					PlayerController.Player.Data.secondaryPartsCount = partsCount;
				}
				break;
			case 2:
				if (PlayerController.Player.Data.staticPartsCount != -1) {
					if (PlayerController.Player.Data.staticPartsCount < partsCount) {
						PlayerController.Player.Data.newStaticPart = true;
						PlayerController.Player.Data.staticPartsCount = partsCount;
					}
				} else {
					PlayerController.Player.Data.staticPartsCount = partsCount;
				}
				break;
		}
	}

	/// <summary>
	/// Each epic part unlocks by its condition type, comparing a player statistic with
	/// epicReachValue[i - 1] using &gt;=. Unlocked parts are drawn white; locked ones are darkened
	/// and show overlay child 1.
	/// </summary>
	private void reloadEpicParts () {
		Debug.Log ("Reload epic parts");
		int partsCount = 0;
		for (int i = 1; i < epicContent.transform.childCount; i++) {

			Transform part = epicContent.transform.GetChild (i);
			bool reached = false;
			switch ((GameData.EpicType)GameData.epicConditionType[i - 1]) {
				case GameData.EpicType.REACHED_RPM:
					if (PlayerController.Player.Data.reachedMaxSpeed >= GameData.epicReachValue[i - 1])
						reached = true;
					break;
				case GameData.EpicType.REACH_LEVEL:
					if (PlayerController.Player.getPlayerLevelCurrentValue (0) >= GameData.epicReachValue[i - 1])
						reached = true;
					break;
				case GameData.EpicType.SPINS_ROUND:
					if (PlayerController.Player.Data.roundSpins >= GameData.epicReachValue[i - 1])
						reached = true;
					break;
				case GameData.EpicType.SPINS_TOTAL:
					if (PlayerController.Player.Data.totalSpins >= GameData.epicReachValue[i - 1])
						reached = true;
					break;
			}

			if (reached) {
				Debug.Log ("Epic unlock id: " + i);
				partsCount++;
				part.GetComponent<Image> ().color = new Color (1f, 1f, 1f, 1f);
				part.GetChild (0).GetComponent<Image> ().color = new Color (1f, 1f, 1f, 1f);
				part.GetChild (1).gameObject.SetActive (false);
			} else {
				part.GetComponent<Image> ().color = new Color (.25f, .25f, .25f, .8f);
				part.GetChild (0).GetComponent<Image> ().color = new Color (.15f, .15f, .15f, .9f);
				part.GetChild (1).gameObject.SetActive (true);
			}

			// The equipped epic part is re-applied: the big lock mirrors its state, and
			// OnEpicPartClicked keeps it equipped or turns it into a preview if it is now locked.
			if (PlayerController.Player.Data.spinnerData.isEpic && PlayerController.Player.Data.spinnerData.mainRotatingPart == i) {
				spinnerBigLock.SetActive (!reached);
				OnEpicPartClicked (i);
			}
		}

		// Same -1 and larger-count rule as reloadLockedParts.
		if (PlayerController.Player.Data.epicPartsCount != -1) {
			if (PlayerController.Player.Data.epicPartsCount < partsCount) {
				PlayerController.Player.Data.newEpicPart = true;
				PlayerController.Player.Data.epicPartsCount = partsCount;
			}
		} else {
			PlayerController.Player.Data.epicPartsCount = partsCount;
		}
	}

	/// <summary>
	/// Toggles only the canvas, so the GameObject and its scripts stay active.
	/// </summary>
	public void Show () {
		localCanvas.enabled = true;
	}

	public void Hide () {
		localCanvas.enabled = false;
	}

}

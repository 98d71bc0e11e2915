/*
 * Builds the game scene in code and hands the builder to PlayerLoop.LoadScene. Build first makes
 * the player, the sound clips and the GameController, then a 720x1280 canvas holding four
 * full-size screens side by side at x 0, 720, 1440 and 2160, and then the bars and dialogs that
 * lie over them. The small helpers at the end do all the building. UI makes a RectTransform child
 * at an offset and size, Picture and Label put an Image or Text on one, and Btn adds a Button and
 * its click listener. Slide adds a SlideAnimation with its four positions and moves the object to
 * its start. Build ends by giving the screens and controllers to the GameController.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game scene built in code, as the Unity scene holds it: its objects on a 720x1280 canvas with the
/// inspector values, blank named sprites and clips, and each button wired to its handler.
/// </summary>
public static class GameScene
{
    public static void Load() => PlayerLoop.LoadScene(Build);

    static void Build()
    {
        var player = new GameObject("Player").AddComponent<PlayerController>();
        var sounds = new GameObject("Sounds").AddComponent<SoundController>();
        sounds.spinningSound = new AudioClip { name = "spinning", length = 2f };
        sounds.newRecordSound = new AudioClip { name = "newRecord", length = 1.5f };
        sounds.winSound = new AudioClip { name = "win", length = 1.5f };
        sounds.newLevelSound = new AudioClip { name = "newLevel", length = 1.5f };
        player.soundsGroup = sounds.gameObject;
        var game = new GameObject("GameController").AddComponent<GameController>();

        // This is the root, with no parent. Each x and y given below is an offset from the
        // parent's centre.
        RectTransform canvas = UI("Canvas", null, 0, 0, 720, 1280);
        Add<Canvas>(canvas);
        // Picture returns the Image, so the stretcher goes on that Image's transform.
        Add<BackgroundStretcher>(Picture("Background", canvas, "background", 0, 0, 720, 1280).transform);

        // Screen 0: the game.
        RectTransform gameScreen = UI("Game", canvas, 0, 0, 720, 1280);
        // Spinner takes y and then size, so this spinner sits at the screen's centre and is 500
        // units square.
        var spinner = Spinner<SpinnerController>("Spinner", gameScreen, 0, 500);
        // Its centre at 715 lies above the canvas top at 640, but half its 160 height brings its
        // lower edge down to 635.
        spinner.spinsIndicator = UI("SpinsIndicator", gameScreen, 0, 715, 600, 160);
        spinner.spinsText = Label("Spins", spinner.spinsIndicator, "SPINS: 0", 0, 40);
        // Picture returns an Image, and the field wants its RectTransform, hence the cast.
        spinner.spinsBar = Picture("Bar", spinner.spinsIndicator, "bar", 0, -20, 400, 24).transform as RectTransform;
        spinner.multiplierBadge = Picture("MultiplierBadge", spinner.spinsIndicator, "badge", 250, -20, 80, 80).transform as RectTransform;
        spinner.multiplierText = Label("Multiplier", spinner.multiplierBadge, "X1");
        spinner.swipesCount = Label("SwipesCount", gameScreen, "5/5 swipes", 0, -450).transform as RectTransform;
        spinner.spinHandHint = Picture("SpinHand", gameScreen, "hand", -100, -328).transform as RectTransform;
        // It starts scaled to zero, and Host.Shown treats a zero scale as hidden until something
        // scales the hint up.
        spinner.spinHandHint.localScale = Vector3.zero;
        spinner.swipeToSpinText = Label("SwipeToSpin", gameScreen, "Swipe to spin", 0, -420).transform as RectTransform;
        spinner.swipeToSpinText.localScale = Vector3.zero;
        // A 720x1280 layer over the whole game screen that takes the input.
        game.inputHandler = Add<InputEventHandler>(UI("Input", gameScreen, 0, 0, 720, 1280));

        // At y 963 with a height of 600, the dialog lies wholly above the canvas top (963 - 300 =
        // 663 > 640), so it starts out of sight.
        var result = Add<ResultDialog>(Picture("ResultDialog", gameScreen, "dialog", 0, 963, 600, 600).transform);
        result.spinsCount = Label("Spins", result.transform, "0", 0, 250);
        result.bestScore = Label("BestScore", result.transform, "", 0, 150);
        result.coinsEarned = Label("CoinsEarned", result.transform, "0", 0, 50);
        result.multiplierText = Label("Multiplier", result.transform, "X1", 0, -50);
        result.totalCollect = Label("Total", result.transform, "0", 0, -150);
        // The particles sit on an empty child of size 0x0 with no sprite.
        result.particles = Add<ParticleSystem>(UI("Particles", result.transform));
        // The Collect button is wired straight to the dialog and is not stored anywhere.
        Btn("Collect", result.transform, result.OnCollectClicked, 0, -270);
        spinner.resultDialog = result;

        // Screen 1: upgrades.
        RectTransform upgradesScreen = UI("Upgrades", canvas, 720, 0, 720, 1280);
        var upgrades = Add<UpgradesController>(upgradesScreen);
        // Host.Shown hides everything under a disabled Canvas, so this canvas decides whether the
        // screen counts as shown.
        upgrades.localCanvas = Add<Canvas>(upgradesScreen);
        // These two sprites are kept so the buttons can be swapped between them. Both buttons
        // below start with the cantBuy sprite.
        upgrades.canBuy = S("canBuy");
        upgrades.cantBuy = S("cantBuy");
        Label("MaxSpeed", upgradesScreen, "MAX SPEED", 0, 400);
        upgrades.maxSpeedCurrentVal = Label("SpeedCurrent", upgradesScreen, "", -150, 320);
        upgrades.maxSpeedNextVal = Label("SpeedNext", upgradesScreen, "", 150, 320);
        upgrades.maxSpeedLvl = Label("SpeedLevel", upgradesScreen, "", 0, 250);
        upgrades.maxSpeedBtn = Btn("UpgradeSpeed", upgradesScreen, upgrades.OnUpgradeSpeedClicked, 0, 150, "cantBuy");
        // The price label is a child of its button, so it moves and hides with the button.
        upgrades.maxSpeedUpgradePrice = Label("SpeedPrice", upgrades.maxSpeedBtn.transform, "");
        Label("LessFriction", upgradesScreen, "LESS FRICTION", 0, 0);
        upgrades.lessFrictionCurrentVal = Label("FrictionCurrent", upgradesScreen, "", -150, -80);
        upgrades.lessFrictionNextVal = Label("FrictionNext", upgradesScreen, "", 150, -80);
        upgrades.lessFrictionLvl = Label("FrictionLevel", upgradesScreen, "", 0, -150);
        upgrades.lessFrictionBtn = Btn("UpgradeFriction", upgradesScreen, upgrades.OnUpgradeFrictionClicked, 0, -250, "cantBuy");
        upgrades.lessFrictionUpgradePrice = Label("FrictionPrice", upgrades.lessFrictionBtn.transform, "");
        Btn("UpgradesClose", upgradesScreen, upgrades.OnCloseClicked, 280, 450, "close");

        // Screen 2: spinner parts and colours.
        RectTransform spinnersScreen = UI("Spinners", canvas, 1440, 0, 720, 1280);
        var menu = Add<MenuSpinnersController>(spinnersScreen);
        menu.localCanvas = Add<Canvas>(spinnersScreen);
        // The preview is a SpinnerBasicController at y 150 and 400 units square. It has the same
        // parts as the game spinner.
        var preview = Spinner<SpinnerBasicController>("Preview", spinnersScreen, 150, 400);
        menu.spinnerBigLock = Picture("BigLock", preview.transform, "bigLock", 0, 0, 200, 200).gameObject;
        menu.levelIndicator = UI("LevelIndicator", spinnersScreen, 0, 715, 600, 100);
        menu.levelTextValue = Label("Level", menu.levelIndicator, "", 0, 20);
        menu.levelBar = Picture("LevelBar", menu.levelIndicator, "bar", 0, -30, 400, 24).transform as RectTransform;
        // The classic hint and the epic area share the spot at y -120. Only the classic hint
        // starts active.
        menu.classicArea = Label("ClassicHint", spinnersScreen, "Parts unlock with your level", 0, -120).gameObject;
        menu.epicArea = UI("EpicArea", spinnersScreen, 0, -120, 600, 60).gameObject;
        menu.epicUnlockText = Label("EpicUnlock", menu.epicArea.transform, "");
        menu.epicArea.SetActive(false);

        RectTransform bottom = UI("Bottom", spinnersScreen, 0, 0, 720, 360);
        // The arguments are hidden -760, almost hidden -660, semi hidden -560 and visible -420.
        // The bottom panel starts at -760, hidden.
        menu.bottomSlideAnimation = Slide(bottom, -760, -660, -560, -420, -760);
        // Tab fills the icon and the "new" badge fields through its out parameters.
        menu.mainPartBtn = Tab("Main", bottom, -240, menu.OnMainPartsClicked, out menu.mainIcon, out menu.newMainIcon);
        menu.secondPartBtn = Tab("Secondary", bottom, -80, menu.OnSecondaryPartsClicked, out menu.secondaryIcon, out menu.newSecondaryIcon);
        menu.staticPartBtn = Tab("Static", bottom, 80, menu.OnStaticPartsClicked, out menu.staticIcon, out menu.newStaticIcon);
        menu.epicPartBtn = Tab("Epic", bottom, 240, menu.OnEpicPartsClicked, out menu.epicIcon, out menu.newEpicIcon);
        menu.scrollRect = Add<ScrollRect>(UI("Scroll", bottom, 0, -40, 600, 150));
        // Only the listener is added here. The scroll's content is set a few lines below.
        menu.scrollRect.onValueChanged.AddListener(menu.OnScrollChange);
        // The four part lists all sit under the scroll, with 15, 12, 15 and 15 parts. Parts leaves
        // only the one named "Main" active.
        menu.mainContent = Parts("Main", menu.scrollRect.transform, 15, false);
        menu.secondaryContent = Parts("Secondary", menu.scrollRect.transform, 12, false);
        menu.staticContent = Parts("Static", menu.scrollRect.transform, 15, false);
        menu.epicContent = Parts("Epic", menu.scrollRect.transform, 15, true);
        // The scroll starts on the main list, which is the one left active.
        menu.scrollRect.content = menu.mainContent.transform as RectTransform;
        menu.leftArrow = Picture("LeftArrow", bottom, "arrowLeft", -330, -40, 40, 80);
        menu.rightArrow = Picture("RightArrow", bottom, "arrowRight", 330, -40, 40, 80);

        RectTransform colors = UI("Colors", spinnersScreen, 0, 100, 100, 900);
        // This slide is horizontal (vertical is false). The colour column starts at x 460, hidden,
        // and shows at 300.
        menu.colorsSlideAnimation = Slide(colors, 460, 420, 380, 300, 460, false);
        Btn("ColorHide", colors, menu.OnColorHideClicked, 0, 450, "colorHide");
        Color[] palette = { Color.white, new Color(0.9f, 0.2f, 0.2f), new Color(0.2f, 0.7f, 0.3f), new Color(0.2f, 0.4f, 0.9f),
            new Color(1f, 0.85f, 0.2f), new Color(1f, 0.5f, 0.1f), new Color(0.6f, 0.3f, 0.8f), new Color(0.15f, 0.15f, 0.15f) };
        for (int id = 0; id < palette.Length; id++)
        {
            // A C# for loop shares one variable, so each lambda needs its own copy. Capturing id
            // itself would make every button report 8, its value after the loop.
            int picked = id;
            // The swatches step down 100 units each, from id 0 at y 350 to id 7 at y -350.
            Button color = Btn("Color" + id, colors, () => menu.OnColorSelected(picked), 0, 350 - id * 100, "color");
            // The swatch colour is set on the button's own Image, tinting its "color" sprite.
            color.GetComponent<Image>().color = palette[id];
            Picture("Lock", color.transform, "lock");
        }
        // The back button slides vertically from -760, hidden, to -560, visible.
        menu.backBtnSlideAnimation = Slide(Btn("SpinnersBack", spinnersScreen, menu.OnBackClicked, -280, 0, "back").transform, -760, -700, -640, -560, -760);

        // Screen 3: settings.
        RectTransform settingsScreen = UI("Settings", canvas, 2160, 0, 720, 1280);
        var settings = Add<SettingsController>(settingsScreen);
        settings.localCanvas = Add<Canvas>(settingsScreen);
        RectTransform content = UI("SettingsContent", settingsScreen, 0, 0, 720, 1280);
        settings.settingsContent = content.gameObject;
        // Flag order is English, German, French, Spanish, Brazilian Portuguese and Italian. The
        // holder starts on the first of them.
        settings.flags = new[] { S("flagEn"), S("flagDe"), S("flagFr"), S("flagEs"), S("flagPtBR"), S("flagIt") };
        settings.flagHolder = Picture("Flag", content, "flagEn", 0, 300, 200, 120);
        Btn("LangLeft", content, settings.OnLangLeftClicked, -220, 300, "arrowLeft");
        Btn("LangRight", content, settings.OnLangRightClicked, 220, 300, "arrowRight");
        settings.soundOn = S("soundOn");
        settings.soundOff = S("soundOff");
        // The field keeps the button's Image, so its sprite can be switched between soundOn and
        // soundOff.
        settings.soundsBtn = Btn("Sound", content, settings.OnSoundClicked, 0, 120, "soundOn").GetComponent<Image>();
        Btn("Instructions", content, settings.OnInstructionClicked, 0, -20, "instructions");
        Btn("About", content, settings.OnAboutClicked, 0, -160, "about");
        // These three buttons call the player's methods directly, not through the settings screen.
        Btn("Reset", content, player.resetPlayerData, -220, -320, "reset");
        Btn("SoundsOff", content, player.disableSounds, 0, -320, "soundsOff");
        Btn("SoundsOn", content, player.enableSounds, 220, -320, "soundsOn");
        Btn("SettingsBack", content, settings.OnBackClicked, 0, -480, "back");
        // Panel builds each text page inactive, and both pages return through the same handler.
        settings.instructionContent = Panel("Instructions", settingsScreen, "Swipe around the spinner to spin it: five swipes a round.", settings.OnReturnToMenuClicked);
        settings.aboutContent = Panel("About", settingsScreen, "A fidget spinner game.", settings.OnReturnToMenuClicked);

        // Bars and dialogs over the screens.
        game.upgradeBtn = Slide(Btn("Upgrades", canvas, game.OnUpgradeScreenClicked, -240, 0, "upgrades").transform, -760, -680, -620, -540, -760);
        game.spinnerBtn = Slide(Btn("Spinners", canvas, game.OnSpinnerSelectClicked, 0, 0, "spinners").transform, -760, -680, -620, -540, -760);
        game.newSpinnerIcon = Picture("NewSpinner", game.spinnerBtn.transform, "new", 40, 40, 40, 40);
        // The "new" badge starts disabled, so Host.Shown does not list it.
        game.newSpinnerIcon.enabled = false;
        game.settingsBtn = Slide(Btn("Settings", canvas, game.OnSettingsScreenClicked, 240, 0, "settings").transform, -760, -680, -620, -540, -760);
        // The coin and rpm holders slide the other way, from 760, hidden, down to 560, visible.
        game.coinsHolder = Slide(UI("Coins", canvas, -150, 0, 240, 80), 760, 700, 620, 560, 760);
        Label("Value", game.coinsHolder.transform, "0");
        game.rpmHolder = Slide(UI("RPM", canvas, 150, 0, 240, 80), 760, 700, 620, 560, 760);
        // The rpm label sits in the top bar but belongs to the game spinner, which updates it.
        spinner.rpmText = Label("Value", game.rpmHolder.transform, "0/min");
        Btn("Home", canvas, game.OnSpinnerGameScreenClicked, -310, 590, "home");
        Btn("Quit", canvas, game.OnQuitDialogClicked, 310, 590, "quit");
        // The dimming layer covers the whole canvas. It starts fully transparent and disabled.
        game.dimm = Picture("Dimm", canvas, "dimm", 0, 0, 720, 1280);
        game.dimm.color = new Color(0, 0, 0, 0);
        game.dimm.enabled = false;
        RectTransform exit = UI("ExitDialog", canvas, 0, 0, 600, 400);
        // The exit dialog waits at 1400, far above the canvas, and slides to 0 to show.
        game.exitDialog = Slide(exit, 1400, 1300, 1200, 0, 1400);
        Label("Question", exit, "Quit the game?", 0, 80);
        Btn("ExitYes", exit, game.OnExitYesClicked, -150, -100, "yes");
        Btn("ExitNo", exit, game.OnExitNoClicked, 150, -100, "no");

        game.spinnerGame = spinner;
        game.spinnerEditor = preview;
        // The array order gives the screens their indices 0 to 3, as the section comments number
        // them.
        game.screens = new[] { gameScreen, upgradesScreen, spinnersScreen, settingsScreen };
        game.menuSpinnersController = menu;
        game.upgradesController = upgrades;
    }

    /// <summary>A spinner with its body and parts. Each drag entry is (rpm, drag): below that speed the drag applies.</summary>
    static T Spinner<T>(string name, Transform parent, float y, float size) where T : SpinnerBasicController
    {
        // The root is a square of the given size at (0, y). It carries both the body and the
        // controller.
        RectTransform t = UI(name, parent, 0, y, size, size);
        var body = Add<Rigidbody2D>(t);
        var spinner = Add<T>(t);
        spinner.spinnerRB = body;
        // The static, main and secondary parts all fill the same square, starting with the first
        // sprite of each kind.
        spinner.staticPart = Picture("Static", t, "static1", 0, 0, size, size);
        spinner.mainPart = Picture("Main", t, "main1", 0, 0, size, size);
        spinner.secondaryPart = Picture("Secondary", t, "secondary1", 0, 0, size, size);
        // The entries run from the fastest speed to the slowest: 250, 150, 80, 30 and 10 rpm.
        spinner.angularDragValues = new List<Vector2>
        {
            new Vector2(250, 0.05f), new Vector2(150, 0.08f), new Vector2(80, 0.12f), new Vector2(30, 0.2f), new Vector2(10, 0.5f)
        };
        return spinner;
    }

    static Button Tab(string name, Transform parent, float x, Action onClick, out RectTransform icon, out Image badge)
    {
        // The holder sits 120 units above the bottom panel's centre. It has its own Canvas, like
        // the screens.
        RectTransform holder = UI(name + "TabHolder", parent, x, 120, 150, 80);
        Add<Canvas>(holder);
        Button tab = Btn(name + "Tab", holder, onClick, 0, 0, "tab");
        // The icon sprite is named after the lower-cased tab name, so "Main" gives "mainIcon".
        icon = Picture(name + "Icon", tab.transform, name.ToLower() + "Icon", 0, 0, 60, 60).transform as RectTransform;
        badge = Picture(name + "New", tab.transform, "new", 50, 30, 30, 30);
        badge.enabled = false;
        return tab;
    }

    /// <summary>A scroll content: child 0 marks the picked part, children 1..count are the parts with their locks.</summary>
    static GameObject Parts(string name, Transform parent, int count, bool epic)
    {
        // The width grows with the count: 15 parts at 120 units each give 1800. The list starts at
        // x -300.
        RectTransform content = UI(name + "Content", parent, -300, 0, count * 120, 120);
        Picture(name + "Picked", content, "picked", 0, 0, 120, 120);
        string sprite = name.ToLower();
        for (int i = 1; i <= count; i++)
        {
            // Parts are 120 apart, so part 1 is at x 0 and part 15 at x 1680. A null handler means
            // Btn adds no listener. The sprite name is the lower-cased list name plus the index,
            // such as "secondary12".
            Button part = Btn(name + i, content, null, (i - 1) * 120, 0, sprite + i);
            // Epic parts carry an extra static overlay numbered like the part.
            if (epic) Picture("Static", part.transform, "epicStatic" + i);
            Picture("Lock", part.transform, "lock");
        }
        // Of the four lists Build makes, only "Main" starts active.
        content.gameObject.SetActive(name == "Main");
        return content.gameObject;
    }

    static GameObject Panel(string name, Transform parent, string text, Action onReturn)
    {
        // Each panel fills the screen with a single text and a return button at y -480.
        RectTransform panel = UI(name + "Panel", parent, 0, 0, 720, 1280);
        Label("Text", panel, text);
        Btn(name + "Return", panel, onReturn, 0, -480, "back");
        // Panels start hidden.
        panel.gameObject.SetActive(false);
        return panel.gameObject;
    }

    static SlideAnimation Slide(Transform t, float hidden, float almostHidden, float semiHidden, float visible, float start, bool vertical = true)
    {
        var slide = Add<SlideAnimation>(t);
        slide.HiddenPosition = hidden;
        slide.AlmostHiddenPosition = almostHidden;
        slide.SemiHiddenPosition = semiHidden;
        slide.VisiblePosition = visible;
        slide.vertical = vertical;
        var rt = (RectTransform)t;
        // Only the animated axis gets the start value; the other coordinate keeps the position UI
        // gave it. The cast assumes a RectTransform, which every caller passes, since each one
        // comes from UI.
        rt.anchoredPosition = vertical ? new Vector2(rt.anchoredPosition.x, start) : new Vector2(start, rt.anchoredPosition.y);
        return slide;
    }

    static RectTransform UI(string name, Transform parent, float x = 0, float y = 0, float width = 0, float height = 0)
    {
        // Passing typeof(RectTransform) makes the object's transform a RectTransform, so the cast
        // holds.
        var t = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
        t.parent = parent;
        t.anchoredPosition = new Vector2(x, y);
        // Width and height default to 0. An object made with no size, such as Particles, is 0x0.
        t.sizeDelta = new Vector2(width, height);
        return t;
    }

    static T Add<T>(Transform t) where T : Component => t.gameObject.AddComponent<T>();

    /// <summary>
    /// The sprite carries nothing but its name.
    /// </summary>
    static Sprite S(string name) => new Sprite { name = name };

    static Text Label(string name, Transform parent, string text, float x = 0, float y = 0)
    {
        // Every label is 400x60, whatever its text.
        var label = Add<Text>(UI(name, parent, x, y, 400, 60));
        label.text = text;
        return label;
    }

    static Image Picture(string name, Transform parent, string sprite, float x = 0, float y = 0, float width = 100, float height = 100)
    {
        var image = Add<Image>(UI(name, parent, x, y, width, height));
        image.sprite = S(sprite);
        return image;
    }

    static Button Btn(string name, Transform parent, Action onClick, float x, float y, string sprite = "button")
    {
        // Every button is a 120x120 image, using the "button" sprite unless another is given. The
        // Button goes on that same object.
        var button = Add<Button>(Picture(name, parent, sprite, x, y, 120, 120).transform);
        // Callers whose clicks are handled elsewhere pass null, and then no listener is added.
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }
}

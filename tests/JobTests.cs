/*
 * Drives the spinner game and the wheel example end to end through a Host that takes text commands
 * such as drag, click, key, hold, scroll and wait, then checks game state, saved data and
 * on-screen text. Most tests begin with Scene.Playing; those that reload with freshHome: false
 * check what an earlier scene left in the save. Expectations mix exact numbers, such as speeds of
 * 200 × 6, with ranges where the count of spins depends on how long a round runs. The wheel and
 * MaterialFactory tests use their own scene or none at all.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job, run through the example's scenes and commands as a player runs them.</summary>
public class JobTests
{
    /// <summary>A counter-clockwise swipe around the screen's centre, 10 degrees a point.</summary>
    public const string Swipe = "drag 940 960 934 1029 916 1097 886 1160 846 1217";

    /// <summary>
    /// The coin label is the Text on coinsHolder's first child. The tests parse it as an int, so it
    /// holds a bare number.
    /// </summary>
    static Text Coins => GameController.i.coinsHolder.transform.GetChild(0).GetComponent<Text>();

    [Fact]
    public void Start_LoadsTheSaveThenEntersGameWithInputOnAndCountsCoinsUp()
    {
        // Playing once and saving 120 coins leaves a save file. The next scene is loaded with
        // freshHome: false so it starts from that save.
        Scene.Playing();
        Scene.Data.coins = 120;
        PlayerController.Save();

        Host host = Scene.Game(freshHome: false);
        // Right after loading, the state is not yet GAME and the input handler is hidden; half a
        // second later both have switched.
        Assert.NotEqual(GameState.GAME, GameController.currentState);
        Assert.False(GameController.i.inputHandler.gameObject.activeSelf);
        host.Execute("wait 0.5");
        Assert.Equal(GameState.GAME, GameController.currentState);
        Assert.True(GameController.i.inputHandler.gameObject.activeSelf);
        Assert.Equal(1f, Scene.Spinner.spinHandHint.localScale.x);
        // Midway the label lies strictly between 0 and 120, so the coins count up over time rather
        // than jumping, and one more second reaches the full 120.
        Assert.InRange(int.Parse(Coins.text), 1, 119);
        host.Execute("wait 1");
        Assert.Equal("120", Coins.text);
    }

    [Fact]
    public void Spin_SwipeTurnsTheSpinnerThenSpinsItByStrengthAndDirection()
    {
        Host host = Scene.Playing();
        // Swipe's points sit 400 pixels from (540, 960), the centre of the default 1080x1920
        // screen, running from 0 to 40 degrees. For example, (846, 1217) is 306 right and 257
        // above, and atan(257/306) ≈ 40, hence the 40-degree turn.
        host.Execute(Swipe);
        Assert.Equal(GameState.SPINNING, GameController.currentState);
        Assert.Equal(40f, Scene.Spinner.spinnerRB.rotation, 1);
        // The released speed is 0.7 × 200 × 6 = 840 degrees per second. Key R below gives the full
        // 200 × 6 = 1200.
        Assert.Equal(0.7f * 200 * 6, Scene.Spinner.spinnerRB.angularVelocity, 1);
        // The counter starts at 5. This swipe, the reverse drag and key R each use one, leaving 2
        // at the end.
        Assert.Equal("4/5 swipes", Scene.Spinner.swipesCount.GetComponent<Text>().text);

        // The same points in reverse order spin the other way, so the sign of the speed follows
        // the swipe's direction.
        host.Execute("drag 846 1217 886 1160 916 1097 934 1029 940 960");
        Assert.Equal(-1200f, Scene.Spinner.spinnerRB.angularVelocity, 1);
        host.Execute("key R");
        Assert.Equal(1200f, Scene.Spinner.spinnerRB.angularVelocity, 1);
        Assert.Equal(2, Scene.Spinner.SwipesCountInt);
    }

    [Fact]
    public void Round_CountsSpinsFillsTheMultiplierBarAndEndsAtRest()
    {
        Host host = Scene.Playing();
        // Key R starts a spin without a swipe. Three seconds in, the round is still running, with
        // the spins bar partly filled and the live SPINS: label.
        host.Execute("key R");
        host.Execute("wait 3");
        Assert.InRange(Scene.Spinner.spinsBar.sizeDelta.x, 1f, 399f);
        Assert.StartsWith("SPINS: ", Scene.Spinner.spinsText.text);

        // After 60 more seconds the spinner is at rest. The first round reaches a max speed of 200
        // and multiplier level 2, and its spins are the whole running total.
        host.Execute("wait 60");
        Assert.Equal(GameState.SPINNING_FINISHED, GameController.currentState);
        Assert.Equal(0f, Scene.Spinner.spinnerRB.angularVelocity);
        Assert.Equal(200, Scene.Data.reachedMaxSpeed);
        Assert.Equal(2, Scene.Data.multiplicatorLevel);
        Assert.InRange(Scene.Data.roundSpins, 26, 100);
        Assert.Equal(Scene.Data.roundSpins, Scene.Data.totalSpins);
        // At rest the label changes from the live upper-case form to "Spins: " followed by the
        // round's count.
        Assert.Equal("Spins: " + Scene.Data.roundSpins, Scene.Spinner.spinsText.text);

        host.Execute("click Collect");
        host.Execute("wait 2");
        // The total before the next round is kept so the final check can show it grew by exactly
        // the spins count on the result dialog.
        int total = Scene.Data.totalSpins;
        host.Execute("key R");
        while (Scene.Spinner.spinnerRB.angularVelocity != 0) host.Execute("wait 0.02");
        // The loop above waits in 0.02 s steps until the speed is exactly 0, and R is pressed
        // again at rest before the 90 s wait.
        host.Execute("key R");
        host.Execute("wait 90");
        Assert.Equal(total + int.Parse(Scene.Spinner.resultDialog.spinsCount.text), Scene.Data.totalSpins);
    }

    [Fact]
    public void Result_ShowsTheRoundAndCollectPaysSavesAndReturnsToGame()
    {
        Host host = Scene.Playing();
        host.Execute("key R");
        host.Execute("wait 60");
        ResultDialog result = Scene.Spinner.resultDialog;
        // The round's spins drive every expected value. The dialog shows them, they become the
        // best score on a fresh save, the XP equals them, and the collect total and coins are
        // twice them at X2.
        int spins = Scene.Data.roundSpins;
        Assert.Equal(spins.ToString(), result.spinsCount.text);
        Assert.Equal("Best score: " + spins, result.bestScore.text);
        Assert.Equal("X2", result.multiplierText.text);
        Assert.Equal((spins * 2).ToString(), result.totalCollect.text);
        Assert.Equal(spins, Scene.Data.totalXp);
        // A first best score plays the newRecord clip. The later round, which leaves the best
        // score unchanged, plays win instead.
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<AudioSource>(), a => a.clip?.name == "newRecord");

        host.Execute("click Collect");
        Assert.Equal(spins * 2, Scene.Data.coins);
        // With the paid coins, the max speed upgrade button already shows canBuy right after the
        // click, before the two-second wait.
        Assert.Equal("canBuy", GameController.i.upgradesController.maxSpeedBtn.GetComponent<Image>().sprite.name);
        host.Execute("wait 2");
        Assert.Equal(GameState.GAME, GameController.currentState);
        Assert.Equal(5, Scene.Spinner.SwipesCountInt);
        Assert.Equal((spins * 2).ToString(), Coins.text);
        // After two seconds the dialog rests at y = 963, and Load reads the doubled coins back
        // from the save.
        Assert.Equal(963f, result.transform.localPosition.y);
        Assert.True(PlayerController.Load());
        Assert.Equal(spins * 2, Scene.Data.coins);

        // A second round started from a swipe ends with the win clip and leaves bestScore at the
        // first round's spins.
        host.Execute(Swipe);
        host.Execute("wait 60");
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<AudioSource>(), a => a.clip?.name == "win");
        Assert.Equal(spins, Scene.Data.bestScore);
    }

    [Fact]
    public void Upgrades_BuyWhenAffordableAndIgnoreClicksWhenNot()
    {
        // Saves 100 coins and reloads, so the upgrade screen opens with enough coins for the first
        // speed level.
        Scene.Playing();
        Scene.Data.coins = 100;
        PlayerController.Save();
        Host host = Scene.Playing(freshHome: false);
        UpgradesController upgrades = GameController.i.upgradesController;
        host.Execute("click Upgrades");
        host.Execute("wait 1");
        Assert.Equal(GameState.MENU_UPGRADE, GameController.currentState);
        Assert.Equal("canBuy", upgrades.maxSpeedBtn.GetComponent<Image>().sprite.name);

        // The first speed level costs 100 - 40 = 60 coins, raises the shown speed from 200 to 220
        // and shows 240 as the next price.
        host.Execute("click UpgradeSpeed");
        Assert.Equal(40, Scene.Data.coins);
        Assert.Equal("LEVEL: 1", upgrades.maxSpeedLvl.text);
        Assert.Equal("220", upgrades.maxSpeedCurrentVal.text);
        Assert.Equal("240", upgrades.maxSpeedUpgradePrice.text);
        Assert.Equal("cantBuy", upgrades.lessFrictionBtn.GetComponent<Image>().sprite.name);

        // With 40 coins left, the friction upgrade shows cantBuy, and its click changes neither
        // coins nor level.
        host.Execute("click UpgradeFriction");
        Assert.Equal(40, Scene.Data.coins);
        Assert.Equal(0, Scene.Data.frictionLevel);

        host.Execute("click UpgradesClose");
        host.Execute("wait 1");
        // Back in play, R spins at the upgraded 220 × 6 = 1320 degrees per second.
        host.Execute("key R");
        Assert.Equal(220f * 6, Scene.Spinner.spinnerRB.angularVelocity, 1);
    }

    [Fact]
    public void SpinnerScreen_PicksPartsColoursAndPreviewsLockedEpicParts()
    {
        Host host = Scene.Playing();
        MenuSpinnersController menu = GameController.i.menuSpinnersController;
        host.Execute("click Spinners");
        host.Execute("wait 1");
        Assert.Equal("Level: 1", menu.levelTextValue.text);
        // Execute returns the host's messages. Locked items at level 1, such as Main2 and Color3,
        // answer that they are not interactable instead of being picked.
        Assert.Equal("Main2 is not interactable", host.Execute("click Main2")[0]);
        Assert.Equal("Color3 is not interactable", host.Execute("click Color3")[0]);
        host.Execute("click Color2");
        Assert.Equal(2, Scene.Data.spinnerData.mainPartColor);
        // Color2 becomes the main part colour and tints the editor's spinner, whose green channel
        // is 0.7.
        Assert.Equal(0.7f, GameController.i.spinnerEditor.mainPart.color.g, 2);

        // The swipe also turns the editor's own spinner body by 40 degrees, as in play.
        host.Execute(Swipe);
        Assert.Equal(40f, GameController.i.spinnerEditor.spinnerRB.rotation, 1);
        // Scrolling to 1, the right end, enables the left arrow and disables the right one.
        host.Execute("scroll 1");
        Assert.True(menu.leftArrow.enabled);
        Assert.False(menu.rightArrow.enabled);
        host.Execute("click ColorHide");
        host.Execute("wait 1");
        // ColorHide slides the colour panel to its semi-hidden x position within a second.
        Assert.Equal(menu.colorsSlideAnimation.SemiHiddenPosition, menu.colorsSlideAnimation.transform.localPosition.x);

        host.Execute("click SecondaryTab");
        host.Execute("wait 1");
        Assert.True(menu.secondaryContent.activeSelf);
        host.Execute("click Color1");
        Assert.Equal(1, Scene.Data.spinnerData.secondaryPartColor);

        host.Execute("click EpicTab");
        host.Execute("wait 1");
        // A locked epic part is only previewed. Its sprite, a 0.25 red tint, the unlock goal and a
        // big lock appear, but the save does not mark the spinner epic.
        host.Execute("click Epic3");
        Assert.Equal("Reach speed 500", menu.epicUnlockText.text);
        Assert.True(menu.spinnerBigLock.activeSelf);
        Assert.Equal("epic3", GameController.i.spinnerEditor.mainPart.sprite.name);
        Assert.Equal(0.25f, GameController.i.spinnerEditor.mainPart.color.r);
        Assert.False(Scene.Data.spinnerData.isEpic);
        // Leaving the epic tab keeps the main and secondary colours picked before the preview.
        host.Execute("click MainTab");
        host.Execute("wait 1");
        Assert.Equal(2, Scene.Data.spinnerData.mainPartColor);
        Assert.Equal(1, Scene.Data.spinnerData.secondaryPartColor);

        // Back in play the game spinner still shows main1, so the preview never reached it.
        host.Execute("click SpinnersBack");
        host.Execute("wait 1");
        Assert.Equal(GameState.GAME, GameController.currentState);
        Assert.Equal("main1", Scene.Spinner.mainPart.sprite.name);
    }

    [Fact]
    public void Settings_SwitchLanguageAndSoundSavedAndShowPanels()
    {
        Host host = Scene.Playing();
        SettingsController settings = GameController.i.screens[3].GetComponent<SettingsController>();
        host.Execute("click Settings");
        host.Execute("wait 1");
        // One step right from the starting language loads German with its flag; the choice is
        // later found saved as selectedLangID 1.
        host.Execute("click LangRight");
        host.Execute("wait 1");
        Assert.Equal("de", SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
        Assert.Equal("flagDe", settings.flagHolder.sprite.name);
        // Sound toggles off, and after the next spin starts no AudioSource is playing.
        host.Execute("click Sound");
        Assert.Equal("soundOff", settings.soundsBtn.sprite.name);
        // About and AboutReturn swap the settings and about panels, with one active at a time.
        host.Execute("click About");
        Assert.True(settings.aboutContent.activeSelf);
        Assert.False(settings.settingsContent.activeSelf);
        host.Execute("click AboutReturn");
        Assert.True(settings.settingsContent.activeSelf);

        host.Execute("click SettingsBack");
        host.Execute("wait 1");
        host.Execute("key R");
        // The swipe label after R reads "4/5 Wischer", so the language switch reaches gameplay
        // text too.
        Assert.Equal("4/5 Wischer", Scene.Spinner.swipesCount.GetComponent<Text>().text);
        Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<AudioSource>(), a => a.isPlaying);

        // Reloading from the save keeps both the language index and the sound setting.
        Scene.Playing(freshHome: false);
        Assert.Equal(1, Scene.Data.selectedLangID);
        Assert.False(Scene.Data.sounds);
    }

    [Fact]
    public void ExitDialog_PausesResumesAtTheSavedSpeedAndQuits()
    {
        Host host = Scene.Playing();
        host.Execute("key R");
        host.Execute("wait 1");
        float speed = Scene.Spinner.spinnerRB.angularVelocity;
        // Escape during a spin opens the exit dialog. Two seconds later the spinner is held at 0,
        // while the state stays SPINNING.
        host.Execute("key Escape");
        Assert.True(GameController.exitDialogVisible);
        host.Execute("wait 2");
        Assert.Equal(0f, Scene.Spinner.spinnerRB.angularVelocity);
        Assert.Equal(GameState.SPINNING, GameController.currentState);

        // ExitNo resumes the spin from the speed before the pause, allowing a loss of up to 5
        // degrees per second.
        host.Execute("click ExitNo");
        Assert.InRange(Scene.Spinner.spinnerRB.angularVelocity, speed - 5, speed);
        Assert.False(GameController.exitDialogVisible);
        // Quit opens the dialog again, and ExitYes ends with Application.quitting set.
        host.Execute("click Quit");
        host.Execute("click ExitYes");
        Assert.True(Application.quitting);
    }

    [Fact]
    public void SaveData_RoundTripsResetsAndSwitchesTheSoundSources()
    {
        Host host = Scene.Playing();
        Scene.Data.coins = 77;
        Scene.Data.totalSpins = 300;
        Scene.Data.spinnerData.mainPartColor = 2;
        PlayerController.Save();
        // persistentDataPath creates its folder when read, so this checks only that Save wrote the
        // file.
        Assert.True(System.IO.File.Exists(Application.persistentDataPath + "/save_spinner.gd"));

        host = Scene.Playing(freshHome: false);
        Assert.Equal(77, Scene.Data.coins);
        Assert.Equal(2, Scene.Data.spinnerData.mainPartColor);
        host.Execute("click Settings");
        host.Execute("wait 1");
        // Reset zeroes the coins but keeps totalSpins at 300.
        host.Execute("click Reset");
        Assert.Equal(0, Scene.Data.coins);
        Assert.Equal(300, Scene.Data.totalSpins);

        host.Execute("click Settings");
        host.Execute("wait 1");
        // SoundsOff and SoundsOn disable and re-enable the AudioSources under the player's sounds
        // group. GetComponentsInChildren skips inactive objects, so only active ones are checked.
        host.Execute("click SoundsOff");
        Assert.All(PlayerController.Player.soundsGroup.GetComponentsInChildren<AudioSource>(), a => Assert.False(a.enabled));
        host.Execute("click SoundsOn");
        Assert.All(PlayerController.Player.soundsGroup.GetComponentsInChildren<AudioSource>(), a => Assert.True(a.enabled));
    }

    [Fact]
    public void Background_StretchesByTheScreensAspect()
    {
        // On a 1080x1440 screen the background is scaled 4/3 in x, which equals both 1440/1080 and
        // 1920/1440, and is left at 1 in y.
        Scene.Game(width: 1080, height: 1440);
        RectTransform background = Scene.Find<RectTransform>("Background");
        Assert.Equal(4f / 3, background.localScale.x, 3);
        Assert.Equal(1f, background.localScale.y);
    }

    [Fact]
    public void Wheel_ArrowsAccelerateTheWheelAndSetTheClampedMotionAmount()
    {
        // The wheel scene has its own Host, disposed at the end of the test by the using
        // declaration.
        using var host = new Host("wheel");
        var wheel = Scene.Find<Rigidbody>("Wheel");
        Material material = wheel.GetComponent<ExampleWheelController>().motionVectorRenderer.material;
        // Half a second of UpArrow gives an x speed of about -10 to -13 radians per second, and
        // the motion amount is the negated speed over 100.
        host.Execute("hold UpArrow 0.5");
        Assert.InRange(wheel.angularVelocity.x, -13f, -10f);
        Assert.Equal(-wheel.angularVelocity.x / 100, material.floats["_MotionAmount"], 2);
        // Ten more seconds reach the -100 cap. That would give an amount of -(-100)/100 = 1, but
        // it is clamped to 0.25.
        host.Execute("hold UpArrow 10");
        Assert.Equal(-100f, wheel.angularVelocity.x, 3);
        Assert.Equal(0.25f, material.floats["_MotionAmount"]);
        // Nine seconds of DownArrow turn the wheel the other way, to at least +25, so the amount
        // reaches its lower bound of -0.25.
        host.Execute("hold DownArrow 9");
        Assert.Equal(-0.25f, material.floats["_MotionAmount"]);
        Assert.Equal("PostFX - Wheel Motion", material.name);
    }

    [Fact]
    public void MaterialFactory_CachesByShaderThrowsOnUnknownAndDisposesAll()
    {
        var factory = new MaterialFactory();
        // Get returns the same material for a shader name while it is cached.
        Material material = factory.Get(WheelScene.MotionShader);
        Assert.Same(material, factory.Get(WheelScene.MotionShader));
        Assert.Throws<ArgumentException>(() => factory.Get("Hidden/No Such Shader"));

        // Dispose destroys the cached material, so the old one compares equal to null under
        // Unity's destroyed-object rule, and Get then builds a new one.
        factory.Dispose();
        Assert.True(material == null);
        Material fresh = factory.Get(WheelScene.MotionShader);
        Assert.NotSame(material, fresh);
        Assert.True(fresh != null);
    }
}

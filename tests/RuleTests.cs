/*
 * Checks the game's formulas and branches through a live scene started by Scene.Playing. Each test
 * either sets fields on the player data directly or drives input with host commands. It then reads
 * the controllers' getters, the spinner's rigid body or the menu objects. Expected values are
 * written as literals or as the arithmetic they come from, so a changed formula shows up as a
 * mismatch at a known boundary.
 */
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using SmartLocalization;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests
{
    [Fact]
    public void PlayerLevelXpAndPrices_FollowTheirFormulasAtTheBoundaries()
    {
        Scene.Playing();
        PlayerController p = PlayerController.Player;
        // 25 and 26 straddle the first level boundary: 25 is still level 1 with no XP into it,
        // while 26 is level 2 with a next threshold of 125. 126 then lands in level 3, with 125 as
        // current XP and 325 as next.
        Scene.Data.totalXp = 25;
        Assert.Equal(1f, p.getPlayerLevelCurrentValue());
        Assert.Equal(0f, p.getPlayerLevelCurrentXP());
        Scene.Data.totalXp = 26;
        Assert.Equal(2f, p.getPlayerLevelCurrentValue());
        Assert.Equal(125f, p.getPlayerLevelNextXP());
        Scene.Data.totalXp = 126;
        Assert.Equal(3f, p.getPlayerLevelCurrentValue());
        Assert.Equal(125f, p.getPlayerLevelCurrentXP());
        Assert.Equal(325f, p.getPlayerLevelNextXP());

        // Upgrade levels are written straight into the data, so the four getters are checked
        // without any purchase taking place.
        Scene.Data.maxSpeedLevel = 2;
        Scene.Data.frictionLevel = 3;
        Assert.Equal(240f, p.getMaxSpeedCurrent());
        Assert.Equal(540f, p.getMaxSpeedPriceNext());
        Assert.Equal(20f, p.getLessFrictionNextValue());
        Assert.Equal(1120f, p.getLessFrictionNextPrice());
    }

    [Fact]
    public void Multiplier_DoublesFromTheThirdLevelAndNeedsTwentyFiveSpinsAPoint()
    {
        Scene.Playing();
        PlayerController p = PlayerController.Player;
        // Fresh data gives multiplier 1 and 25 spins. At level 4 the multiplier is 8 and the spins
        // are 200 = 8 × 25, so the spins needed scale with the multiplier.
        Assert.Equal(1f, p.getMultiplicatorCurrentValue());
        Assert.Equal(25f, p.getMultiplicatorNextSpins());
        Scene.Data.multiplicatorLevel = 2;
        Assert.Equal(2f, p.getMultiplicatorCurrentValue());
        Scene.Data.multiplicatorLevel = 4;
        Assert.Equal(8f, p.getMultiplicatorCurrentValue());
        Assert.Equal(200f, p.getMultiplicatorNextSpins());
    }

    [Fact]
    public void SwipeStrength_TinyMovesIgnoredWeakSwipesScaledSlowStartCappedBySpeed()
    {
        Host host = Scene.Playing();
        // A one-pixel drag must neither leave GAME nor use up one of the five swipes.
        host.Execute("drag 940 960 940 961");
        Assert.Equal(GameState.GAME, GameController.currentState);
        Assert.Equal(5, Scene.Spinner.SwipesCountInt);

        host.Execute("drag 940 960 939.8 974 939.2 988");
        // The expected velocity is the angle between (400,0) and (399.2,28), scaled by 200/11 and
        // by 6. Precision 0 compares the values after rounding to whole numbers.
        float fast = Vector2.Angle(new Vector2(400, 0), new Vector2(399.2f, 28));
        Assert.Equal(fast / 11 * 200 * 6, Scene.Spinner.spinnerRB.angularVelocity, 0);

        // Starting from 300, a full swipe is expected to land between 1128 and 1140, which is 1200
        // times a factor of 0.94 to 0.95.
        Scene.Spinner.spinnerRB.angularVelocity = 300;
        host.Execute(JobTests.Swipe);
        Assert.InRange(Scene.Spinner.spinnerRB.angularVelocity, (0.7f + 48f / 200) * 1200, (0.7f + 50f / 200) * 1200);
    }

    [Fact]
    public void SpinClicks_NeverSlowTheSpinnerAndASixthSwipeIsIgnored()
    {
        Host host = Scene.Playing();
        host.Execute("key R");
        host.Execute("wait 1");
        int rpm = Scene.Spinner.CurrentRPM;
        // The click sets angular velocity to the current RPM times 6, the degrees per second that
        // RPM equals, so it does not lower the speed already reached.
        Scene.Spinner.OnSpinClicked(1, 0.1f);
        Assert.Equal(rpm * 6f, Scene.Spinner.spinnerRB.angularVelocity, 0);

        // Three more swipes use up the rest. Once the count is 0, a further swipe leaves it at 0
        // and the velocity stays within 1000 to 1190.
        for (int i = 0; i < 3; i++) host.Execute("key R");
        Assert.Equal(0, Scene.Spinner.SwipesCountInt);
        host.Execute("wait 1");
        host.Execute("key R");
        Assert.InRange(Scene.Spinner.spinnerRB.angularVelocity, 1000f, 1190f);
        Assert.Equal(0, Scene.Spinner.SwipesCountInt);
    }

    [Fact]
    public void Friction_ComesFromTheDragTableAndShrinksWithTheUpgrade()
    {
        Host host = Scene.Playing();
        host.Execute("key R");
        host.Execute("wait 0.1");
        float w = Scene.Spinner.spinnerRB.angularVelocity;
        // Drag is expected to be inversely proportional to angular velocity, so w is read at the
        // same moment. Precision 3 compares to three decimals.
        Assert.Equal(0.08f * 150 * 6 / w, Scene.Spinner.spinnerRB.angularDrag, 3);

        // At friction level 10 and a low velocity of 30, the expected drag is 0.5 scaled by 0.85.
        Scene.Data.frictionLevel = 10;
        Scene.Spinner.spinnerRB.angularVelocity = 30;
        host.Execute("wait 0.02");
        Assert.Equal(0.5f * 0.85f, Scene.Spinner.spinnerRB.angularDrag, 3);
    }

    [Fact]
    public void EpicParts_UnlockByEachConditionTypeAndRaiseTheNewBadge()
    {
        Scene.Playing();
        MenuSpinnersController menu = GameController.i.menuSpinnersController;
        Scene.Data.totalSpins = 250;
        Scene.Data.roundSpins = 100;
        Scene.Data.reachedMaxSpeed = 500;
        Scene.Data.totalXp = 30000;
        menu.reloadAll();
        // Child 1 of each epic entry is its lock overlay, and the overlay being active means the
        // entry is locked.
        bool Locked(int i) => menu.epicContent.transform.GetChild(i).GetChild(1).gameObject.activeSelf;
        // With these totals, entries 1, 2, 3 and 8 unlock while 4 and 7 stay locked. The count of
        // 4 and both new-badges are set by reloadAll itself.
        Assert.False(Locked(1));
        Assert.False(Locked(2));
        Assert.False(Locked(3));
        Assert.False(Locked(8));
        Assert.True(Locked(4));
        Assert.True(Locked(7));
        Assert.Equal(4, Scene.Data.epicPartsCount);
        Assert.True(menu.newEpicIcon.enabled);
        Assert.True(GameController.i.newSpinnerIcon.enabled);
    }

    [Fact]
    public void UnlockedEpicPart_IsSavedAndShownInItsOwnColours()
    {
        Host host = Scene.Playing();
        // A reached speed of 500 is the value that unlocked entry 3 in the previous test.
        Scene.Data.reachedMaxSpeed = 500;
        host.Execute("click Spinners");
        // The waits let the menu and tab transitions finish before the next click lands.
        host.Execute("wait 1");
        host.Execute("click EpicTab");
        host.Execute("wait 1");
        host.Execute("click Epic3");
        // Selecting the unlocked part hides the large lock and writes the part into spinnerData.
        // It also colours the main part and disables the secondary one.
        Assert.False(GameController.i.menuSpinnersController.spinnerBigLock.activeSelf);
        Assert.True(Scene.Data.spinnerData.isEpic);
        Assert.Equal(3, Scene.Data.spinnerData.mainRotatingPart);
        Assert.Equal(1f, GameController.i.spinnerEditor.mainPart.color.r);
        Assert.False(GameController.i.spinnerEditor.secondaryPart.enabled);
    }

    [Fact]
    public void Language_ComesFromTheSavedIdElseTheSystemLanguageElseTheLocale()
    {
        Scene.Playing("de_DE.UTF-8");
        Assert.Equal("de", LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
        // Saving an explicit id and restarting on the same HOME shows that the saved choice
        // outranks the German LANG.
        Scene.Data.selectedLangID = 5;
        PlayerController.Save();
        Scene.Game("de_DE.UTF-8", freshHome: false);
        Assert.Equal("it", LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);

        // Region-specific locales keep their region, and the settings flag follows it. A locale
        // with no language falls back to English.
        Scene.Game("pt_BR.UTF-8");
        Assert.Equal("pt-BR", LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
        Assert.Equal("flagPtBR", GameController.i.screens[3].GetComponent<SettingsController>().flagHolder.sprite.name);
        Scene.Game("C.UTF-8");
        Assert.Equal("en", LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
    }

    [Fact]
    public void Save_HoldingAnUnexpectedTypeIsRefusedAndFreshDataUsed()
    {
        Scene.Playing();
        Scene.Data.coins = 50;
        // The save file is overwritten with a serialised Hashtable, a type Load rejects, so Load
        // returns false.
        using (FileStream file = File.Create(Application.persistentDataPath + "/save_spinner.gd"))
            new BinaryFormatter().Serialize(file, new Hashtable { { "coins", 50 } });
        Assert.False(PlayerController.Load());
        // Restarting on the same HOME must ignore both the in-memory 50 and the file, giving 0
        // coins. Afterwards Load succeeds on whatever the restart left behind.
        Scene.Game(freshHome: false);
        Assert.Equal(0, Scene.Data.coins);
        Assert.True(PlayerController.Load());
    }
}

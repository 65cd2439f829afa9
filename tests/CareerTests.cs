/*
 * Plays the game's scenes from start to finish and checks what each one shows and saves. Each test
 * starts a scene with some saved values, then drives it with scripted steps: waits, clicks on
 * named script methods, key presses, drift toggles and trigger entries. It then asserts on
 * objects, texts, saved values, the active scene and engine settings. The helpers below only build
 * the start-up values and look up the level's car and level manager.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CareerTests
{
    /// <summary>
    /// Opens GamePlay with the mode, level number and car index saved as values, followed by any
    /// extra values the test passes.
    /// </summary>
    static void StartLevel(string mode, int level, int car, params string[] prefs)
    {
        Play.Start("GamePlay", new[] { "GamePlay=" + mode, "Level=" + level, "SlectedVehicle=" + car }.Concat(prefs).ToArray());
    }

    /// <summary>
    /// Looks up the named object and returns its car controller, so tests can read canControl or
    /// the engine sound.
    /// </summary>
    static RCC_CarControllerV3 Vehicle(string name) { return Play.Obj(name).GetComponent<RCC_CarControllerV3>(); }
    static GameManagerDriftStar Level { get { return Play.Script<GameManagerDriftStar>(); } }

    /// <summary>
    /// The splash switches the screen to landscape at once and is still showing after 4.9 s; it has
    /// changed to Menu once 5 s have passed.
    /// </summary>
    [Fact]
    public void J9_SplashTurnsLandscapeThenOpensTheMenuAfterFiveSeconds()
    {
        Play.Start("Splash");
        Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
        Play.Run("wait 4.9");
        Assert.Equal("Splash", Play.Scene);
        Play.Run("wait 0.1");
        Assert.Equal("Menu", Play.Scene);
    }

    [Fact]
    public void J10_MenuPlaysMusicSwitchesSettingsAndOpensTheGarage()
    {
        // With 700 saved as earnings, the garage later shows that amount as "700$".
        Play.Start("Menu", "TotalEarning=700");
        MenuScript menu = Play.Script<MenuScript>();
        Assert.True(menu.audio.isPlaying);
        // After TurnSoundon, Sound reads 1 and the listener volume reads 0; after TurnSoundOff,
        // they read 0 and 1. ButtonMove sets Control to 2 and Steering sets it to 1, and each
        // switches which control panel is shown.
        Play.Run("click MenuScript.Setting", "click MenuScript.TurnSoundon");
        Assert.Equal((true, 1, 0f, true, false), (menu.Sett.activeSelf, PlayerPrefs.GetInt("Sound"), AudioListener.volume, menu.Soundoff.activeSelf, menu.Soundon.activeSelf));
        Play.Run("click MenuScript.TurnSoundOff", "click MenuScript.ButtonMove");
        Assert.Equal((0, 1f, true, 2, true, false), (PlayerPrefs.GetInt("Sound"), AudioListener.volume, menu.Soundon.activeSelf, PlayerPrefs.GetInt("Control"), menu.bmove.activeSelf, menu.Steer.activeSelf));
        Play.Run("click MenuScript.Steering", "key escape");
        Assert.Equal((1, true, true), (PlayerPrefs.GetInt("Control"), menu.Steer.activeSelf, menu.exitDialogue.activeSelf));
        Play.Run("click MenuScript.NotExit", "click MenuScript.ButtonClick ClickSound");
        Assert.Equal((false, true), (menu.exitDialogue.activeSelf, Play.Obj("ClickSound").GetComponent<AudioSource>().isPlaying));
        // Debug.Log writes to the console, so the console output is captured for only these two
        // clicks. Splitting the text on the store prefix gives one piece more than the number of
        // matches: two OpenURL lines give three pieces, so the count is 2.
        System.IO.TextWriter console = System.Console.Out, printed = new System.IO.StringWriter();
        System.Console.SetOut(printed);
        Play.Run("click MenuScript.RateUs", "click MenuScript.MoreApps");
        System.Console.SetOut(console);
        Assert.Equal(2, printed.ToString().Split("OpenURL https://play.google.com/store/apps/").Length - 1);
        Play.Run("click MenuScript.Play");
        Assert.True(menu.Loading.activeSelf);
        // The loading screen is shown for 1.5 s before the garage replaces the menu.
        Play.Run("wait 1.5");
        Assert.Equal((false, true, "700$"), (menu.Menu.activeSelf, menu.Vehicle.activeSelf, Play.Text("Earning")));
        Play.Run("click MenuScript.Exit");
        Assert.True(Application.quit);
    }

    [Fact]
    public void J11_GarageBrowsesBuysChoosesAndGoesBack()
    {
        Play.Start("Menu", "TotalEarning=1500");
        MenuScript menu = Play.Script<MenuScript>();
        VehicleScript garage = menu.Vehicle_Script.GetComponent<VehicleScript>();
        // With 1500 saved, the first step right shows car 1 locked at "1000$". Buying it leaves
        // 1500 − 1000 = 500, saves car1 as 1 and removes the lock image.
        Play.Run("click MenuScript.Play", "wait 1.5", "click VehicleScript.RightButtonFun");
        Assert.Equal((true, "1000$", true), (garage.Cars[1].activeSelf, Play.Text("Price"), garage.lockedImage.activeSelf));
        Play.Run("click VehicleScript.Yes");
        Assert.Equal((500, 1, false, "500$"), (PlayerPrefs.GetInt("TotalEarning"), PlayerPrefs.GetInt("car1"), garage.lockedImage.activeSelf, Play.Text("Earning")));
        Play.Run("click VehicleScript.Back", "wait 1.5");
        Assert.Equal((true, false), (menu.Menu.activeSelf, menu.Vehicle.activeSelf));
        Play.Run("click MenuScript.Play", "wait 1.5");
        // After going back and opening the garage again, four steps right still show Arrows[0],
        // and a fifth shows Cars[5] and hides it.
        for (int i = 0; i < 4; i++) Play.Run("click VehicleScript.RightButtonFun");
        Assert.True(garage.Arrows[0].activeSelf);
        Play.Run("click VehicleScript.RightButtonFun");
        Assert.Equal((false, true), (garage.Arrows[0].activeSelf, garage.Cars[5].activeSelf));
        // Four steps left from Cars[5], then Next, save SlectedVehicle as 2 and open the level
        // screen.
        for (int i = 0; i < 4; i++) Play.Run("click VehicleScript.LeftButtonFun");
        Play.Run("click VehicleScript.Next", "wait 1.5");
        Assert.Equal((2, true, false), (PlayerPrefs.GetInt("SlectedVehicle"), garage.Level.activeSelf, menu.Vehicle.activeSelf));
    }

    [Fact]
    public void J12_LevelScreenOpensOnTheModeChoiceAndStartsALevel()
    {
        Play.Start("Menu");
        Play.Run("click MenuScript.Play", "wait 1.5", "click VehicleScript.Next", "wait 1.5");
        LevelScript levels = Play.Script<LevelScript>();
        // The level screen opens on the Race/Drift choice with both panels hidden. Both unlock
        // counters start at 1, so the first race button is usable and the second drift button is
        // not.
        Assert.Equal((false, false, true, true), (levels.panelRace.activeSelf, levels.panelDrift.activeSelf, levels.race.gameObject.activeSelf, levels.drift.gameObject.activeSelf));
        Assert.Equal((1, 1, true, false), (PlayerPrefs.GetInt("UnlockedLevelRace"), PlayerPrefs.GetInt("UnlockedLevelDrift"), levels.levelButton[0].interactable, levels.driftLevelButton[1].interactable));
        Play.Run("click LevelScript.Select_Drift_or_Race Race");
        Assert.Equal((true, false, false), (levels.panelRace.activeSelf, levels.panelDrift.activeSelf, levels.race.gameObject.activeSelf));
        // Choosing Drift saves GamePlay as "Drift". Loading level 1 saves Level as 1 and opens
        // GamePlay after 2 s.
        Play.Run("click LevelScript.BackToLevel", "click LevelScript.Select_Drift_or_Race Drift");
        Assert.Equal((false, true, "Drift"), (levels.panelRace.activeSelf, levels.panelDrift.activeSelf, PlayerPrefs.GetString("GamePlay")));
        Play.Run("click LevelScript.BackToVehicle", "wait 1.5");
        Assert.Equal((false, true), (levels.Level.activeSelf, levels.Vehicle.activeSelf));
        Play.Run("click VehicleScript.Next", "wait 1.5", "click LevelScript.LoadLevel 1", "wait 2");
        Assert.Equal(("GamePlay", 1), (Play.Scene, PlayerPrefs.GetInt("Level")));
    }

    [Fact]
    public void J13_LevelCountsDownGivesControlTimesAndEndsOnTheGameOverCamera()
    {
        // Drift level 2 with car 3 turns on levelsDrift[1], so level numbers count from 1 while
        // the array counts from 0. The car is placed at x = 100.
        StartLevel("Drift", 2, 3);
        Transform car = Play.Obj("DriftCar3").transform, camera = Play.Obj("GameOverCamera").transform;
        Play.Run("wait 0.5");
        Assert.Equal((true, 100f, "3"), (Level.levelsDrift[1].activeSelf, car.position.x, Play.Text("Countdown")));
        // At 1.5 s the countdown reads "2" and the car still can't be driven. By 13.5 s the
        // countdown object is gone, the car can be driven and the timer reads "60 secs".
        Play.Run("wait 1");
        Assert.Equal(("2", false), (Play.Text("Countdown"), Vehicle("DriftCar3").canControl));
        Play.Run("wait 12", "click GameManagerDriftStar.IS_NOS");
        Assert.Equal((true, null, "60 secs", true), (Vehicle("DriftCar3").canControl, Play.Obj("Countdown"), Play.Text("Time"), Level.isNos));
        Play.Run("enter Finish", "wait 0.1");
        Assert.Equal(new Vector3(150, 5, 0), camera.position);
        // A point as far ahead of the camera as the car is lies within 0.01 of the car, so the
        // game-over camera faces the car.
        Assert.InRange(Vector3.Distance(camera.position + camera.forward * Vector3.Distance(camera.position, car.position), car.position), 0, 0.01f);
        Play.Run("click GameManagerDriftStar.Menu_Fun", "wait 3");
        Assert.Equal("Menu", Play.Scene);
        StartLevel("Race", 1, 1);
        // Race level 1 reads "2 secs" at 5.5 s. Restart reloads GamePlay with the countdown back
        // at "3", and its finish camera stands at (-10, 5, 0).
        Play.Run("wait 5.5");
        Assert.Equal((true, "2 secs"), (Play.Obj("RaceLevel1") != null, Play.Text("Time")));
        Play.Run("click GameManagerDriftStar.Restart_Fun", "wait 2");
        Assert.Equal(("GamePlay", "3"), (Play.Scene, Play.Text("Countdown")));
        Play.Run("wait 3", "enter Finish", "wait 0.1");
        Assert.Equal(new Vector3(-10, 5, 0), Play.Obj("GameOverCamera").transform.position);
    }

    [Fact]
    public void J14_FinishRanksThePlayerAndStopsEnemiesASecondAfter()
    {
        StartLevel("Race", 1, 1, "UnlockedLevelRace=1");
        // Enemy1 finishes at 3 s and Enemy2 at 3.5 s. At 3.9 s Enemy1's AI is still on. By 4.1 s
        // it is off and the car can't be driven, while Enemy2, only 0.6 s past its finish, is
        // still on.
        Play.Run("wait 3", "enter Finish Enemy1", "wait 0.5", "enter Finish Enemy2", "wait 0.4");
        Assert.True(Play.Obj("Enemy1").GetComponent<RCC_AICarController>().enabled);
        Play.Run("wait 0.2");
        Assert.Equal((false, false, true), (Play.Obj("Enemy1").GetComponent<RCC_AICarController>().enabled, Vehicle("Enemy1").canControl, Play.Obj("Enemy2").GetComponent<RCC_AICarController>().enabled));
        Play.Run("wait 0.5", "enter Finish");
        Assert.Equal((false, false), (Play.Obj("Enemy2").GetComponent<RCC_AICarController>().enabled, Vehicle("Enemy2").canControl));
        // The player finishes behind both enemies and is ranked 3rd, so UnlockedLevelRace stays at
        // 1. The GameOver scene opens by 6.5 s later with "Completed" saved.
        Assert.Equal(("You Finished 3rd !!!", 1), (Play.Text("Finished"), PlayerPrefs.GetInt("UnlockedLevelRace")));
        Play.Run("wait 6.5");
        Assert.Equal(("GameOver", "Completed"), (Play.Scene, PlayerPrefs.GetString("GameOver")));
    }

    [Fact]
    public void J15_DriftPointsChainAndNosPickUp()
    {
        StartLevel("Drift", 1, 1);
        // After 0.5 s of drifting the chain reads 31, which is also saved. The fill is about half,
        // between 0.5 and 0.52.
        Play.Run("drift on", "wait 0.5");
        Assert.Equal(("31", 31), (Play.Text("DriftPoints"), PlayerPrefs.GetInt("DriftingPoints")));
        Assert.InRange(Play.Obj("DriftFill").GetComponent<UnityEngine.UI.Image>().fillAmount, 0.5f, 0.52f);
        // Ending the drift after 1.5 s clears the text and empties the fill.
        Play.Run("wait 1", "drift off");
        Assert.Equal(("", 0f), (Play.Text("DriftPoints"), Play.Obj("DriftFill").GetComponent<UnityEngine.UI.Image>().fillAmount));
        Play.Run("enter Boost");
        Assert.NotNull(Play.Obj("NOS"));
        // The NOS object is still there 4.9 s after it is used and gone by 5.1 s, with isNos
        // cleared. A second pickup works again.
        Play.Run("click GameManagerDriftStar.IS_NOS", "wait 4.9");
        Assert.NotNull(Play.Obj("NOS"));
        Play.Run("wait 0.2");
        Assert.Equal((null, false), (Play.Obj("NOS"), Level.isNos));
        Play.Run("enter Boost", "click GameManagerDriftStar.IS_NOS", "wait 4.9");
        Assert.NotNull(Play.Obj("NOS"));
    }

    [Fact]
    public void J16_ResultsShowThePanelAndLeadOn()
    {
        // A race completed with 100 already earned shows 600 earnings and the saved time of "42
        // secs" on the completed panel.
        Play.Start("GameOver", "GameOver=Completed", "GamePlay=Race", "Time=42", "TotalEarning=100");
        Assert.Equal(("600", "42 secs", true), (Play.Text("Earning"), Play.Text("Time"), Play.Obj("CompletedPanel") != null));
        Play.Run("click GameOverScript.Main_Menu", "wait 1.5");
        Assert.Equal("Menu", Play.Scene);
        // Next and Restart each change scene after 2 s: Next goes to Menu and Restart goes to
        // GamePlay.
        Play.Start("GameOver", "GameOver=Completed", "GamePlay=Race");
        Play.Run("click GameOverScript.Next", "wait 2");
        Assert.Equal("Menu", Play.Scene);
        Play.Start("GameOver", "GameOver=Completed", "GamePlay=Race");
        Play.Run("click GameOverScript.Restart", "wait 2");
        Assert.Equal("GamePlay", Play.Scene);
    }

    [Fact]
    public void J17_HurdleTilingSwapsEachSecond()
    {
        // The hurdle's texture tiling in y starts at 3 and toggles between 3 and 1 every second.
        StartLevel("Race", 1, 1);
        Material material = Play.Obj("Hurdle").GetComponent<MeshRenderer>().material;
        Assert.Equal(3f, material.mainTextureScale.y);
        Play.Run("wait 1");
        Assert.Equal(1f, material.mainTextureScale.y);
        Play.Run("wait 1");
        Assert.Equal(3f, material.mainTextureScale.y);
    }

    [Fact]
    public void GarageRefusesTooLittleCashAndAsksBeforeALockedCar()
    {
        // With 500 saved, car 1 (1000) is too dear. Next on the locked car asks first, and Yes
        // shows the buy panel instead of buying, leaving the cash and car1 unchanged.
        Play.Start("Menu", "TotalEarning=500");
        VehicleScript garage = Play.Script<MenuScript>().Vehicle_Script.GetComponent<VehicleScript>();
        Play.Run("click MenuScript.Play", "wait 1.5", "click VehicleScript.RightButtonFun", "click VehicleScript.Next");
        Assert.True(garage.Unlock.activeSelf);
        Play.Run("click VehicleScript.Yes");
        Assert.Equal((true, true, false), (garage.BuyPannel.activeSelf, garage.lockedImage.activeSelf, garage.Unlock.activeSelf));
        Assert.Equal((500, 0), (PlayerPrefs.GetInt("TotalEarning"), PlayerPrefs.GetInt("car1")));
        // After OK, asking again and answering NO closes both dialogs.
        Play.Run("click VehicleScript.OK", "click VehicleScript.Next", "click VehicleScript.NO");
        Assert.Equal((false, false), (garage.BuyPannel.activeSelf, garage.Unlock.activeSelf));
    }

    [Fact]
    public void LevelTimeUpSavesTimeUpRankCountsEnemiesAheadAndPauseResumes()
    {
        // Drift level 1 runs out of time by 63.5 s, saving TimeUp with a time of 0, and the
        // GameOver scene follows 6 s later.
        StartLevel("Drift", 1, 1);
        Play.Run("wait 63.5");
        Assert.Equal(("TimeUp", 0), (PlayerPrefs.GetString("GameOver"), PlayerPrefs.GetInt("Time")));
        Play.Run("wait 6");
        Assert.Equal("GameOver", Play.Scene);
        StartLevel("Race", 1, 1);
        Play.Run("wait 3", "click GameManagerDriftStar.Pause_Fun");
        // Pause sets timeScale to 0.0003, turns off the camera's listener and stops enemy engine
        // sound. Resume restores timeScale to 1 and turns both back on.
        AudioListener listener = Play.Obj("Main Camera").GetComponent<AudioListener>();
        Assert.Equal((true, false, false, 0.0003f), (Level.pausepannel.activeSelf, listener.enabled, Vehicle("Enemy2").engineSoundOn.isPlaying, Time.timeScale));
        Play.Run("click GameManagerDriftStar.Resume_Fun");
        Assert.Equal((false, true, true, 1f), (Level.pausepannel.activeSelf, listener.enabled, Vehicle("Enemy2").engineSoundOn.isPlaying, Time.timeScale));
        // The player finishes after both enemies and is ranked 3rd, the same result as with timed
        // finishes.
        Play.Run("enter Finish Enemy1", "enter Finish Enemy2", "enter Finish");
        Assert.Equal("You Finished 3rd !!!", Play.Text("Finished"));
    }

    [Fact]
    public void RaceWinAndDriftFinishUnlockOnlyFromTheHighestLevel()
    {
        // Finishing before Enemy1 ranks the player 1st and raises UnlockedLevelRace from 1 to 2.
        // Winning level 1 again when 3 is already unlocked leaves it at 3.
        StartLevel("Race", 1, 1, "UnlockedLevelRace=1");
        Play.Run("enter Finish", "enter Finish Enemy1");
        Assert.Equal(("You Finished 1st !!!", 2), (Play.Text("Finished"), PlayerPrefs.GetInt("UnlockedLevelRace")));
        StartLevel("Race", 1, 1, "UnlockedLevelRace=3");
        Play.Run("enter Finish");
        Assert.Equal(3, PlayerPrefs.GetInt("UnlockedLevelRace"));
        // A drift finish shows "Finished!!!". It raises the counter only from the highest unlocked
        // level: level 1 leaves it at 3, while level 3 raises it to 4.
        StartLevel("Drift", 1, 1, "UnlockedLevelDrift=3");
        Play.Run("enter Finish");
        Assert.Equal(("Finished!!!", 3), (Play.Text("Finished"), PlayerPrefs.GetInt("UnlockedLevelDrift")));
        StartLevel("Drift", 3, 1, "UnlockedLevelDrift=3");
        Play.Run("enter Finish");
        Assert.Equal(4, PlayerPrefs.GetInt("UnlockedLevelDrift"));
    }

    [Fact]
    public void DriftChainSurvivesAShortBreakAndResetsAfterALongOne()
    {
        StartLevel("Drift", 1, 1);
        // A 1 s drift, a 0.4 s break and a new drift keep the chain going at "62". After a 0.6 s
        // break the chain starts again at "1".
        Play.Run("drift on", "wait 1", "drift off", "wait 0.4", "drift on");
        Assert.Equal("62", Play.Text("DriftPoints"));
        Play.Run("drift off", "wait 0.6", "drift on");
        Assert.Equal("1", Play.Text("DriftPoints"));
    }

    [Fact]
    public void ResultsPayADriftFinishZeroOnTimeUpAndKeepOtherTotals()
    {
        // A completed drift with 120 points and 100 already earned shows and saves a total of
        // 1220.
        Play.Start("GameOver", "GameOver=Completed", "GamePlay=Drift", "DriftingPoints=120", "TotalEarning=100");
        Assert.Equal(("1220", 1220, true), (Play.Text("Earning"), PlayerPrefs.GetInt("TotalEarning"), Play.Obj("CompletedPanel") != null));
        // On TimeUp the run pays nothing, showing "0" and "0 secs", and the 100 already earned is
        // kept. On Quit, the saved 100 is shown on the result panel.
        Play.Start("GameOver", "GameOver=TimeUp", "GamePlay=Drift", "TotalEarning=100", "Time=0");
        Assert.Equal(("0", "0 secs", 100, true), (Play.Text("Earning"), Play.Text("Time"), PlayerPrefs.GetInt("TotalEarning"), Play.Obj("TimeUpPanel") != null));
        Play.Start("GameOver", "GameOver=Quit", "TotalEarning=100");
        Assert.Equal(("100", true), (Play.Text("Earning"), Play.Obj("ResultPanel") != null));
    }
}

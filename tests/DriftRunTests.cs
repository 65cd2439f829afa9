/*
 * Exercises the drift game end to end through the Play helper. Each test starts a fresh run at a
 * scene with saved preferences, sends player commands (clicks, presses, drags, waits, leaving a
 * corner, hitting a wall), then checks scene objects, UI texts and PlayerPrefs. Near, Yaw and
 * Tiles turn positions and headings into values the assertions can compare. Many assertions
 * compare tuples so several related values are checked in one step.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DriftRunTests
{
    /// <summary>
    /// Play.Open splits this on '='; the value parses as neither int nor float, so it is stored
    /// with SetString.
    /// </summary>
    const string Coupe = "SelectedCar=CarsData/Coupe";

    /// <summary>
    /// Points count as equal when their distance is under the tolerance, 0.01 by default.
    /// </summary>
    static bool Near(Vector3 a, Vector3 b, float tolerance = 0.01f) { return Vector3.Distance(a, b) < tolerance; }
    /// <summary>
    /// Heading about the y axis in degrees in [0,360), measured from +z toward +x: (1,0,0) gives
    /// 90, (0,0,-1) gives 180, (-1,0,0) gives -90+360 = 270, matching the range of eulerAngles.y.
    /// </summary>
    static float Yaw(Vector3 v) { return (float)(System.Math.Atan2(v.x, v.z) * 180 / System.Math.PI + 360) % 360; }
    /// <summary>
    /// Positions of every placed straight track tile, matched by clone name.
    /// </summary>
    static Vector3[] Tiles() { return Engine.Objects().Where(g => g.name == "Straight(Clone)").Select(g => g.transform.position).ToArray(); }

    [Fact]
    public void J1_CarChoiceShowsStatsAndBestAndPlaysTheChosenCar()
    {
        // 42.5 fails int parsing and is stored as a float, yet the menu is expected to show 42.
        Play.Start(null, "DriftScore=42.5");
        string shown = Game.Do("show");
        Assert.Contains("slider TopSpeed: 15 (9.6 to 18)", shown);
        Assert.Contains("text BestScore: 42", shown);
        Assert.Equal((false, true), (Play.Obj("FWD") != null, Play.Obj("RWD") != null));
        Play.Run("click MainMenu.ScrollCar -1");
        Assert.Equal((true, true, 18f), (Play.Obj("FWD") != null, Play.Obj("RWD") != null, Play.Obj("TopSpeed").GetComponent<Slider>().value));
        Play.Run("click MainMenu.Play");
        Assert.Equal(("DriftStage", "CarsData/Rally"), (Play.Scene, PlayerPrefs.GetString("SelectedCar")));
        Assert.Equal(4, Engine.Objects().Count(g => g.name == "Smoke(Clone)"));
        // A second run with no preferences, only to check that Quit ends the application.
        Play.Start(null);
        Play.Run("click MainMenu.Quit");
        Assert.True(Application.quit);
    }

    [Fact]
    public void J2_MenuSceneryOrbitsTurnsAndFloats()
    {
        Play.Start(null);
        Transform camera = Play.Obj("Main Camera").transform, floating = Play.Obj("Floating").transform;
        Play.Run("click MainMenu.ScrollCar 1", "press", "drag 18");
        // The two drags orbit the camera at radius 6 and height 2: first to (0,2,-6), then a
        // quarter turn further to (-6,2,0).
        Assert.True(Near(new Vector3(0, 2, -6), camera.position));
        Play.Run("drag 18", "wait 3");
        Assert.True(Near(new Vector3(-6, 2, 0), camera.position));
        // The lower bound checks that the floating object has moved off its rest point, the upper
        // bound that it stays within 0.2.
        Assert.InRange(Vector3.Distance(floating.position, new Vector3(0, 1, 0)), 0.0001f, 0.2f);
        Play.Mobile(null);
        Play.Run("press", "drag 10");
        // In mobile mode a drag of 10 is expected to leave the camera's yaw at 50 degrees.
        Assert.InRange(Play.Obj("Main Camera").transform.rotation.eulerAngles.y, 49.9f, 50.1f);
    }

    [Fact]
    public void J3_EachCornerPassedIsCountedAndAddsARow()
    {
        Play.Start("DriftStage", Coupe);
        Play.Run("leave Corner");
        // The counter climbs while exactly four corners remain, so passing a corner keeps the same
        // number of rows.
        Assert.Equal(("1", 4), (Play.Text("Corners"), Engine.Objects().Count(g => g.CompareTag("Corner"))));
        Play.Run("leave Corner");
        Assert.Equal(("2", 4), (Play.Text("Corners"), Engine.Objects().Count(g => g.CompareTag("Corner"))));
    }

    [Fact]
    public void J4_CarSpeedsUpOnTheCentreLineDriftsTurnsAndCrashes()
    {
        Play.Start("DriftStage", Coupe);
        TrackGenerator track = Play.Script<TrackGenerator>();
        Transform car = Play.Obj("Car").transform;
        Play.Run("wait 1");
        Assert.True(Near(new Vector3(0, 0, 2.5f), car.position, 0.1f));
        Play.Run("press", "wait 0.5");
        Assert.True(Play.Script<GameManager>().DriftScore > 0);
        Assert.True(Play.Obj("Smoke(Clone)").GetComponent<ParticleSystem>().emission.enabled);
        Play.Run("release", "wait 0.5");
        Assert.True(Near(track.GetDirections(1), car.forward));
        Play.Run("leave Corner", "wait 4");
        // A near-zero y of the cross product means the car's offset from row 1's start is parallel
        // to direction 0, within 0.1.
        Assert.True(Mathf.Abs(Vector3.Cross(car.position - track.GetRowStartPosition(1), track.GetDirections(0)).y) < 0.1f);
        Play.Run("hit Wall");
        Assert.Null(Play.Obj("Car"));
        Assert.NotNull(Play.Obj("Crash(Clone)"));
    }

    [Fact]
    public void J5_PhoneCarDriftsOnThePressAndTurnsOnRelease()
    {
        Play.Mobile("DriftStage", Coupe);
        Play.Run("wait 1", "press", "wait 0.5");
        Assert.True(Play.Script<GameManager>().DriftScore > 0);
        Play.Run("release", "wait 0.5");
        Assert.True(Near(Play.Script<TrackGenerator>().GetDirections(1), Play.Obj("Car").transform.forward));
    }

    [Fact]
    public void J6_GameOverSavesANewBestRestartsAndExits()
    {
        Play.Start("DriftStage", Coupe);
        Play.Run("wait 1", "press", "wait 1", "release", "leave Corner", "hit Wall");
        GameManager manager = Play.Script<GameManager>();
        // Formatted like the final score text so the two strings can be compared.
        string score = manager.DriftScore.ToString("F0");
        Assert.Equal((false, true, true), (manager.gameWindow.activeSelf, manager.gameOverWindow.activeSelf, manager.newBestText.activeSelf));
        // One "leave Corner" in the run, so one corner is saved alongside the new best.
        Assert.Equal((score, manager.DriftScore, 1), (Play.Text("FinalScore"), PlayerPrefs.GetFloat("DriftScore"), PlayerPrefs.GetInt("CornersPassed")));
        Play.Run("click GameManager.Restart");
        Assert.Equal(("DriftStage", "0"), (Play.Scene, Play.Text("Score")));
        Play.Run("click GameManager.ExitToMainMenu");
        Assert.Equal(("MainMenu", score), (Play.Scene, Play.Text("BestScore")));
    }

    [Fact]
    public void J7_CameraFollowsBehindAndTurnsToTheBisectorAndLooksAtTheCrash()
    {
        Play.Start("DriftStage", Coupe);
        TrackGenerator track = Play.Script<TrackGenerator>();
        Transform camera = Play.Obj("Main Camera").transform, car = Play.Obj("Car").transform;
        Play.Run("wait 1");
        // The sum is not normalised; for two perpendicular unit directions it has length √2,
        // placing the camera about 7.07 back.
        Vector3 bisector = track.GetDirections(0) + track.GetDirections(1);
        Assert.True(Near(car.position + car.forward * 2 - bisector * 5 + Vector3.up * 4, camera.position));
        Play.Run("press", "wait 0.5", "release", "wait 1");
        // Yaw wraps into [0,360) so it matches the range of eulerAngles.y.
        Assert.InRange(camera.rotation.eulerAngles.y - Yaw(track.GetDirections(1) + track.GetDirections(2)), -0.1f, 0.1f);
        Play.Run("hit Wall", "wait 1");
        // Unit vector from camera to crash, compared with the camera's forward.
        Vector3 crash = (Play.Obj("Crash(Clone)").transform.position - camera.position) / Vector3.Distance(Play.Obj("Crash(Clone)").transform.position, camera.position);
        Assert.True(Near(crash, camera.forward));
    }

    [Fact]
    public void J8_SkidmarksFormWhileDriftingAndFadeAfterDuration()
    {
        Play.Start("DriftStage", Coupe);
        Mesh mesh = Play.Obj("SkidmarkL").GetComponent<MeshFilter>().mesh;
        Play.Run("wait 1", "press", "wait 1");
        Assert.InRange(mesh.vertices.Length, 4, 100);
        // The strip adds vertices in pairs and each quad between consecutive pairs is two
        // triangles: 10 vertices make 4 quads and 24 indices.
        Assert.Equal((mesh.vertices.Length / 2 - 1) * 6, mesh.triangles.Length);
        Play.Run("release", "wait 2.1");
        Assert.Empty(mesh.vertices);
    }

    [Fact]
    public void TrackRowsLieTileSizeApartAndTheRowBeforeLastGoesBackToThePool()
    {
        Play.Start("DriftStage", Coupe);
        TrackGenerator track = Play.Script<TrackGenerator>();
        // Tiles are 10.5 apart; tracing starts one tile behind the origin along the first
        // direction.
        Vector3 from = track.GetDirections(0) * -10.5f;
        for (int row = 0; row < 3; row++)
        {
            Vector3 direction = track.GetDirections(row), corner = track.GetRowStartPosition(row);
            // Rounded tile count to the corner, for example a distance of 42 gives 4 steps and
            // intermediate tiles at steps 1 to 3.
            int steps = (int)System.Math.Round(Vector3.Distance(from, corner) / 10.5f);
            Assert.True(Near(from + direction * 10.5f * steps, corner));
            for (int i = 1; i < steps; i++) Assert.Contains(Tiles(), p => Near(p, from + direction * 10.5f * i));
            from = corner;
        }
        Play.Run("leave Corner");
        // The origin tile survives one passed corner but is gone after the second.
        Assert.Contains(Tiles(), p => Near(p, Vector3.zero));
        Play.Run("leave Corner");
        Assert.DoesNotContain(Tiles(), p => Near(p, Vector3.zero));
    }

    [Fact]
    public void CarSpeedStopsAtTopSpeedAndACornerAllowsOneDrift()
    {
        Play.Start("DriftStage", Coupe);
        Transform car = Play.Obj("Car").transform;
        GameManager manager = Play.Script<GameManager>();
        Play.Run("wait 4");
        float z = car.position.z;
        Play.Run("wait 1");
        // After 4 seconds the car has reached top speed and covers 15 units in the next second.
        Assert.InRange(car.position.z - z, 14.9f, 15.1f);
        Play.Run("press", "release", "wait 1");
        float score = manager.DriftScore;
        // A second drift before leaving the corner must not add to the score.
        Play.Run("press", "wait 1", "release");
        Assert.Equal(score, manager.DriftScore);
        Play.Run("leave Corner", "press", "wait 1");
        Assert.True(manager.DriftScore > score);
    }

    [Fact]
    public void LowerScoreKeepsTheBestAndItsCornersWithoutNewBest()
    {
        // 1000.5 is stored as a float and 7 as an int, both above what this short run can beat.
        Play.Start("DriftStage", Coupe, "DriftScore=1000.5", "CornersPassed=7");
        Play.Run("wait 1", "press", "wait 1", "hit Wall");
        Assert.Equal((1000.5f, 7), (PlayerPrefs.GetFloat("DriftScore"), PlayerPrefs.GetInt("CornersPassed")));
        Assert.False(Play.Script<GameManager>().newBestText.activeSelf);
    }

    [Fact]
    public void RotateCamPitchesByAngleXAndYawsToTheBisector()
    {
        Play.Start("DriftStage", Coupe);
        ChaseCamera camera = Play.Script<ChaseCamera>();
        // Forward and right give a bisector of yaw 45; the expected pitch is 25.
        camera.RotateCam(Vector3.forward, Vector3.right);
        Play.Run("wait 1");
        Assert.True(Near(new Vector3(25, 45, 0), camera.transform.rotation.eulerAngles, 0.1f));
        // Right (yaw 90) and back (yaw 180) bisect to (1,0,-1), yaw 135.
        camera.RotateCam(Vector3.right, -Vector3.forward);
        Play.Run("wait 1");
        Assert.True(Near(new Vector3(25, 135, 0), camera.transform.rotation.eulerAngles, 0.1f));
    }

    [Fact]
    public void SlidersSpanTheCarsAndScrollingWrapsForward()
    {
        Play.Start(null);
        Slider accel = Play.Obj("Acceleration").GetComponent<Slider>(), grip = Play.Obj("Grip").GetComponent<Slider>();
        Assert.Equal((3.2f, 6f, 2.4f, 5f), (accel.minValue, accel.maxValue, grip.minValue, grip.maxValue));
        // Three forward scrolls wrap through the car list to a car with acceleration 5 and grip 4.
        Play.Run("click MainMenu.ScrollCar 1", "click MainMenu.ScrollCar 1", "click MainMenu.ScrollCar 1");
        Assert.Equal((5f, 4f), (accel.value, grip.value));
    }
}

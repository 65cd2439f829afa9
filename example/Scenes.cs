// The scenes and assets that the engine would load from its own files, built as code: each script's
// public fields are set as its scene sets them. Art is blank placeholders.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Read by the scene builders each time a scene loads, so every scene takes the flag from the
    /// latest Build: the phone build gets RotateCamera_Mobile and CarController_Mobile, and the
    /// other build gets RotateCamera and CarController.
    /// </summary>
    static bool mobile;
    /// <summary>
    /// Root objects made active by Obj but held inactive until Activate switches them on. Children
    /// are never listed here, because they follow their root's activation.
    /// </summary>
    static List<GameObject> roots = new List<GameObject>();

    /// <summary>The assets, and the build list: 0 MainMenu, 1 DriftStage, 2 Splash, 3 Menu, 4 GamePlay, 5 GameOver.</summary>
    public static void Build(bool phone)
    {
        mobile = phone;
        // The body template gets four wheel children. The second letter of each name picks the
        // side (L gives x -0.8, otherwise 0.8), and the first letter picks the axle (F gives z
        // 1.3, otherwise -1.3). So FLWheel sits at (-0.8, 0.3, 1.3) and RRWheel at (0.8, 0.3,
        // -1.3).
        GameObject body = Obj("Body");
        foreach (string wheel in new[] { "FLWheel", "FRWheel", "RLWheel", "RRWheel" })
            Obj(wheel, body, x: wheel[1] == 'L' ? -0.8f : 0.8f, y: 0.3f, z: wheel[0] == 'F' ? 1.3f : -1.3f);
        Resources.Add("Models/Body", body);
        Resources.Add("Models/Wheel", Add<MeshRenderer>("Wheel").gameObject);
        Resources.Add("Particles/Smoke", Add<ParticleSystem>("Smoke").gameObject);
        Resources.Add("Particles/Crash", Add<ParticleSystem>("Crash").gameObject);
        GameObject straight = Obj("Straight");
        Obj("Wall", straight, tag: "Wall", x: -4.5f).AddComponent<Collider>();
        Obj("Wall", straight, tag: "Wall", x: 4.5f).AddComponent<Collider>();
        Resources.Add("Track/Straight", straight);
        Resources.Add("Track/Corner", Obj("Corner", tag: "Corner").AddComponent<Collider>().gameObject);
        // These calls must come after the Models entries are added, because Car reads Models/Body
        // and Models/Wheel back through Prefab. Arguments run acceleration, top speed, grip, steer
        // angle, so Hatch accelerates slowest (4), grips best (5) and steers widest (40).
        Car("Coupe", Drivetrain.RearWheel, 5, 15, 4, 30);
        Car("Hatch", Drivetrain.FrontWheel, 4, 12, 5, 40);
        Car("Rally", Drivetrain.AllWheel, 6, 18, 3, 35);

        // Activates the asset templates built so far, before any scene is added. Each scene's own
        // roots are activated later by the Loaded wrapper.
        Activate();

        // The order of these calls gives the build indices 0 to 5. Each builder is wrapped by
        // Loaded, so the objects it makes wake only once all of its fields are assigned.
        SceneManager.AddScene("MainMenu", Loaded(MainMenuScene));
        SceneManager.AddScene("DriftStage", Loaded(DriftStageScene));
        SceneManager.AddScene("Splash", Loaded(() => Add<Splash>("Splash")));
        SceneManager.AddScene("Menu", Loaded(MenuScene));
        SceneManager.AddScene("GamePlay", Loaded(GamePlayScene));
        SceneManager.AddScene("GameOver", Loaded(GameOverScene));
    }

    static void Car(string name, Drivetrain drivetrain, float acceleration, float topSpeed, float grip, float steerAngle)
    {
        // Both model references are resolved once, here, so all three cars share the same body and
        // wheel templates.
        Resources.Add("CarsData/" + name, new CarInfo
        {
            drivetrain = drivetrain, acceleration = acceleration, topSpeed = topSpeed, grip = grip, steerAngle = steerAngle,
            carBody = Prefab("Models/Body"), wheelPrefab = Prefab("Models/Wheel"),
        });
    }

    /// <summary>A new object; one at the root stays inactive until Activate, so that its scripts wake with their fields set.</summary>
    static GameObject Obj(string name, GameObject parent = null, bool active = true, string tag = "Untagged", float x = 0, float y = 0, float z = 0)
    {
        // A new GameObject starts active and listed among the engine's roots. Obj then places it
        // and sets its real state.
        GameObject g = new GameObject(name) { tag = tag };
        // worldPositionStays is false, so the position set next is taken relative to the parent.
        if (parent != null) g.transform.SetParent(parent.transform, false);
        g.transform.localPosition = new Vector3(x, y, z);
        // A root is always switched off here, whatever active says, so that AddComponent on it or
        // its children runs no Awake yet. A child simply takes the requested state, and it stays
        // dormant until its root comes on.
        g.SetActive(active && parent != null);
        // Only roots asked to be active are queued for Activate. A root made with active false,
        // such as Vehicle_Script or each career level, stays off until something else activates
        // it.
        if (active && parent == null) roots.Add(g);
        return g;
    }

    /// <summary>Activates the roots built since the last call, as the engine does when it has loaded a scene.</summary>
    static void Activate()
    {
        roots.ForEach(g => g.SetActive(true));
        // Clearing the queue means the next call switches on only the roots built after this one.
        roots.Clear();
    }

    /// <summary>
    /// Running the build before Activate is what lets each script's Awake and OnEnable see the
    /// fields the builder assigned.
    /// </summary>
    static System.Action Loaded(System.Action build) { return () => { build(); Activate(); }; }

    static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component
    {
        // The object is inactive at this point, either as a root or under an inactive root. So the
        // component is added without waking, and it wakes at Activate.
        return Obj(name, parent, active).AddComponent<T>();
    }

    static GameObject Prefab(string path) { return (GameObject)Resources.Load(path); }

    static Button UIButton(string name, GameObject parent, bool interactable = true)
    {
        Image image = Add<Image>(name, parent);
        // Buttons that cannot be pressed are tinted mid-grey (0.5) instead of white.
        image.color = interactable ? Color.white : new Color(0.5f, 0.5f, 0.5f, 1);
        Button button = image.gameObject.AddComponent<Button>();
        button.interactable = interactable;
        return button;
    }

    /// <summary>Objects named name1, name2 and so on, each made from its name and its index from 0.</summary>
    static T[] Many<T>(string name, int count, System.Func<string, int, T> make)
    {
        // Names count from 1 while indices count from 0. For example, Many("Car", 6, …) makes Car1
        // to Car6 with indices 0 to 5.
        return Enumerable.Range(0, count).Select(i => make(name + (i + 1), i)).ToArray();
    }

    static void MainMenuScene()
    {
        GameObject camera = Obj("Main Camera", y: 2, z: -6);
        camera.AddComponent<Camera>();
        // The mobile camera script is added with its defaults, while the desktop one gets speed 5.
        if (mobile) camera.AddComponent<RotateCamera_Mobile>();
        else camera.AddComponent<RotateCamera>().speed = 5;
        Add<EventSystem>("EventSystem");
        Obj("Floating", y: 1).AddComponent<SmoothRandomPosition>();
        GameObject canvas = Obj("Canvas");
        // The menu script sits on its own root and only holds references to the canvas children
        // created below.
        MainMenu menu = Add<MainMenu>("MainMenu");
        menu.fwdIcon = Obj("FWD", canvas);
        menu.rwdIcon = Obj("RWD", canvas);
        menu.topSpeedSlider = Add<Slider>("TopSpeed", canvas);
        menu.accelSlider = Add<Slider>("Acceleration", canvas);
        menu.gripSlider = Add<Slider>("Grip", canvas);
        menu.highscoreText = Add<Text>("BestScore", canvas);
    }

    static void DriftStageScene()
    {
        GameManager manager = Add<GameManager>("GameManager");
        GameObject canvas = Obj("Canvas");
        manager.gameWindow = Obj("GameWindow", canvas);
        manager.driftScoreText = Add<Text>("Score", manager.gameWindow);
        manager.cornersPassedText = Add<Text>("Corners", manager.gameWindow);
        // The game-over window and the NewBest marker inside it start hidden. The GameManager is
        // the one expected to reveal them.
        manager.gameOverWindow = Obj("GameOverWindow", canvas, false);
        manager.highscoreText = Add<Text>("FinalScore", manager.gameOverWindow);
        manager.newBestText = Obj("NewBest", manager.gameOverWindow, false);
        manager.crashEffect = Prefab("Particles/Crash");
        TrackGenerator track = Add<TrackGenerator>("Track");
        // Tile size 10.5 and row lengths 3 to 7 are the values handed to the generator before it
        // wakes.
        track.tileSize = 10.5f;
        track.minRowLength = 3;
        track.maxRowLength = 7;
        track.straight = new[] { Prefab("Track/Straight") };
        track.leftCorner = Prefab("Track/Corner");
        // The Player tag is what Game.Find looks for when a command names no object.
        GameObject car = Obj("Car", tag: "Player");
        car.AddComponent<Collider>();
        if (mobile) car.AddComponent<CarController_Mobile>().track = track;
        else car.AddComponent<CarController>().track = track;
        // The two skidmarks sit where the body template's rear wheels are, at x ±0.8 and z -1.3.
        Obj("SkidmarkL", car, x: -0.8f, z: -1.3f).AddComponent<Skidmark>();
        Obj("SkidmarkR", car, x: 0.8f, z: -1.3f).AddComponent<Skidmark>();
        GameObject camera = Obj("Main Camera");
        camera.AddComponent<Camera>();
        // The chase camera is stored on the manager and aimed at this scene's car.
        manager.cam = camera.AddComponent<ChaseCamera>();
        manager.cam.target = car.transform;
    }

    static void MenuScene()
    {
        MenuScript menu = Add<MenuScript>("MenuScript");
        menu.audio = menu.gameObject.AddComponent<AudioSource>();
        Add<AudioSource>("ClickSound");
        GameObject canvas = Obj("Canvas");
        menu.Menu = Obj("Menu", canvas);
        menu.Sett = Obj("Settings", canvas, false);
        menu.Soundon = Obj("SoundOn", menu.Sett);
        menu.Soundoff = Obj("SoundOff", menu.Sett, false);
        menu.Steer = Obj("Steering", menu.Sett);
        menu.bmove = Obj("ButtonMove", menu.Sett, false);
        menu.exitDialogue = Obj("ExitDialogue", canvas, false);
        menu.Loading = Obj("Loading", canvas, false);
        menu.Vehicle = Obj("Vehicle", canvas, false);
        // Vehicle_Script is a root made inactive, so Activate never switches it on. Its
        // VehicleScript stays asleep until the menu or another script activates that object.
        menu.Vehicle_Script = Obj("Vehicle_Script", null, false);
        GameObject level = Obj("Level", canvas, false);

        VehicleScript garage = menu.Vehicle_Script.AddComponent<VehicleScript>();
        garage.Menu = menu.Menu;
        garage.Vehicle = menu.Vehicle;
        garage.Vehicle_Script = menu.Vehicle_Script;
        garage.Level = level;
        garage.Loading = menu.Loading;
        garage.Arrows = new[] { Obj("RightArrow", menu.Vehicle), Obj("LeftArrow", menu.Vehicle) };
        // The six cars and six spec panels line up by index with the six prices below.
        garage.Cars = Many("Car", 6, (n, i) => Obj(n, menu.Vehicle));
        garage.specs = Many("Specs", 6, (n, i) => Obj(n, menu.Vehicle));
        // The first car costs 0, and each later one costs 1000 more.
        garage.prices = new[] { 0, 1000, 2000, 3000, 4000, 5000 };
        garage.Earning = Add<Text>("Earning", menu.Vehicle);
        garage.Cash = Add<Text>("Price", menu.Vehicle);
        garage.lockedImage = Obj("Locked", menu.Vehicle, false);
        garage.buyButton = Obj("BuyButton", menu.Vehicle, false);
        garage.BuyPannel = Obj("BuyPannel", menu.Vehicle, false);
        garage.Unlock = Obj("Unlock", menu.Vehicle, false);
        garage.levelEar = Add<Text>("LevelEarning", level);
        garage.levelCash = Add<Text>("LevelPrice", level);

        LevelScript levels = level.AddComponent<LevelScript>();
        levels.Vehicle = menu.Vehicle;
        levels.Vehicle_Script = menu.Vehicle_Script;
        levels.Level = level;
        levels.Loading = menu.Loading;
        levels.race = UIButton("Race", level);
        levels.drift = UIButton("Drift", level);
        levels.panelRace = Obj("PanelRace", level);
        levels.panelDrift = Obj("PanelDrift", level);
        // All five race and five drift level buttons start non-interactable, and so are greyed.
        levels.levelButton = Many("RaceLevel", 5, (n, i) => UIButton(n, levels.panelRace, false));
        levels.driftLevelButton = Many("DriftLevel", 5, (n, i) => UIButton(n, levels.panelDrift, false));
        levels.backToVehicle = Obj("BackToVehicle", level);
        levels.backToLevel = Obj("BackToLevel", level);
    }

    static void GamePlayScene()
    {
        GameManagerDriftStar manager = Add<GameManagerDriftStar>("GameManager");
        manager.audio = manager.gameObject.AddComponent<AudioSource>();
        Add<AudioSource>("ClickSound");
        manager.rccCamera = Obj("Main Camera", y: 3, z: -6);
        manager.cameraAudio = manager.rccCamera.AddComponent<Camera>();
        manager.rccCamera.AddComponent<AudioListener>();
        manager.gameOverCameraTransform = Obj("GameOverCamera", y: 30);
        manager.gameOverCameraTransform.AddComponent<Camera>();
        // Three fixed points for the game-over camera, at x -10, 150 and 350, all 5 up.
        manager.gameOverCameraPoints = new[] { Obj("CameraPoint1", x: -10, y: 5), Obj("CameraPoint2", x: 150, y: 5), Obj("CameraPoint3", x: 350, y: 5) };

        GameObject canvas = Obj("Canvas");
        manager.rccCanvas = Obj("RCCCanvas", canvas);
        manager.timeBeforeGameStartText = Add<Text>("Countdown", canvas);
        manager.timeText = Add<Text>("Time", manager.rccCanvas);
        manager.playerFinished = Add<Text>("Finished", canvas);
        // This text and this fill image are shared by every player car built below, both race and
        // drift.
        Text driftText = Add<Text>("DriftPoints", manager.rccCanvas);
        Image fill = Add<Image>("DriftFill", manager.rccCanvas);
        manager.gameOverPanel = Obj("GameOverPanel", canvas, false);
        manager.pausepannel = Obj("PausePanel", canvas, false);
        manager.Loading = Obj("Loading", canvas, false);

        // Five time limits, one per level, from 60 up to 100 in steps of 10.
        manager.levelTime = new[] { 60, 70, 80, 90, 100 };
        // Spawn points are 100 apart along x, from 0 to 400, matching the x of the levels built by
        // Level.
        manager.spawnpoints = Many("SpawnPoint", 5, (n, i) => Obj(n, x: 100 * i));
        // Race level n and drift level n are built at the same x. All of them are inactive roots,
        // so none appears until a script activates one.
        manager.levelsRace = Many("RaceLevel", 5, Level);
        manager.levelsDrift = Many("DriftLevel", 5, Level);
        System.Func<string, int, GameObject> player = (n, i) =>
        {
            // Player cars are inactive roots as well, so twelve cars exist but none drives until
            // one is activated. Each car gets its own collider, Rigidbody and physics controller.
            GameObject car = Obj(n, null, false, "Player");
            car.AddComponent<Collider>();
            car.AddComponent<Rigidbody>();
            PlayerCar driver = car.AddComponent<PlayerCar>();
            driver.rcc = Vehicle(car);
            driver.driftText = driftText;
            driver.filledImage = fill;
            driver.nOS = Obj("NOS", car, false);
            return car;
        };
        manager.playerCarRace = Many("RaceCar", 6, player);
        manager.playerCarDrift = Many("DriftCar", 6, player);
        manager.lvlEnemyCars = Many("Enemy", 2, (n, i) =>
        {
            // The two opponents are active, tagged Enemy and placed 4 to either side of x 0. The
            // first goes left.
            GameObject car = Obj(n, tag: "Enemy", x: i == 0 ? -4 : 4);
            car.AddComponent<Collider>();
            Vehicle(car);
            car.AddComponent<RCC_AICarController>();
            return car;
        });
    }

    /// <summary>A level of the career, 100 apart along x: finish line, NOS pick-up and hurdle.</summary>
    static GameObject Level(string name, int index)
    {
        // The level root is inactive, so the finish line, boost and hurdle below it stay dormant
        // even though they are made active.
        GameObject level = Obj(name, null, false, x: 100 * index);
        // The finish line waits 200 ahead along z, with the Finish tag, a FinishLine script and a
        // collider.
        Obj("FinishLine", level, tag: "Finish", z: 200).AddComponent<FinishLine>().gameObject.AddComponent<Collider>();
        // The NOS pick-up is 60 ahead, tagged Boost, so that the hit, enter and leave commands can
        // find it by tag.
        Obj("Boost", level, tag: "Boost", z: 60).AddComponent<Collider>();
        HurdleAnimation hurdle = Add<HurdleAnimation>("Hurdle", level);
        hurdle.hurdleBlock = hurdle.gameObject.AddComponent<MeshRenderer>();
        // The hurdle moves between 1 and 3 at speed 1. Its block is a renderer on the hurdle's own
        // object.
        hurdle.min = 1;
        hurdle.max = 3;
        hurdle.speed = 1;
        return level;
    }

    /// <summary>The vehicle physics' controller, with its engine sound playing and its NOS sound.</summary>
    static RCC_CarControllerV3 Vehicle(GameObject car)
    {
        RCC_CarControllerV3 rcc = car.AddComponent<RCC_CarControllerV3>();
        rcc.engineSoundOn = car.AddComponent<AudioSource>();
        // Only the engine sound is started. The NOS sound is created but left stopped.
        rcc.engineSoundOn.Play();
        rcc.NOSSound = car.AddComponent<AudioSource>();
        return rcc;
    }

    static void GameOverScene()
    {
        GameOverScript over = Add<GameOverScript>("GameOverScript");
        Add<AudioSource>("ClickSound");
        GameObject canvas = Obj("Canvas");
        // All three result panels start hidden.
        over.Pannels = new[] { Obj("CompletedPanel", canvas, false), Obj("TimeUpPanel", canvas, false), Obj("ResultPanel", canvas, false) };
        over.Loading = Obj("Loading", canvas, false);
        over.earning = Add<Text>("Earning", canvas);
        over.time = Add<Text>("Time", canvas);
    }
}

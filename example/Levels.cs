// The host's part, standing in for the engine's scenes: builds in code the objects and prefabs that the game's scripts look up or are handed.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds each level's scene in code; Commands.Start makes Build the Host.LevelBuilder that
/// Host.LoadLevel calls after unloading.
/// </summary>
public static class Levels
{
    /// <summary>
    /// Level 0 is login, 1 the menu, 2 to 4 the tracks: level 2 takes index 0, SepangController,
    /// and level 4 takes DiosLagosController; any other level indexes outside the array and throws
    /// IndexOutOfRangeException.
    /// </summary>
    public static void Build(int level)
    {
        if (level == 0) Login();
        else if (level == 1) Menu();
        else Track(level, new[] { typeof(SepangController), typeof(ShahAlamController), typeof(DiosLagosController) }[level - 2]);
    }

    static void Login()
    {
        new GameObject("LoginForm").AddComponent<Login_Register>();
        GameObject uid = new GameObject("FacebookUID");
        uid.AddComponent<GUIText>();
        uid.AddComponent<facebookUID>();
    }

    static void Menu()
    {
        // Forms, stone and karts are prefabs, while each position is a plain scene object from
        // Anchor, with KartA and KartB mirrored at x -3 and x 3.
        MenuController menu = new GameObject("MenuSetup").AddComponent<MenuController>();
        GameObject registerForm = Host.Prefab("RegisterForm");
        registerForm.AddComponent<CaptureWindows>();
        menu.registerForm = registerForm.transform;
        menu.gameMenu = GameMenu().transform;
        menu.gameMenuPosition = Anchor("GameMenuPosition", 0, 1, 5);
        menu.gameStone = Host.Prefab("Stone").transform;
        menu.gameStonePosition = Anchor("StonePosition", 0, 0, 8);
        menu.kartA = Host.Prefab("KartA").transform;
        menu.kartAPosition = Anchor("KartAPosition", -3, 0, 6);
        menu.kartB = Host.Prefab("KartB").transform;
        menu.kartBPosition = Anchor("KartBPosition", 3, 0, 6);
        new GameObject("Twitter").AddComponent<Tweet>();
    }

    /// <summary>
    /// A Title and fifteen items under one prefab root, each a TextMesh showing its own name, then
    /// linked so that clicking one group hides it and shows the next.
    /// </summary>
    static GameObject GameMenu()
    {
        GameObject root = Host.Prefab("GameMenu");
        Func<string, Transform> item = name =>
        {
            GameObject o = Host.Child(root, name);
            o.AddComponent<TextMesh>().text = name;
            o.AddComponent<Renderer>();
            return o.transform;
        };
        Transform title = item("Title");
        title.gameObject.AddComponent<textColour>();
        string[] names = { "Player", "Logout", "Quit", "MainMenu", "Restart", "Credits", "HighScores", "Practice", "Demo", "Sepang", "ShahAlam", "Fazenda", "Beginner", "Pro", "Start" };
        // flags runs parallel to names: flags[i] names the TextBehavior field is_<flag>Button set
        // for names[i], and null, as for Player, sets none; both arrays must keep the same length
        // and order.
        string[] flags = { null, "Logout", "Quit", "MainMenu", "Restart", "Credits", "HighScore", "Practice", "Demo", "Sepang", "ShahAlam", "Fazenda", "Beginner", "Pro", "Start" };
        Transform[] items = names.Select(item).ToArray();
        for (int i = 0; i < items.Length; i++)
        {
            items[i].gameObject.AddComponent<Collider>();
            TextBehavior behaviour = items[i].gameObject.AddComponent<TextBehavior>();
            // For example i = 6 is HighScores with flag HighScore, setting is_HighScoreButton; a
            // flag with no such public field makes GetField return null and SetValue throw.
            if (flags[i] != null) typeof(TextBehavior).GetField("is_" + flags[i] + "Button").SetValue(behaviour, true);
        }
        items[0].gameObject.AddComponent<textColourYellow>();
        // pick("Beginner Pro") gives items[12] and items[13]; a name not in names gives index -1
        // and throws.
        Func<string, Transform[]> pick = list => list.Split(' ').Select(n => items[Array.IndexOf(names, n)]).ToArray();
        // Each item of the from group gets its own TextDisplayController, with fresh hide and show
        // arrays from pick.
        Action<string, string, string> lead = (from, hide, show) =>
        {
            foreach (Transform t in pick(from))
            {
                TextDisplayController controller = t.gameObject.AddComponent<TextDisplayController>();
                controller.toHide = pick(hide);
                controller.toShow = pick(show);
            }
        };
        // The chain runs Practice or Demo, then a track, then Beginner or Pro, then Start, each
        // clicked group hiding itself.
        lead("Practice Demo", "Practice Demo", "Sepang ShahAlam Fazenda");
        lead("Sepang ShahAlam Fazenda", "Sepang ShahAlam Fazenda", "Beginner Pro");
        lead("Beginner Pro", "Beginner Pro", "Start");
        // Opens with only Practice and Demo of the chain shown; the three labels rely on Player,
        // Logout and Quit being the first three entries of names.
        TextDisplayInitialiser initialiser = root.AddComponent<TextDisplayInitialiser>();
        initialiser.toHide = pick("Sepang ShahAlam Fazenda Beginner Pro Start");
        initialiser.toShow = pick("Practice Demo");
        initialiser.playerLabel = items[0].gameObject;
        initialiser.logoutLabel = items[1].gameObject;
        initialiser.quitLabel = items[2].gameObject;
        return root;
    }

    static void Track(int level, Type controllerType)
    {
        GameObject setup = new GameObject("SceneSetup");
        // The controller type differs per track, so it is held as dynamic and the fields below are
        // bound by name at run time; a type lacking one of them throws when that line runs.
        dynamic controller = setup.AddComponent(controllerType);
        setup.AddComponent<gameplayRecorder>();
        // Distinct tuning values on each track: class 1, class 3 and the AI each get their own.
        float value = level * 100;
        // Each public float field, in the order GetFields returns them, gets the next number after
        // level * 100: on level 2 the first gets 201 and the second 202, while on level 3 they
        // start at 301.
        foreach (FieldInfo f in controllerType.GetFields().Where(f => f.FieldType == typeof(float))) f.SetValue(controller, ++value);
        // Set after the loop, so it stands even if this field is a float.
        controller.Number_of_AI = 3;

        GameObject ai = Host.Prefab("AIKart");
        ai.AddComponent<AICar_Script>();
        ai.AddComponent<Rigidbody>();
        Host.Child(ai, "AI_CAMERA").AddComponent<Camera>();
        controller.AI_Prefab = ai.transform;

        GameObject kart = Host.Prefab("Kart");
        kart.AddComponent<Car>();
        kart.AddComponent<Drivetrain>();
        kart.AddComponent<Rigidbody>();
        kart.AddComponent<AudioSource>().clip = "crash";
        kart.AddComponent<SoundController>();
        kart.AddComponent<CrashingController>();
        foreach (string wheel in new[] { "WheelFL", "WheelFR", "WheelRL", "WheelRR" }) Host.Child(kart, wheel).AddComponent<Wheel>().grip = 1;
        Host.Child(kart, "Transponder").AddComponent<Collider>();
        Host.Child(kart, "Camera-DriverView").transform.localPosition = new Vector3(0, 0.6f, -0.2f);
        Host.Child(kart, "Camera-FixedView").transform.localPosition = new Vector3(3, 1, 6);
        Host.Child(kart, "SteeringWheel").AddComponent<SteeringWheel>();
        controller.playerVehicle_Prefab = kart.transform;

        GameObject raceCamera = Host.Prefab("RaceCamera");
        raceCamera.AddComponent<Camera>();
        raceCamera.AddComponent<NewCarCamera>();
        raceCamera.AddComponent<SmoothLookAt>();
        raceCamera.AddComponent<AudioSource>().clip = "airhorn";
        raceCamera.AddComponent<Animation>();
        controller.raceCamera = raceCamera.transform;

        GameObject demoCamera = Host.Prefab("DemoCamera");
        demoCamera.AddComponent<Camera>();
        demoCamera.AddComponent<SmoothLookAt>();
        controller.demoCamera = demoCamera.transform;

        GameObject hud = Host.Prefab("HUD");
        hud.AddComponent<Lap_Timer>();
        Type[] displays = { typeof(Telemetry), typeof(BestLapTime), typeof(LastLapTime), typeof(ThisLapTime), typeof(TimeDiff), typeof(Sector1), typeof(Sector2), typeof(Sector3), typeof(LapCounter) };
        foreach (Type display in displays)
        {
            GameObject text = Host.Child(hud, display == typeof(Telemetry) ? "SPEEDO" : display.Name);
            text.AddComponent<GUIText>();
            text.AddComponent(display);
        }
        controller.HUD = hud.transform;

        GameObject countDown = Host.Prefab("CountDown");
        countDown.AddComponent<GUIText>();
        countDown.AddComponent<StartSequence>();
        controller.CountDownObject = countDown.transform;

        GameObject grid = new GameObject("StartingGrid");
        // Slot n (0 to 3) sits at x = n % 2 * 3 and z = -4n, giving (0,0,0), (3,0,-4), (0,0,-8)
        // and (3,0,-12): four places for the player and the three AI karts.
        for (int slot = 0; slot < 4; slot++)
            Host.Child(grid, "Slot" + (slot + 1)).transform.localPosition = new Vector3(slot % 2 * 3, 0, -slot * 4);
        controller.StartingGridContainer = grid;
        controller.AI_Waypoints = new GameObject("Waypoints");
        controller.HUD_Position = Anchor("HUDPosition", 0, 0, 0);
        controller.demoCameraLocation = Anchor("DemoCameraLocation", 20, 10, -10);
        controller.raceCameraLocation = Anchor("RaceCameraLocation", 0, 30, -40);
        controller.GUI_Anchor = Anchor("GUIAnchor", 0.5f, 0.5f, 0);
        GameObject inGameGUI = new GameObject("InGameGUI");
        inGameGUI.AddComponent<GUIText>();
        controller.inGameGUI = inGameGUI.transform;
        // The line is handed the setup object, which carries gameplayRecorder.
        new GameObject("StartFinishLine").AddComponent<StartFinishLine>().GameplayRecorderObject = setup;
        new GameObject("Intermediate2").AddComponent<Intermediate2>();
        new GameObject("Intermediate3").AddComponent<Intermediate3>();
    }

    static Transform Anchor(string name, float x, float y, float z)
    {
        GameObject anchor = new GameObject(name);
        anchor.transform.position = new Vector3(x, y, z);
        return anchor.transform;
    }
}

/*
 * Tests the race scenes, levels 2 to 4, each reached through the menu by Race. A demo race puts
 * three AI karts on the starting grid and switches between an AI camera and a demo camera. A
 * practice race puts the player kart on Slot4 with the cameras, speedometer and countdown wired to
 * it. Classes 1 and 3 copy tuning values from the scene's setup script onto the drivetrain, wheels
 * and AI, while class 2 keeps the prefab values.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests : Game
{
    static float Tuning(string field)
    {
        // The first MonoBehaviour on SceneSetup or below it is taken as the setup script; its
        // public field of that name is read by reflection and must be a float, or the lookup
        // throws.
        object controller = GameObject.Find("SceneSetup").GetComponentsInChildren(typeof(MonoBehaviour)).First();
        return (float)controller.GetType().GetField(field).GetValue(controller);
    }

    [Theory]
    [InlineData(2, 100)]
    [InlineData(3, 20)]
    [InlineData(4, 20)]
    public void J14_DemoRaceOnEachTrack(int level, float extraTorque)
    {
        Race(level, mode: 1, kartClass: 3);
        // Enumerating a Transform yields its children, so slot i is the i-th child of
        // StartingGrid.
        Transform[] slots = GameObject.Find("StartingGrid").transform.Cast<Transform>().ToArray();
        for (int i = 0; i < 3; i++)
        {
            GameObject kart = GameObject.Find("AI_KART" + i);
            Assert.Equal(slots[i].position.ToString(), kart.transform.position.ToString());
            var ai = kart.GetComponent<AICar_Script>();
            Assert.Same(GameObject.Find("Waypoints"), ai.waypointContainer);
            // AI torque is the class-3 value plus up to 100 on level 2, and up to 20 on the other
            // tracks.
            Assert.InRange(ai.EngineTorque - Tuning("AI_Torque_3"), 0, extraTorque);
            Assert.Equal(Tuning("AI_Top_Speed_3"), ai.TOP_SPEED);
        }
        // A demo has exactly three AI karts and no player kart.
        Assert.Null(GameObject.Find("AI_KART3"));
        Assert.Null(GameObject.Find("Kart(Clone)"));
        Assert.Contains("camera AI_CAMERA", Run("show"));
        // Key c toggles between the two cameras, and the demo camera tracks AI_KART0.
        Assert.Contains("camera DemoCamera(Clone)", Run("key c", "show"));
        Assert.Same(GameObject.Find("AI_KART0").transform, Find<SmoothLookAt>("DemoCamera(Clone)").target);
        Assert.Contains("camera AI_CAMERA", Run("key c", "show"));
    }

    [Theory]
    [InlineData(2)]
    [InlineData(3)]
    [InlineData(4)]
    public void J15_PracticeRaceOnEachTrack(int level)
    {
        Race(level);
        Transform kart = GameObject.Find("Kart(Clone)").transform;
        Assert.Equal(GameObject.Find("Slot4").transform.position.ToString(), kart.position.ToString());
        Assert.Same(kart, Find<NewCarCamera>("Player_Camera").vehicle);
        Assert.Same(kart, Find<SmoothLookAt>("Player_Camera").target);
        Assert.Same(kart, GameObject.Find("SPEEDO").GetComponent<Telemetry>().vehicle);
        Assert.Same(GameObject.Find("Player_Camera").transform, Find<StartSequence>("CountDown(Clone)").AirhornSource);
        string shown = Run("show");
        Assert.Contains("camera Player_Camera", shown);
        Assert.Contains("text CountDown(Clone) \"Get ready\" red", shown);
        Assert.Contains("text LapCounter \"[ 0]\" black", shown);
        Assert.Contains("text BestLapTime \"00:00:000\" black", shown);
        Assert.Equal(Tuning("Final_Drive_Ratio_1"), kart.GetComponent<Drivetrain>().finalDriveRatio);
        Assert.Equal(Tuning("AI_Top_Speed_1"), GameObject.Find("AI_KART2").GetComponent<AICar_Script>().TOP_SPEED);
    }

    [Theory]
    [InlineData(2, 1)]
    [InlineData(2, 3)]
    [InlineData(3, 1)]
    [InlineData(3, 3)]
    [InlineData(4, 1)]
    [InlineData(4, 3)]
    public void ClassTuningSetsTheDrivetrainAndAllFourWheels(int level, int kartClass)
    {
        Race(level, kartClass: kartClass);
        Transform kart = GameObject.Find("Kart(Clone)").transform;
        var drivetrain = kart.GetComponent<Drivetrain>();
        // Tuning field names end in the class number, as in Final_Drive_Ratio_1 or
        // Final_Drive_Ratio_3.
        string n = "_" + kartClass;
        // Assert.Equal compares the two sequences element by element, so each name pairs with the
        // drivetrain field at the same position.
        Assert.Equal(
            new[] { "Final_Drive_Ratio", "Min_RPM", "Max_RPM", "Max_Torque", "Torque_RPM", "Max_Power", "Power_RPM", "Clutch_Pickup" }.Select(f => Tuning(f + n)),
            new[] { drivetrain.finalDriveRatio, drivetrain.minRPM, drivetrain.maxRPM, drivetrain.maxTorque, drivetrain.torqueRPM, drivetrain.maxPower, drivetrain.powerRPM, drivetrain.clutchPickup });
        Wheel Wheel(string name) => kart.Find(name).GetComponent<Wheel>();
        Assert.Equal(Tuning("FrontGrip" + n), Wheel("WheelFL").grip);
        Assert.Equal(Tuning("FrontGrip" + n), Wheel("WheelFR").grip);
        Assert.Equal(Tuning("RearGrip" + n), Wheel("WheelRL").grip);
        Assert.Equal(Tuning("RearGrip" + n), Wheel("WheelRR").grip);
        Assert.Equal(Tuning("brakeFrictionTorque" + n), Wheel("WheelRL").brakeFrictionTorque);
        Assert.Equal(Tuning("brakeFrictionTorque" + n), Wheel("WheelRR").brakeFrictionTorque);
    }

    [Theory]
    [InlineData(2)]
    [InlineData(3)]
    [InlineData(4)]
    public void OtherClassesKeepThePrefabValues(int level)
    {
        // Class 2 has no menu item, so Choose writes it to PlayerPrefs after clicking Beginner,
        // and no tuning is then applied.
        Race(level, kartClass: 2);
        Transform kart = GameObject.Find("Kart(Clone)").transform;
        Assert.Equal(0, kart.GetComponent<Drivetrain>().finalDriveRatio);
        Assert.Equal(1, kart.Find("WheelRR").GetComponent<Wheel>().grip);
        Assert.Equal(0, GameObject.Find("AI_KART0").GetComponent<AICar_Script>().EngineTorque);
    }

    [Fact]
    public void J16_MenuAndRestartKeysInARace()
    {
        Race(3);
        GUIText message = Find<GUIText>("InGameGUI");
        // Key r sets the message and reloads the same track level at once; the setup line prints
        // on the next frame.
        Run("key r");
        Assert.Equal("resetting, Please wait", message.text);
        Assert.Equal(3, Application.loadedLevel);
        Assert.Contains("SETTING UP PRACTICE", Run("wait 0.02"));
        // The reload built a new scene, so the label is looked up again.
        message = Find<GUIText>("InGameGUI");
        Run("key m");
        Assert.Equal("loading menu, Please wait", message.text);
        Assert.Equal(1, Application.loadedLevel);
        Assert.Contains("mesh Practice", Run("wait 0.02", "show"));
    }

    [Fact]
    public void J17_CountdownFreezesAndFreesTheKarts()
    {
        Race(2);
        // Both karts start disabled and are enabled at Go, about ten seconds after the start
        // click; a second later the countdown text is gone.
        Assert.False(Find<Car>("Kart(Clone)").enabled);
        Assert.False(Find<AICar_Script>("AI_KART1").enabled);
        Assert.Contains("text CountDown(Clone) \"Get set\" yellow", Run("wait 8", "show"));
        string go = Run("wait 2", "show");
        Assert.Contains("[audio] Player_Camera plays airhorn at volume 1", go);
        Assert.Contains("text CountDown(Clone) \"Go !!\" green", go);
        Assert.True(Find<Car>("Kart(Clone)").enabled);
        Assert.True(Find<AICar_Script>("AI_KART1").enabled);
        Assert.DoesNotContain("text CountDown", Run("wait 1", "show"));
    }

    [Fact]
    public void J21_Speedometer()
    {
        Race(4);
        // A speed of 10 is shown as 36, a factor of 3.6.
        Assert.Contains("text SPEEDO \"36\" green", Run("speed Kart(Clone) 10", "wait 0.02", "show"));
    }

    [Fact]
    public void J23_SteeringWheel()
    {
        Race(2);
        Run("axis Horizontal 0.5", "wait 0.02");
        // Half right on the axis turns the wheel −45° about its forward axis, which is −90° per
        // unit of input.
        Assert.Equal(Quaternion.AngleAxis(-45, Vector3.forward).ToString(), GameObject.Find("SteeringWheel").transform.localRotation.ToString());
    }

    [Fact]
    public void J24_CrashSoundVolume()
    {
        Race(2);
        // A hit at speed 5 plays at 0.7, and at speed 20 the volume reaches 1.
        Assert.Contains("[audio] Kart(Clone) plays crash at volume 0.7", Run("collide Kart(Clone) 5"));
        Assert.Contains("at volume 1", Run("collide Kart(Clone) 20"));
    }

    [Fact]
    public void GlancingCrashKeepsPartOfTheVolume()
    {
        Race(2);
        var glancing = new Collision { relativeVelocity = new Vector3(5, 0, 0), contacts = new[] { new ContactPoint { normal = Vector3.forward } } };
        // Run with no lines only clears the captured output, so the next check sees just this
        // collision.
        Run();
        Find<CrashingController>("Kart(Clone)").OnCollisionEnter(glancing);
        // The collide command gave 0.7 at the same speed, so this glancing contact scales the
        // volume by 0.8.
        Assert.Contains("at volume 0.56", output.ToString());
        Run();
        Find<CrashingController>("Kart(Clone)").OnCollisionEnter(new Collision { relativeVelocity = new Vector3(5, 0, 0) });
        // A collision with no contact points plays no sound.
        Assert.Equal("", output.ToString());
    }
}

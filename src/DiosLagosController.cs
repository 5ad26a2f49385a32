/*
 * Sets up a kart track scene from two saved settings, then handles keys during play. Start reads
 * trackMode and kartClass from PlayerPrefs: mode 1 (demo) spawns AI karts and switches to an AI
 * kart's onboard camera, and mode 2 (practice) spawns AI karts and then the player. spawn_AI must
 * run before spawn_Player, because it calls getStartingGrid, which fills StartingGrid, and the
 * player takes the grid slot after the last AI kart. Most tuning values are pushed onto prefab
 * components by member name through late-bound SetProperty calls, so a renamed component member is
 * only caught at run time.
 */
using System;
using UnityEngine;

[Serializable]
public class DiosLagosController : MonoBehaviour
{
    public Transform AI_Prefab;

    public int Number_of_AI;

    public GameObject AI_Waypoints;

    public Transform[] AI_CLONE;

    public Transform HUD;

    public Transform HUD_Position;

    public float AI_Top_Speed_1;

    public float AI_Torque_1;

    public float AI_Front_Grip_1;

    public float AI_Rear_Grip_1;

    public float AI_Top_Speed_2;

    public float AI_Torque_2;

    public float AI_Front_Grip_2;

    public float AI_Rear_Grip_2;

    public float AI_Top_Speed_3;

    public float AI_Torque_3;

    public float AI_Front_Grip_3;

    public float AI_Rear_Grip_3;

    public float AI_Top_Speed_4;

    public float AI_Torque_4;

    public float AI_Front_Grip_4;

    public float AI_Rear_Grip_4;

    /// <summary>
    /// Random bonus added to each AI kart's torque. It is rerolled per kart inside spawn_AI and is
    /// kept only until the next kart overwrites it.
    /// </summary>
    private float extraTorque;

    public Transform playerVehicle_Prefab;

    public Transform lapTimer;

    public float Final_Drive_Ratio_1;

    public float Min_RPM_1;

    public float Max_RPM_1;

    public float Max_Torque_1;

    public float Torque_RPM_1;

    public float Max_Power_1;

    public float Power_RPM_1;

    public float Clutch_Pickup_1;

    public int speedInhibitor_1;

    public float FrontGrip_1;

    public float RearGrip_1;

    public float brakeFrictionTorque_1;

    public float Final_Drive_Ratio_3;

    public float Min_RPM_3;

    public float Max_RPM_3;

    public float Max_Torque_3;

    public float Torque_RPM_3;

    public float Max_Power_3;

    public float Power_RPM_3;

    public float Clutch_Pickup_3;

    public int speedInhibitor_3;

    public float FrontGrip_3;

    public float RearGrip_3;

    public float brakeFrictionTorque_3;

    public Transform demoCamera;

    public Transform demoCameraLocation;

    /// <summary>
    /// Held as object, so its components are reached through late-bound Invoke calls. It is set
    /// only by spawn_AI when trackMode is 1, and toggleCamera reads it.
    /// </summary>
    private object DemoCamera;

    public Transform raceCamera;

    public Transform raceCameraLocation;

    /// <summary>
    /// 0 means the demo camera is live and 1 means the AI onboard camera is live. It starts at 0,
    /// so the first toggleCamera call, made from setupDemo, switches to the onboard view.
    /// </summary>
    private int currentCamera;

    public Transform CountDownObject;

    public Transform GUI_Anchor;

    public GameObject StartingGridContainer;

    /// <summary>
    /// Ordered spawn points taken from the children of StartingGridContainer. Index i holds AI kart
    /// i, and index Number_of_AI holds the player.
    /// </summary>
    private UnityScript.Lang.Array StartingGrid;

    private int currentGridPosition;

    private Transform StartControl;

    private int trackMode;

    private int kartClass;

    public Transform inGameGUI;

    /// <summary>
    /// Default of one AI kart. Values saved in the scene or prefab replace it when Unity
    /// deserializes the component.
    /// </summary>
    public DiosLagosController()
    {
        Number_of_AI = 1;
    }

    public virtual void Start()
    {
        // Only modes 1 and 2 spawn anything. Any other stored value, including 0 when the key was
        // never saved, leaves the scene empty.
        trackMode = PlayerPrefs.GetInt("trackMode");
        kartClass = PlayerPrefs.GetInt("kartClass");
        if (trackMode == 1)
        {
            setupDemo();
        }
        if (trackMode == 2)
        {
            setupPractice();
        }
    }

    public virtual void setupDemo()
    {
        Debug.Log("SETTING UP DEMO");
        spawn_AI();
        // Runs after spawn_AI, because it reads AI_CLONE[0] and DemoCamera, and both are filled
        // there.
        toggleCamera();
    }

    public virtual void setupPractice()
    {
        Debug.Log("SETTING UP PRACTICE");
        spawn_AI();
        // The order matters: spawn_AI builds StartingGrid, and spawn_Player indexes into it.
        spawn_Player();
    }

    public virtual void spawn_Player()
    {
        Debug.Log("Instantiating race camera");
        // The player takes the grid slot just after the AI karts. For example, with Number_of_AI =
        // 3, the AI karts use slots 0 to 2 and the player uses slot 3, so the grid needs at least
        // Number_of_AI + 1 points.
        Transform transform = (Transform) UnityEngine.Object.Instantiate(playerVehicle_Prefab, ((Transform) StartingGrid[Number_of_AI]).position, ((Transform) StartingGrid[Number_of_AI]).rotation);
        Transform transform2 = (Transform) UnityEngine.Object.Instantiate(raceCamera, raceCameraLocation.position, raceCameraLocation.rotation);
        transform2.name = "Player_Camera";
        // Two components on the camera are pointed at the player kart: one follows it and one aims
        // at it.
        Boo.Lang.Runtime.RuntimeServices.SetProperty(transform2.GetComponent("NewCarCamera"), "vehicle", transform);
        Boo.Lang.Runtime.RuntimeServices.SetProperty(transform2.GetComponent("SmoothLookAt"), "target", transform);
        Transform transform3 = (Transform) UnityEngine.Object.Instantiate(HUD, HUD_Position.position, HUD_Position.rotation);
        transform3.name = "HUD";
        Component component = transform3.Find("SPEEDO").GetComponent("Telemetry");
        // Binds the HUD's SPEEDO telemetry to the player kart so it reads from that vehicle.
        Boo.Lang.Runtime.RuntimeServices.SetProperty(component, "vehicle", transform);
        StartControl = (Transform) UnityEngine.Object.Instantiate(CountDownObject, GUI_Anchor.position, GUI_Anchor.rotation);
        // The countdown's StartSequence gets the player camera transform as its AirhornSource.
        Boo.Lang.Runtime.RuntimeServices.SetProperty(StartControl.GetComponent("StartSequence"), "AirhornSource", transform2);
        // Only classes 1 and 3 are tuned here. Any other kartClass keeps the prefab's own
        // drivetrain and wheel values.
        if (kartClass == 1)
        {
            Boo.Lang.Runtime.RuntimeServices.SetProperty(transform.GetComponent("Drivetrain"), "finalDriveRatio", Final_Drive_Ratio_1);
            Boo.Lang.Runtime.RuntimeServices.SetProperty(transform.GetComponent("Drivetrain"), "minRPM", Min_RPM_1);
            Boo.Lang.Runtime.RuntimeServices.SetProperty(transform.GetComponent("Drivetrain"), "maxRPM", Max_RPM_1);
            Boo.Lang.Runtime.RuntimeServices.SetProperty(transform.GetComponent("Drivetrain"), "maxTorque", Max_Torque_1);
            Boo.Lang.Runtime.RuntimeServices.SetProperty(transform.GetComponent("Drivetrain"), "torqueRPM", Torque_RPM_1);
            Boo.Lang.Runtime.RuntimeServices.SetProperty(transform.GetComponent("Drivetrain"), "maxPower", Max_Power_1);
            Boo.Lang.Runtime.RuntimeServices.SetProperty(transform.GetComponent("Drivetrain"), "powerRPM", Power_RPM_1);
            Boo.Lang.Runtime.RuntimeServices.SetProperty(transform.GetComponent("Drivetrain"), "clutchPickup", Clutch_Pickup_1);
            Boo.Lang.Runtime.RuntimeServices.SetProperty(transform.Find("WheelFL").GetComponent("Wheel"), "grip", FrontGrip_1);
            Boo.Lang.Runtime.RuntimeServices.SetProperty(transform.Find("WheelFR").GetComponent("Wheel"), "grip", FrontGrip_1);
            Boo.Lang.Runtime.RuntimeServices.SetProperty(transform.Find("WheelRL").GetComponent("Wheel"), "grip", RearGrip_1);
            Boo.Lang.Runtime.RuntimeServices.SetProperty(transform.Find("WheelRR").GetComponent("Wheel"), "grip", RearGrip_1);
            // Brake friction is set on the two rear wheels only. The front wheels keep their
            // prefab values.
            Boo.Lang.Runtime.RuntimeServices.SetProperty(transform.Find("WheelRL").GetComponent("Wheel"), "brakeFrictionTorque", brakeFrictionTorque_1);
            Boo.Lang.Runtime.RuntimeServices.SetProperty(transform.Find("WheelRR").GetComponent("Wheel"), "brakeFrictionTorque", brakeFrictionTorque_1);
        }
        if (kartClass == 3)
        {
            Boo.Lang.Runtime.RuntimeServices.SetProperty(transform.GetComponent("Drivetrain"), "finalDriveRatio", Final_Drive_Ratio_3);
            Boo.Lang.Runtime.RuntimeServices.SetProperty(transform.GetComponent("Drivetrain"), "minRPM", Min_RPM_3);
            Boo.Lang.Runtime.RuntimeServices.SetProperty(transform.GetComponent("Drivetrain"), "maxRPM", Max_RPM_3);
            Boo.Lang.Runtime.RuntimeServices.SetProperty(transform.GetComponent("Drivetrain"), "maxTorque", Max_Torque_3);
            Boo.Lang.Runtime.RuntimeServices.SetProperty(transform.GetComponent("Drivetrain"), "torqueRPM", Torque_RPM_3);
            Boo.Lang.Runtime.RuntimeServices.SetProperty(transform.GetComponent("Drivetrain"), "maxPower", Max_Power_3);
            Boo.Lang.Runtime.RuntimeServices.SetProperty(transform.GetComponent("Drivetrain"), "powerRPM", Power_RPM_3);
            Boo.Lang.Runtime.RuntimeServices.SetProperty(transform.GetComponent("Drivetrain"), "clutchPickup", Clutch_Pickup_3);
            Boo.Lang.Runtime.RuntimeServices.SetProperty(transform.Find("WheelFL").GetComponent("Wheel"), "grip", FrontGrip_3);
            Boo.Lang.Runtime.RuntimeServices.SetProperty(transform.Find("WheelFR").GetComponent("Wheel"), "grip", FrontGrip_3);
            Boo.Lang.Runtime.RuntimeServices.SetProperty(transform.Find("WheelRL").GetComponent("Wheel"), "grip", RearGrip_3);
            Boo.Lang.Runtime.RuntimeServices.SetProperty(transform.Find("WheelRR").GetComponent("Wheel"), "grip", RearGrip_3);
            Boo.Lang.Runtime.RuntimeServices.SetProperty(transform.Find("WheelRL").GetComponent("Wheel"), "brakeFrictionTorque", brakeFrictionTorque_3);
            Boo.Lang.Runtime.RuntimeServices.SetProperty(transform.Find("WheelRR").GetComponent("Wheel"), "brakeFrictionTorque", brakeFrictionTorque_3);
        }
    }

    public virtual void spawn_AI()
    {
        object obj;
        UnityScript.Lang.Array aiKarts = new UnityScript.Lang.Array();
        // Creates an empty Transform array of length Number_of_AI, which is filled kart by kart in
        // the loop below.
        AI_CLONE = (Transform[]) new UnityScript.Lang.Array(Number_of_AI).ToBuiltin(typeof(Transform));
        getStartingGrid();
        for (int i = 0; i < Number_of_AI; i++)
        {
            aiKarts[i] = (Transform) UnityEngine.Object.Instantiate(AI_Prefab, ((Transform) StartingGrid[i]).position, ((Transform) StartingGrid[i]).rotation);
            // Names each kart "AI_KART" plus its index, for example AI_KART0 for the first kart.
            Boo.Lang.Runtime.RuntimeServices.SetProperty(aiKarts[i], "name", Boo.Lang.Runtime.RuntimeServices.op_Addition("AI_KART", i.ToString()));
            Boo.Lang.Runtime.RuntimeServices.SetProperty(Boo.Lang.Runtime.RuntimeServices.Invoke(aiKarts[i], "GetComponent", new object[] { "AICar_Script" }), "waypointContainer", AI_Waypoints);
            // Random.value is in the range 0 to 1, so the bonus is 0 to 20. For example, with
            // AI_Torque_1 = 100 and a roll of 0.25, the kart gets EngineTorque 105. Top speed gets
            // no random bonus.
            extraTorque = UnityEngine.Random.value * 20;
            // Each kart's onboard camera starts switched off. toggleCamera later turns on the
            // first kart's camera.
            Boo.Lang.Runtime.RuntimeServices.SetProperty(Boo.Lang.Runtime.RuntimeServices.Invoke(Boo.Lang.Runtime.RuntimeServices.Invoke(aiKarts[i], "Find", new object[] { "AI_CAMERA" }), "GetComponent", new object[] { "Camera" }), "active", false);
            if (kartClass == 1)
            {
                Boo.Lang.Runtime.RuntimeServices.SetProperty(Boo.Lang.Runtime.RuntimeServices.Invoke(aiKarts[i], "GetComponent", new object[] { "AICar_Script" }), "EngineTorque", AI_Torque_1 + extraTorque);
                Boo.Lang.Runtime.RuntimeServices.SetProperty(Boo.Lang.Runtime.RuntimeServices.Invoke(aiKarts[i], "GetComponent", new object[] { "AICar_Script" }), "TOP_SPEED", AI_Top_Speed_1);
            }
            if (kartClass == 3)
            {
                Boo.Lang.Runtime.RuntimeServices.SetProperty(Boo.Lang.Runtime.RuntimeServices.Invoke(aiKarts[i], "GetComponent", new object[] { "AICar_Script" }), "EngineTorque", AI_Torque_3 + extraTorque);
                Boo.Lang.Runtime.RuntimeServices.SetProperty(Boo.Lang.Runtime.RuntimeServices.Invoke(aiKarts[i], "GetComponent", new object[] { "AICar_Script" }), "TOP_SPEED", AI_Top_Speed_3);
            }
            // aiKarts is an untyped array, so each element is converted to Transform before it is
            // stored in the typed AI_CLONE array.
            obj = aiKarts[i];
            if (!(obj is Transform))
            {
                obj = Boo.Lang.Runtime.RuntimeServices.Coerce(obj, typeof(Transform));
            }
            AI_CLONE[i] = (Transform) obj;
        }
        // The demo camera is created only in demo mode and looks at the first AI kart.
        if (trackMode == 1)
        {
            Debug.Log("Instantiating demo camera");
            DemoCamera = (Transform) UnityEngine.Object.Instantiate(demoCamera, demoCameraLocation.position, demoCameraLocation.rotation);
            Boo.Lang.Runtime.RuntimeServices.SetProperty(Boo.Lang.Runtime.RuntimeServices.Invoke(DemoCamera, "GetComponent", new object[] { "SmoothLookAt" }), "target", aiKarts[0]);
        }
    }

    /// <summary>
    /// Rebuilds StartingGrid from every Transform below StartingGridContainer, in the order
    /// GetComponentsInChildren returns them. Nested descendants are included too.
    /// </summary>
    public virtual void getStartingGrid()
    {
        UnityScript.Lang.Array array = (UnityScript.Lang.Array) (System.Array) StartingGridContainer.GetComponentsInChildren(typeof(Transform));
        StartingGrid = new UnityScript.Lang.Array();
        Transform transform;
        System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(array);
        while (enumerator.MoveNext())
        {
            object obj2 = enumerator.Current;
            if (!(obj2 is Transform))
            {
                obj2 = Boo.Lang.Runtime.RuntimeServices.Coerce(obj2, typeof(Transform));
            }
            transform = (Transform) obj2;
            // GetComponentsInChildren also returns the container's own Transform, so it is skipped
            // to keep only the spawn points.
            if (transform != StartingGridContainer.transform)
            {
                // Writing at index length appends to the end of the array.
                StartingGrid[StartingGrid.length] = transform;
                UnityScript.Lang.UnityRuntimeServices.Update(enumerator, transform);
            }
        }
    }

    /// <summary>
    /// Switches between the first AI kart's onboard camera and the free demo camera, flipping
    /// currentCamera each time. It needs AI_CLONE[0] and DemoCamera, which exist only after
    /// spawn_AI has run in demo mode.
    /// </summary>
    public virtual void toggleCamera()
    {
        Transform demoCar = AI_CLONE[0];
        if (currentCamera == 0)
        {
            demoCar.Find("AI_CAMERA").GetComponent("Camera").active = true;
            Boo.Lang.Runtime.RuntimeServices.SetProperty(Boo.Lang.Runtime.RuntimeServices.Invoke(DemoCamera, "GetComponent", new object[] { "Camera" }), "active", false);
            currentCamera = 1;
        }
        else
        {
            demoCar.Find("AI_CAMERA").GetComponent("Camera").active = false;
            Boo.Lang.Runtime.RuntimeServices.SetProperty(Boo.Lang.Runtime.RuntimeServices.Invoke(DemoCamera, "GetComponent", new object[] { "Camera" }), "active", true);
            currentCamera = 0;
        }
    }

    public virtual void Update()
    {
        // Reads the trackMode preference again rather than the cached field, so the camera toggle
        // only works in demo mode, where DemoCamera exists.
        if ((Input.GetKeyDown("c") && (PlayerPrefs.GetInt("trackMode") == 1)))
        {
            toggleCamera();
        }
        if (Input.GetKeyDown("m"))
        {
            // The status text is set before the load call so it shows while the scene changes.
            inGameGUI.guiText.text = "loading menu, Please wait";
            // Loads scene index 1 from the build settings.
            Application.LoadLevel(1);
        }
        if (Input.GetKeyDown("r"))
        {
            inGameGUI.guiText.text = "resetting, Please wait";
            // Reloads the current scene, which runs Start again and spawns everything from
            // scratch.
            Application.LoadLevel(Application.loadedLevel);
        }
    }
}

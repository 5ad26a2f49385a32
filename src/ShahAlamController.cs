/*
 * Sets up the race scene from the trackMode and kartClass saved in PlayerPrefs. Mode 1 builds a
 * demo with AI karts and a demo camera, mode 2 adds the player's kart, camera, HUD and countdown,
 * and any other mode sets nothing up. spawn_AI must run before spawn_Player, because it fills
 * StartingGrid and AI_CLONE; the player takes the first grid slot after the AI karts. Tuning
 * values for class 1 or 3 are copied into the spawned components by name through setMember. Update
 * handles the keys that switch camera, return to the menu and reload the level.
 */
using System;
using UnityEngine;
[Serializable]
public class ShahAlamController : UnityEngine.MonoBehaviour
{
	//Plugged IN AI_PREFAB
	public UnityEngine.Transform AI_Prefab = null;
	//Number of AI to Spawn
	public int Number_of_AI = 1;
	//PLUGGED AI_WAYPOINTS
	public UnityEngine.GameObject AI_Waypoints = null;
	//PLUGGED IN INSTANTIATED OBJECT
	public UnityEngine.Transform[] AI_CLONE = null;
	
	/// <summary>
	/// The HUD prefab is copied into a field-shadowing local named "HUD" in spawn_Player.
	/// </summary>
	public UnityEngine.Transform HUD = null;
	public UnityEngine.Transform HUD_Position = null;
	
	public float AI_Top_Speed_1 = 0;
	public float AI_Torque_1 = 0;
	public float AI_Front_Grip_1 = 0;
	public float AI_Rear_Grip_1 = 0;
	
	public float AI_Top_Speed_2 = 0;
	public float AI_Torque_2 = 0;
	public float AI_Front_Grip_2 = 0;
	public float AI_Rear_Grip_2 = 0;
	
	public float AI_Top_Speed_3 = 0;
	public float AI_Torque_3 = 0;
	public float AI_Front_Grip_3 = 0;
	public float AI_Rear_Grip_3 = 0;
	
	public float AI_Top_Speed_4 = 0;
	public float AI_Torque_4 = 0;
	public float AI_Front_Grip_4 = 0;
	public float AI_Rear_Grip_4 = 0;
	
	/// <summary>
	/// Holds a random bonus of 0 to 20 torque, drawn again for each AI kart.
	/// </summary>
	float extraTorque;
	
	public UnityEngine.Transform playerVehicle_Prefab = null;
	public UnityEngine.Transform lapTimer = null;
	
	//Class 1
	public float Final_Drive_Ratio_1;
	public float Min_RPM_1;
	public float Max_RPM_1;
	public float Max_Torque_1;
	public float Torque_RPM_1;
	public float Max_Power_1;
	public float Power_RPM_1;
	public float Clutch_Pickup_1;
	public int speedInhibitor_1;
	//Class 1 Tire Grip
	public float FrontGrip_1;
	public float RearGrip_1;
	public float brakeFrictionTorque_1;
	
	//Class 3
	public float Final_Drive_Ratio_3;
	public float Min_RPM_3;
	public float Max_RPM_3;
	public float Max_Torque_3;
	public float Torque_RPM_3;
	public float Max_Power_3;
	public float Power_RPM_3;
	public float Clutch_Pickup_3;
	public int speedInhibitor_3;
	//Class 3 Tire Grip
	public float FrontGrip_3;
	public float RearGrip_3;
	public float brakeFrictionTorque_3;
	//PLUGGED IN DEMO CAM
	public UnityEngine.Transform demoCamera = null;
	public UnityEngine.Transform demoCameraLocation = null;
	/// <summary>
	/// Kept as object and cast to Transform wherever it is used. It is set only in demo mode.
	/// </summary>
	private object DemoCamera;
	//PLUGGED IN RACE CAM
	public UnityEngine.Transform raceCamera = null;
	public UnityEngine.Transform raceCameraLocation = null;
	/// <summary>
	/// Starts at 0, so the first toggleCamera switches to the kart's onboard camera.
	/// </summary>
	private int currentCamera;
	public UnityEngine.Transform CountDownObject = null;
	public UnityEngine.Transform GUI_Anchor = null;
	public UnityEngine.GameObject StartingGridContainer = null;
	/// <summary>
	/// Grid slots, filled by getStartingGrid and indexed by kart number.
	/// </summary>
	private UnityScript.Lang.Array StartingGrid;
	private int currentGridPosition;
	private UnityEngine.Transform StartControl;
	private int trackMode;
	private int kartClass;
	public UnityEngine.Transform inGameGUI;

	public ShahAlamController()
	{
		Number_of_AI = 1;
	}

	/// <summary>
	/// Both settings are read once, and later steps depend on them: kartClass picks the tuning set
	/// and trackMode decides whether a demo camera is made.
	/// </summary>
	public void Start()
	{
		//SETTING UP THE SCENE
		trackMode = UnityEngine.PlayerPrefs.GetInt("trackMode");
		kartClass = UnityEngine.PlayerPrefs.GetInt("kartClass");
		if (trackMode == 1) 
		{
			setupDemo();
		}
		if(trackMode == 2)
		{
			setupPractice();
		}
	}
	/// <summary>
	/// spawn_AI creates the demo camera, and toggleCamera then switches to the first kart's onboard
	/// camera.
	/// </summary>
	public void setupDemo() 
	{
		UnityEngine.Debug.Log("SETTING UP DEMO");
		spawn_AI();
		toggleCamera();
	}

	/// <summary>
	/// The AI karts are spawned first, so that StartingGrid exists when spawn_Player reads it.
	/// </summary>
	public void setupPractice() 
	{
		UnityEngine.Debug.Log("SETTING UP PRACTICE");
		spawn_AI();
		spawn_Player();		
	}

	public void spawn_Player()
	{//SETTING UP PLAYER VEHICLE
		UnityEngine.Debug.Log("Instantiating race camera");
		UnityEngine.Transform cam = null;//RACE CAM
        UnityEngine.Transform raceCar = null;

        // Takes the slot just after the AI karts. With 3 AI, the player starts at index 3, so the
        // grid needs at least Number_of_AI + 1 slots.
        UnityEngine.Transform gridPosition = (UnityEngine.Transform)StartingGrid[Number_of_AI];
        raceCar = (UnityEngine.Transform)UnityEngine.Object.Instantiate(playerVehicle_Prefab, gridPosition.position, gridPosition.rotation);
		cam = (UnityEngine.Transform)UnityEngine.Object.Instantiate(raceCamera, raceCameraLocation.position, raceCameraLocation.rotation);
		cam.name = "Player_Camera";

        // Both camera scripts follow the player's kart.
        setMember(cam.GetComponent("NewCarCamera"), "vehicle", raceCar);
        setMember(cam.GetComponent("SmoothLookAt"), "target", raceCar);

        // Renaming the clone to "HUD" lets GameObject.Find("HUD") in Intermediate2 find it,
        // because Unity would otherwise add "(Clone)" to the name.
        UnityEngine.Transform HUD = (UnityEngine.Transform)UnityEngine.Object.Instantiate(this.HUD, HUD_Position.position, HUD_Position.rotation);
        HUD.name = "HUD";

        UnityEngine.Component speedoTelemetry = HUD.Find("SPEEDO").GetComponent("Telemetry");
        setMember(speedoTelemetry, "vehicle", raceCar);
		StartControl = (UnityEngine.Transform)UnityEngine.Object.Instantiate(CountDownObject, GUI_Anchor.position, GUI_Anchor.rotation);
		// StartSequence plays its air horn from this camera's audio source.
		setMember(StartControl.GetComponent("StartSequence"), "AirhornSource", cam);
		// Only classes 1 and 3 have tuning values. With any other class, the prefab's own settings
		// stay in place.
		if (kartClass == 1) 
		{
			UnityEngine.Component drivetrain = raceCar.GetComponent("Drivetrain");
			setMember(drivetrain, "finalDriveRatio", Final_Drive_Ratio_1);
			setMember(drivetrain, "minRPM", Min_RPM_1);
			setMember(drivetrain, "maxRPM", Max_RPM_1);
			setMember(drivetrain, "maxTorque", Max_Torque_1);
			setMember(drivetrain, "torqueRPM", Torque_RPM_1);
			setMember(drivetrain, "maxPower", Max_Power_1);
			setMember(drivetrain, "powerRPM", Power_RPM_1);
			setMember(drivetrain, "clutchPickup", Clutch_Pickup_1);

			setMember(raceCar.Find("WheelFL").GetComponent("Wheel"), "grip", FrontGrip_1);
			setMember(raceCar.Find("WheelFR").GetComponent("Wheel"), "grip", FrontGrip_1);
			setMember(raceCar.Find("WheelRL").GetComponent("Wheel"), "grip", RearGrip_1);
			setMember(raceCar.Find("WheelRR").GetComponent("Wheel"), "grip", RearGrip_1);

			// Brake friction is set on the rear wheels only.
			setMember(raceCar.Find("WheelRL").GetComponent("Wheel"), "brakeFrictionTorque", brakeFrictionTorque_1);
			setMember(raceCar.Find("WheelRR").GetComponent("Wheel"), "brakeFrictionTorque", brakeFrictionTorque_1);
		}
		if (kartClass == 3) 
		{
			UnityEngine.Component drivetrain = raceCar.GetComponent("Drivetrain");
			setMember(drivetrain, "finalDriveRatio", Final_Drive_Ratio_3);
			setMember(drivetrain, "minRPM", Min_RPM_3);
			setMember(drivetrain, "maxRPM", Max_RPM_3);
			setMember(drivetrain, "maxTorque", Max_Torque_3);
			setMember(drivetrain, "torqueRPM", Torque_RPM_3);
			setMember(drivetrain, "maxPower", Max_Power_3);
			setMember(drivetrain, "powerRPM", Power_RPM_3);
			setMember(drivetrain, "clutchPickup", Clutch_Pickup_3);

			setMember(raceCar.Find("WheelFL").GetComponent("Wheel"), "grip", FrontGrip_3);
			setMember(raceCar.Find("WheelFR").GetComponent("Wheel"), "grip", FrontGrip_3);
			setMember(raceCar.Find("WheelRL").GetComponent("Wheel"), "grip", RearGrip_3);
			setMember(raceCar.Find("WheelRR").GetComponent("Wheel"), "grip", RearGrip_3);

			setMember(raceCar.Find("WheelRL").GetComponent("Wheel"), "brakeFrictionTorque", brakeFrictionTorque_3);
			setMember(raceCar.Find("WheelRR").GetComponent("Wheel"), "brakeFrictionTorque", brakeFrictionTorque_3);
        }
	}

	public void spawn_AI() 
	{	//AI SETUP
		UnityScript.Lang.Array aiKarts = new UnityScript.Lang.Array();
		// Sized to the AI count, so toggleCamera's AI_CLONE[0] needs at least one AI.
		AI_CLONE = new UnityEngine.Transform[Number_of_AI];
		//GET A START POSITION
		getStartingGrid();

		for (int AI=0;AI < Number_of_AI;AI ++) 
		{
			// Kart N takes grid slot N.
			UnityEngine.Transform gridPosition = (UnityEngine.Transform)StartingGrid[AI];
			UnityEngine.Transform aiKart = (UnityEngine.Transform)UnityEngine.Object.Instantiate(AI_Prefab, gridPosition.position, gridPosition.rotation);
			// UnityScript Array grows on index assignment, so aiKarts holds the same karts as AI_CLONE.
			aiKarts[AI] = aiKart;
			aiKart.name = "AI_KART" + AI;
			UnityEngine.Component aiScript = aiKart.GetComponent("AICar_Script");
			setMember(aiScript, "waypointContainer", AI_Waypoints);
			// Random.value lies between 0 and 1, so a base torque of 100 and a draw of 0.35 give
			// an EngineTorque of 107.
			extraTorque = UnityEngine.Random.value * 20;
			// Each AI kart's onboard camera starts off and is switched on only by toggleCamera.
			aiKart.Find("AI_CAMERA").GetComponent("Camera").active = false;
			// TOP_SPEED gets no random bonus; only the torque varies between karts.
			if (kartClass == 1) 
			{
				setMember(aiScript, "EngineTorque", AI_Torque_1 + extraTorque);
				setMember(aiScript, "TOP_SPEED", AI_Top_Speed_1);
			}
			if (kartClass == 3) 
			{
				setMember(aiScript, "EngineTorque", AI_Torque_3 + extraTorque);
				setMember(aiScript, "TOP_SPEED", AI_Top_Speed_3);
			}
			AI_CLONE[AI] = aiKart;
		}
		//--AI_CAMERA
		if (trackMode == 1) 
		{
			UnityEngine.Debug.Log("Instantiating demo camera");
			// The demo camera is created here because the first kart's transform is only available
			// inside this method.
			DemoCamera = (UnityEngine.Transform)UnityEngine.Object.Instantiate(demoCamera, demoCameraLocation.position, demoCameraLocation.rotation);
			// With Number_of_AI at zero, aiKarts[0] has nothing in it and the demo camera gets no kart
			// to follow.
			setMember(((UnityEngine.Transform)DemoCamera).GetComponent("SmoothLookAt"), "target", aiKarts[0]);
		}
	}

	/// <summary>
	/// GetComponentsInChildren returns the container's own transform too, so that transform is
	/// skipped. The others are appended in the order returned, and that order sets which kart gets
	/// which slot.
	/// </summary>
	public void getStartingGrid() 
	{
		/*
		GET STARTING GRID POSITION
		*/
		UnityEngine.Component[] gridTransforms = StartingGridContainer.GetComponentsInChildren(typeof(UnityEngine.Transform));
		StartingGrid = new UnityScript.Lang.Array();
		
		System.Collections.IEnumerator enumerator = gridTransforms.GetEnumerator();
		while (enumerator.MoveNext())
		{
			UnityEngine.Transform TransformInContainer = (UnityEngine.Transform)enumerator.Current;
			if(TransformInContainer != StartingGridContainer.transform)
			{
				StartingGrid[StartingGrid.length] = TransformInContainer;
			}
		}
	}
    public void toggleCamera()
    {
        // Switches between the first AI kart's onboard camera and the demo camera. It relies on
        // spawn_AI having set DemoCamera, which happens only in mode 1.
        UnityEngine.Transform demoCar = AI_CLONE[0];
        if (currentCamera == 0)
        {
            demoCar.Find("AI_CAMERA").GetComponent("Camera").active = true;
            ((UnityEngine.Transform)DemoCamera).GetComponent("Camera").active = false;
            currentCamera = 1;
        }
        else
        {
            demoCar.Find("AI_CAMERA").GetComponent("Camera").active = false;
            ((UnityEngine.Transform)DemoCamera).GetComponent("Camera").active = true;
            currentCamera = 0;
        }

    }
	public void Update()
	{
		// Camera switching reads trackMode from PlayerPrefs again and works only in demo mode.
		if (UnityEngine.Input.GetKeyDown("c") && PlayerPrefs.GetInt("trackMode") == 1)
		toggleCamera();

		if (UnityEngine.Input.GetKeyDown("m")) {
			inGameGUI.guiText.text = "loading menu, Please wait";
			// Loads the level at build index 1 after showing the message.
			UnityEngine.Application.LoadLevel(1);
		}
		if (UnityEngine.Input.GetKeyDown("r")) {
			inGameGUI.guiText.text = "resetting, Please wait";
			// Reloading the current level runs Start again, so the whole scene is rebuilt from
			// PlayerPrefs.
			UnityEngine.Application.LoadLevel(UnityEngine.Application.loadedLevel);
		}
	}
	public void Main()
	{
	}

	/// <summary>
	/// Sets a public field or property by name through reflection. A wrong name makes InvokeMember
	/// throw.
	/// </summary>
	private static void setMember(object target, string memberName, object value)
	{
		target.GetType().InvokeMember(memberName, System.Reflection.BindingFlags.SetField | System.Reflection.BindingFlags.SetProperty, null, target, new object [] {
			value
		});
	}
}

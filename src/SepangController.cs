using UnityEngine;

[System.Serializable]
public class SepangController : MonoBehaviour {

	public Transform AI_Prefab;
	public int Number_of_AI = 1;

	public GameObject AI_Waypoints;
	public Transform[] AI_CLONE;

	//Reference for Hud
	public Transform HUD;
	public Transform HUD_Position;

	//AI variables
	//set up for easy difficulty
	public float AI_Top_Speed_1;
	public float AI_Torque_1;
	public float AI_Front_Grip_1;
	public float AI_Rear_Grip_1;
	//set up for medium difficulty
	public float AI_Top_Speed_2;
	public float AI_Torque_2;
	public float AI_Front_Grip_2;
	public float AI_Rear_Grip_2;
	//set up for hard difficulty
	public float AI_Top_Speed_3;
	public float AI_Torque_3;
	public float AI_Front_Grip_3;
	public float AI_Rear_Grip_3;
	//set up for pro difficulty	
	public float AI_Top_Speed_4;
	public float AI_Torque_4;
	public float AI_Front_Grip_4;
	public float AI_Rear_Grip_4;

	private float extraTorque;
		
	//reference to player prefab
	public Transform playerVehicle_Prefab;

	//lap timer reference
	public Transform lapTimer;

	//PLAYER vehicle variables
	//reference to vehicle drivetrain effecting intended top speed of kart
	//BEGINNER
	public float Final_Drive_Ratio_1;
	public float Min_RPM_1;
	public float Max_RPM_1;
	public float Max_Torque_1;
	public float Torque_RPM_1;
	public float Max_Power_1;
	public float Power_RPM_1;
	public float Clutch_Pickup_1;
	public int speedInhibitor_1; 
	
	//reference to vehicle full parameters
	//BEGINNER
	//wheel grip
	public float FrontGrip_1;
	public float RearGrip_1;
	//break torque
	public float brakeFrictionTorque_1;

	//ADVANCED
	//reference to vehicle drivetrain effecting intended top speed of kart
	public float Final_Drive_Ratio_3;
	public float Min_RPM_3;
	public float Max_RPM_3;
	public float Max_Torque_3;
	public float Torque_RPM_3;
	public float Max_Power_3;
	public float Power_RPM_3;
	public float Clutch_Pickup_3;
	public int speedInhibitor_3; 
	
	//reference to vehicle full parameters
	//ADVANCED
	//wheel grip
	public float FrontGrip_3;
	public float RearGrip_3;
	//break torque
	public float brakeFrictionTorque_3;
	
	public Transform demoCamera;
	public Transform demoCameraLocation;
	private Transform DemoCamera;
	
	public Transform raceCamera;
	public Transform raceCameraLocation;
	int currentCamera;
	
	public Transform CountDownObject;
	public Transform GUI_Anchor;
	
	public GameObject StartingGridContainer;
	private UnityScript.Lang.Array StartingGrid;
	int currentGridPosition;
	private Transform StartControl;
	
	int trackMode;
	int kartClass;

	//reference for in game GUI
	public Transform inGameGUI;

	// Use this for initialization
	public virtual void  Start (){
		// GetInt returns 0 for a missing key, so if no mode was chosen neither setup runs and
		// nothing is spawned.
		trackMode = PlayerPrefs.GetInt("trackMode");
		kartClass = PlayerPrefs.GetInt("kartClass");
		
		//check if in demo mode or practice mode and set up
		if(trackMode == 1)
		setupDemo();
		if(trackMode == 2)
		setupPractice();
	}
	
	public virtual void  setupDemo (){
		Debug.Log("SETTING UP DEMO");
		//spawn AI prefab group
		spawn_AI();
		
		//call function to toggle camera from AI to demo camera
		toggleCamera();
	}
	
	public virtual void  setupPractice (){
		Debug.Log("SETTING UP PRACTICE");		
		//spawn AI prefab Group
		spawn_AI();
		
		//spawn player prefab
		spawn_Player();
		
	}
	
	
	//spawns player vehicle into position
	public virtual void  spawn_Player (){
		// Instantiate primary race camera
		Debug.Log("Instantiating race camera");
		
		//Spawn Player at end of starting grid
		
		Transform hudClone;
		Transform player;
		Transform cam;
		


		//spawn player vehicle using transform from nth AI index in "StartingGrid" where "n" is the number of AIvehicles spawned from number_of_AI
		player = (Transform)Instantiate(playerVehicle_Prefab, ((Transform)StartingGrid[Number_of_AI]).position, ((Transform)StartingGrid[Number_of_AI]).rotation);
		
		// Both camera scripts are pointed at the new player kart, so the camera must be spawned
		// after the player.
		cam = (Transform)Instantiate(raceCamera, raceCameraLocation.position, raceCameraLocation.rotation);
		cam.name = "Player_Camera";
		cam.GetComponent<NewCarCamera>().vehicle = player;
		cam.GetComponent<SmoothLookAt>().target = player;
		
		//spawn HUD
		hudClone = (Transform)Instantiate(HUD, HUD_Position.position, HUD_Position.rotation);
		hudClone.name = "HUD";
		// The HUD prefab must have a child named SPEEDO with a Telemetry component, or this lookup
		// fails.
		Telemetry Speedo = hudClone.Find("SPEEDO").GetComponent<Telemetry>();
		Speedo.vehicle = player;
		
		//spawn Start Sequence GUI
		StartControl = (Transform)Instantiate(CountDownObject, GUI_Anchor.position, GUI_Anchor.rotation);
		// The countdown plays its airhorn from the player camera, so the sound is heard from the
		// player's view.
		StartControl.GetComponent<StartSequence>().AirhornSource = cam;
		
		// Only classes 1 and 3 are tuned here. Any other class keeps the values set on the prefab.
		if(kartClass == 1)
		{
			player.GetComponent<Drivetrain>().finalDriveRatio=Final_Drive_Ratio_1;
			player.GetComponent<Drivetrain>().minRPM=Min_RPM_1;
			player.GetComponent<Drivetrain>().maxRPM=Max_RPM_1;
			player.GetComponent<Drivetrain>().maxTorque=Max_Torque_1;
			player.GetComponent<Drivetrain>().torqueRPM=Torque_RPM_1;
			player.GetComponent<Drivetrain>().maxPower=Max_Power_1;
			player.GetComponent<Drivetrain>().powerRPM=Power_RPM_1;
			player.GetComponent<Drivetrain>().clutchPickup=Clutch_Pickup_1;
			player.Find("WheelFL").GetComponent<Wheel>().grip=FrontGrip_1;
			player.Find("WheelFR").GetComponent<Wheel>().grip=FrontGrip_1;
			player.Find("WheelRL").GetComponent<Wheel>().grip=RearGrip_1;
			player.Find("WheelRR").GetComponent<Wheel>().grip=RearGrip_1;
			player.Find("WheelRL").GetComponent<Wheel>().brakeFrictionTorque=brakeFrictionTorque_1;
			player.Find("WheelRR").GetComponent<Wheel>().brakeFrictionTorque=brakeFrictionTorque_1;	
			
		}
		if(kartClass == 3)
		{
			player.GetComponent<Drivetrain>().finalDriveRatio=Final_Drive_Ratio_3;
			player.GetComponent<Drivetrain>().minRPM=Min_RPM_3;
			player.GetComponent<Drivetrain>().maxRPM=Max_RPM_3;
			player.GetComponent<Drivetrain>().maxTorque=Max_Torque_3;
			player.GetComponent<Drivetrain>().torqueRPM=Torque_RPM_3;
			player.GetComponent<Drivetrain>().maxPower=Max_Power_3;
			player.GetComponent<Drivetrain>().powerRPM=Power_RPM_3;
			player.GetComponent<Drivetrain>().clutchPickup=Clutch_Pickup_3;
			player.Find("WheelFL").GetComponent<Wheel>().grip=FrontGrip_3;
			player.Find("WheelFR").GetComponent<Wheel>().grip=FrontGrip_3;
			player.Find("WheelRL").GetComponent<Wheel>().grip=RearGrip_3;
			player.Find("WheelRR").GetComponent<Wheel>().grip=RearGrip_3;
			player.Find("WheelRL").GetComponent<Wheel>().brakeFrictionTorque=brakeFrictionTorque_3;
			player.Find("WheelRR").GetComponent<Wheel>().brakeFrictionTorque=brakeFrictionTorque_3;	
		}
	}
	
	public virtual void  spawn_AI (){
		
		Transform[] clone = new Transform[Number_of_AI];
		AI_CLONE = new Transform[Number_of_AI];
		
		//Get starting grid data
		getStartingGrid();
		
		//Instantiate AI_kart gameObjects
		for (int c = 0 ; c < Number_of_AI ; c++)
		{
			clone[c] = (Transform) Instantiate(AI_Prefab, ((Transform)StartingGrid[c]).position, ((Transform)StartingGrid[c]).rotation);
			
			//naming and setting the waypoint controller
			clone[c].name = string.Concat("AI_KART",c);
			clone[c].GetComponent<AICar_Script>().waypointContainer = AI_Waypoints;
			 
			//AI torque randomization
			extraTorque = UnityEngine.Random.value*100;
			// AI cameras start disabled. In demo mode toggleCamera turns on the camera of the
			// first kart.
			clone[c].Find("AI_CAMERA").GetComponent("Camera").active = false;
			
			// As for the player, only classes 1 and 3 change AI torque and top speed. The random
			// extra torque is added to the class torque, not used in its place.
			if(kartClass == 1)
			{
				clone[c].GetComponent<AICar_Script>().EngineTorque = AI_Torque_1 + extraTorque;
				clone[c].GetComponent<AICar_Script>().TOP_SPEED = AI_Top_Speed_1;
			}
			if(kartClass == 3)
			{
				clone[c].GetComponent<AICar_Script>().EngineTorque = AI_Torque_3 + extraTorque;
				clone[c].GetComponent<AICar_Script>().TOP_SPEED = AI_Top_Speed_3;
			}
			
			AI_CLONE[c] = clone[c];
		}
		
		//get Demo Camera and set AI
		if(trackMode == 1){
			Debug.Log("Instantiating demo camera");
			DemoCamera = (Transform) Instantiate(demoCamera, demoCameraLocation.position, demoCameraLocation.rotation);
			DemoCamera.GetComponent<SmoothLookAt>().target = clone[0];
		}
	}
	
	public virtual void  getStartingGrid (){
		//Get grid containter children and put them in arraylist
		Component[] gridMarkerArray = StartingGridContainer.GetComponentsInChildren(typeof(Transform));
		StartingGrid = new UnityScript.Lang.Array();
		
		//add the markers transform data into StartingGrid[]
		foreach (Transform t in gridMarkerArray)
		{
			// GetComponentsInChildren also returns the container's own transform. Skipping it
			// makes index 0 the first real marker, so grid order follows the child order in the
			// hierarchy.
			if (t != StartingGridContainer.transform)
			{
				// Writing at index length appends, so markers keep the order they were found in.
				StartingGrid[StartingGrid.length] = t;
			}
		}
	}
	
	//Toggle between AI Camera and Demo Camera
	public virtual void  toggleCamera (){
		Transform AI = AI_CLONE[0];
		if(currentCamera == 0)
		{
			AI.Find("AI_CAMERA").GetComponent("Camera").active = true;
			DemoCamera.GetComponent("Camera").active = false;
			currentCamera = 1;
		}
		else
		{
			AI.Find("AI_CAMERA").GetComponent("Camera").active = false;
			DemoCamera.GetComponent("Camera").active = true;
			currentCamera = 0;
		}
	}
	
	// Update is called once per frame
	public virtual void  Update (){
		//press C to toggle cameras between AI and demoCamera
		if(Input.GetKeyDown("c") && PlayerPrefs.GetInt("trackMode") == 1)
		toggleCamera();
		
		//restart or goto menu
		if(Input.GetKeyDown("m"))
		{
			inGameGUI.guiText.text = "loading menu, Please wait";
			// Loads the scene at build index 1.
			Application.LoadLevel(1);
		}
		if(Input.GetKeyDown("r"))
		{
			inGameGUI.guiText.text = "resetting, Please wait";	
			// Reloading the current scene resets the whole race, because everything is spawned
			// again from Start.
			Application.LoadLevel(Application.loadedLevel);
		}
	}
}

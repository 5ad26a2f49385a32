/*
 * Drives a car camera rig. When the assigned vehicle changes, a coroutine plays a track-specific
 * intro, waits eight seconds, then rebuilds the camera points from the vehicle and its named
 * children. While the intro plays, animationPlaying makes LateUpdate skip everything. Afterwards
 * LateUpdate cycles points on the c key, toggles a global pause on p, and forwards its own
 * LateUpdate to the active point.
 */
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using UnityEngine;

[System.Serializable]
public class NewCarCamera : MonoBehaviour
{
	public Transform vehicle;
	public string textTime;

	/// <summary>
	/// Compared against vehicle each frame so that Init runs once per newly assigned vehicle.
	/// </summary>
	private Transform lastVehicle;
	private Array cameras = new Array();
	private int currentCamera;
	private bool animationPlaying = false;
	
	public IEnumerator Init()
	{
		// A trackID outside 1 to 3 plays no intro, but the eight-second wait still happens.
		if (PlayerPrefs.GetInt("trackID")==1)
		animation.Play("sic_intro");
		if (PlayerPrefs.GetInt("trackID")==2)
		animation.Play("sas_intro");
		if (PlayerPrefs.GetInt("trackID")==3)
		animation.Play("fdl_intro");
		
		animationPlaying=true;
		yield return new WaitForSeconds(8);
		animationPlaying=false;
	

	Camera.main.near = 0.01f;
	// Replacing the array discards any points built for a previous vehicle.
	cameras = (new Array());
	cameras.push(new CarCameraPoint());
	RuntimeServices.SetProperty(cameras[cameras.length - 1], "focalPoint", vehicle);
	RuntimeServices.SetProperty(cameras[cameras.length - 1], "vehicle", vehicle);
	// The second point differs from the first only by its 30 to 60 distance range.
	cameras.push(new CarCameraPoint());
	RuntimeServices.SetProperty(cameras[cameras.length - 1], "focalPoint", vehicle);
	RuntimeServices.SetProperty(cameras[cameras.length - 1], "vehicle", vehicle);
	RuntimeServices.SetProperty(cameras[cameras.length - 1], "minDistance", 30f);
	RuntimeServices.SetProperty(cameras[cameras.length - 1], "maxDistance", 60f);
	
	IEnumerator driverChildren = UnityRuntimeServices.GetEnumerator(vehicle);
	while (driverChildren.MoveNext())
	{
		object child = driverChildren.Current;
		if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(child, "name"), "Camera-DriverView"))
		{
			cameras.push(new CarCameraPoint());
			RuntimeServices.SetProperty(cameras[cameras.length - 1], "focalPoint", child);
			UnityRuntimeServices.Update(driverChildren, child);
			RuntimeServices.SetProperty(cameras[cameras.length - 1], "vehicle", vehicle);
			RuntimeServices.SetProperty(cameras[cameras.length - 1], "cameraType", CameraTypes.driverView);
	}
}
	
	IEnumerator fixedChildren = UnityRuntimeServices.GetEnumerator(vehicle);
	while (fixedChildren.MoveNext())
	{
		object child = fixedChildren.Current;
		if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(child, "name"), "Camera-FixedView"))
		{
			cameras.push(new CarCameraPoint());
			RuntimeServices.SetProperty(cameras[cameras.length - 1], "focalPoint", child);
			UnityRuntimeServices.Update(fixedChildren, child);
			RuntimeServices.SetProperty(cameras[cameras.length - 1], "vehicle", vehicle);
			RuntimeServices.SetProperty(cameras[cameras.length - 1], "cameraType", CameraTypes.fixedView);
	}
}
	// Index 2 is the first point after the two built above, which is the first driver view if the
	// vehicle has one.
	currentCamera = 2;
	UnityRuntimeServices.Invoke(cameras[currentCamera], "Init", new System.Object[0], typeof(MonoBehaviour));
}

	public void LateUpdate()
	{	
		if (animationPlaying==false){
		if (!vehicle)
			return;
			
		if (vehicle != lastVehicle)
		{
			lastVehicle = vehicle;
			StartCoroutine(Init());
		}
		
		if (Input.GetKeyDown("c"))
		{
			// Wraps around: with four points, index 3 goes to (3 + 1) % 4 = 0.
			currentCamera = (currentCamera + 1) % cameras.length;
			UnityRuntimeServices.Invoke(cameras[currentCamera], "Init", new System.Object[0], typeof(MonoBehaviour));
		}
		
		if (Input.GetKeyDown("p")) // This is where pausing is done
		{
			// Any scale other than exactly 1 counts as paused, so the toggle resumes to 1;
			// fixedDeltaTime below then becomes 0.02 times the new scale.
			if (Time.timeScale == 1) // TimeScale is kind of a global multiplier for game execution time.
			{
				Time.timeScale = 0f;
				AudioListener.pause = true; // Freezes all audio
			}
			else
			{
				// Just resets the time to 1
				Time.timeScale = 1;
				AudioListener.pause = false; // Resumes audio
			}

			// Changes the physics time
			Time.fixedDeltaTime = 0.02f * Time.timeScale;
		}
		
		if (animationPlaying==false)
		UnityRuntimeServices.Invoke(cameras[currentCamera], "LateUpdate", new System.Object[0], typeof(MonoBehaviour));

		}
	}
}

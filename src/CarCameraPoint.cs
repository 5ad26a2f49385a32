using UnityEngine;

/// <summary>
/// One view of the race camera: NewCarCamera keeps a list of them and cycles with c.
/// </summary>
[System.Serializable]
public class CarCameraPoint
{
	public Transform focalPoint;
	public Transform vehicle;
	public float minDistance = 5.0f;
	public float maxDistance = 10.0f;
	public CameraTypes cameraType = CameraTypes.raceView;

	// Puts the main camera on this view at once.
	public void Init()
	{
		LateUpdate();
	}

	// Keeps the main camera on this view as the vehicle moves.
	public void LateUpdate()
	{
		Transform cam = Camera.main.transform;
		if (cameraType == CameraTypes.driverView)
		{
			cam.position = focalPoint.position;
			cam.rotation = focalPoint.rotation;
		}
		else if (cameraType == CameraTypes.fixedView)
		{
			cam.position = focalPoint.position;
			cam.rotation = Quaternion.LookRotation(vehicle.position - focalPoint.position);
		}
		else
		{
			// Behind the vehicle and a little above, at a distance from the focal point held
			// between minDistance and maxDistance.
			float distance = Mathf.Clamp(Vector3.Distance(cam.position, focalPoint.position), minDistance, maxDistance);
			cam.position = focalPoint.position + (Vector3.up * 0.3f - vehicle.forward).normalized * distance;
			cam.rotation = Quaternion.LookRotation(focalPoint.position - cam.position);
		}
	}
}

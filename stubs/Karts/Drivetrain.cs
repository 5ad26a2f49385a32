// Plain stand-in for the kart's drivetrain physics (not rebuilt): the settings that the class tuning writes.
using UnityEngine;

public class Drivetrain : MonoBehaviour
{
	public float finalDriveRatio;
	public float minRPM;
	public float maxRPM;
	public float maxTorque;
	public float torqueRPM;
	public float maxPower;
	public float powerRPM;
	public float clutchPickup;
}

// Plain stand-in for the kart's wheel physics (not rebuilt): the settings that the class tuning writes.
using UnityEngine;

public class Wheel : MonoBehaviour
{
	public float grip;
	public float brakeFrictionTorque;
}

// Plain stand-in for the AI karts' driving (not rebuilt): the settings that the track controllers write.
using UnityEngine;

public class AICar_Script : MonoBehaviour
{
	public GameObject waypointContainer;
	public float EngineTorque;
	public float TOP_SPEED;
}

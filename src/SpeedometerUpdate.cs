/*
 * Converts the vehicle's rigidbody speed each GUI pass into whole kilometres per hour.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SpeedometerUpdate : MonoBehaviour
{
	public Transform vehicle;

	public void OnGUI()
	{
	int speed = Mathf.RoundToInt(vehicle.rigidbody.velocity.magnitude * 3.6f);
	}
}

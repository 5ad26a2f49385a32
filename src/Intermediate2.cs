/*
 * When an object named "Transponder" enters this trigger, it looks up the Lap_Timer component on
 * the "HUD" object and, if the kart is on track, records the first sector split. Every pass also
 * sets the "Sector2" display to "_". All access goes through reflection by member name, so the
 * names here must match Lap_Timer's public fields exactly.
 */
using System;
using UnityEngine;
[Serializable]
public class Intermediate2 : UnityEngine.MonoBehaviour
{
	public Intermediate2()
	{
	}

	public void OnTriggerEnter(UnityEngine.Collider other)
	{
		// Only the transponder counts, so other colliders passing through the trigger are ignored.
		if (other.transform.name == "Transponder")
		{
			UnityEngine.Component lapTimer = UnityEngine.GameObject.Find("HUD").GetComponent("Lap_Timer");
			// Splits are recorded only while carStatus is "TRACK". Lap_Timer.Init sets it to
			// "PIT", so no split is written until something else changes it.
			if ((string)lapTimer.GetType().InvokeMember("carStatus", System.Reflection.BindingFlags.GetField | System.Reflection.BindingFlags.GetProperty, null, lapTimer, new object [] {
						}) == "TRACK")
			{
				lapTimer.GetType().InvokeMember("sector2Name", System.Reflection.BindingFlags.SetField | System.Reflection.BindingFlags.SetProperty, null, lapTimer, new object [] {
					"I2"
				});
				// The split is the time since the lap's startTime. For example, entering at
				// Time.time 95.2 with startTime 60.0 stores 35.2.
				lapTimer.GetType().InvokeMember("sector1Time", System.Reflection.BindingFlags.SetField | System.Reflection.BindingFlags.SetProperty, null, lapTimer, new object [] {
					UnityEngine.Time.time - (float)lapTimer.GetType().InvokeMember("startTime", System.Reflection.BindingFlags.GetField | System.Reflection.BindingFlags.GetProperty, null, lapTimer, new object [] {
								})
				});
			}
			// Runs whatever the car status is, because it sits outside the status check.
			UnityEngine.Component Sector2 = UnityEngine.GameObject.Find("Sector2").GetComponent("Sector2");
			Sector2.GetType().InvokeMember("displayText", System.Reflection.BindingFlags.SetField | System.Reflection.BindingFlags.SetProperty, null, Sector2, new object [] {
				"_"
			});
		}
	}
}

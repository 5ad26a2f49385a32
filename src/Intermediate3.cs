/*
 * Handles the transponder crossing an intermediate checkpoint, reading and writing the HUD's
 * Lap_Timer component through name-based property access.
 */
using Boo.Lang.Runtime;
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Intermediate3 : MonoBehaviour
{
    public Intermediate3() {}

    public virtual void OnTriggerEnter(Collider other)
    {
        if (RuntimeServices.EqualityOperator(other.transform.name, "Transponder"))
        {
            object lapTimer = GameObject.Find("HUD").GetComponent("Lap_Timer");
            object carStatus = UnityRuntimeServices.GetProperty(lapTimer, "carStatus");
            if (RuntimeServices.EqualityOperator(carStatus, "TRACK"))
            {
                // Recording I3 as the third checkpoint name is what StartFinishLine later matches
                // to recognise a clockwise lap.
                RuntimeServices.SetProperty(lapTimer, "sector3Name", "I3");
                // Sector 2 is elapsed time minus sector 1 and lap start: with startTime 10,
                // sector1Time 20 and Time.time 55, sector2Time becomes 25.
                RuntimeServices.SetProperty(lapTimer, "sector2Time", RuntimeServices.InvokeBinaryOperator("op_Subtraction", RuntimeServices.InvokeBinaryOperator("op_Subtraction", Time.time, UnityRuntimeServices.GetProperty(lapTimer, "sector1Time")), UnityRuntimeServices.GetProperty(lapTimer, "startTime")));
            }
            // Runs even when carStatus is not TRACK, so the sector 3 display marks every crossing.
            object sector3 = GameObject.Find("Sector3").GetComponent("Sector3");
            RuntimeServices.SetProperty(sector3, "displayText", "_");
        }
    }

    public virtual void Main() {}
}

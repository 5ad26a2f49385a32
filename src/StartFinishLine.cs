/*
 * Closes and starts laps when the transponder crosses the start/finish trigger, using the HUD's
 * Lap_Timer component as state that Intermediate3 also writes. Start builds the PlayerPrefs key
 * for the stored best lap. OnTriggerEnter checks the checkpoint names recorded since the last
 * crossing; on a valid lap it updates the count, the times and the best lap, refreshes the HUD
 * texts and calls the gameplayRecorder. Every crossing then resets the sector displays and
 * restarts timing, so a crossing while carStatus is not TRACK only starts the clock.
 */
using Boo.Lang.Runtime;
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class StartFinishLine : MonoBehaviour
{
    /// <summary>
    /// Must carry a gameplayRecorder component, which receives each valid lap and a leaderboard
    /// request.
    /// </summary>
    public GameObject GameplayRecorderObject;
    private string playerID;
    private string trackID;
    private string trackDirection;
    private string kartClass;
    private string storedLapTimeID;

    public StartFinishLine() {}

    public virtual void Start()
    {
        playerID = Convert.ToString(PlayerPrefs.GetInt("playerID"));
        trackID = Convert.ToString(PlayerPrefs.GetInt("trackID"));
        trackDirection = Convert.ToString(PlayerPrefs.GetInt("trackDirection"));
        kartClass = Convert.ToString(PlayerPrefs.GetInt("kartClass"));
        // The four ids are joined as plain digit strings: playerID 12, trackID 3, direction 1 and
        // class 2 give the key "12312".
        storedLapTimeID = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(playerID, trackID), trackDirection), kartClass);
    }

    public virtual void Awake() {}

    public virtual void OnTriggerEnter(Collider other)
    {
        if (RuntimeServices.EqualityOperator(other.transform.name, "Transponder"))
        {
            object lapTimer = GameObject.Find("HUD").GetComponent("Lap_Timer");
            string direction = string.Empty;
            object carStatus = UnityRuntimeServices.GetProperty(lapTimer, "carStatus");
            if (RuntimeServices.EqualityOperator(carStatus, "TRACK"))
            {
                // The sector names record the checkpoint order since the last crossing: SF, I2, I3
                // means clockwise, and SF, I3, I2 means counter-clockwise.
                if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(lapTimer, "sector1Name"), "SF") && RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(lapTimer, "sector2Name"), "I2") && RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(lapTimer, "sector3Name"), "I3"))
                    direction = "CW";
                if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(lapTimer, "sector1Name"), "SF") && RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(lapTimer, "sector2Name"), "I3") && RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(lapTimer, "sector3Name"), "I2"))
                    direction = "CCW";
                // Out-of-order or missed checkpoints leave direction empty, so the lap is not counted
                // but timing still restarts below.
                if (RuntimeServices.EqualityOperator(direction, string.Empty))
                {
                    object lastLapTimeText = GameObject.Find("LastLapTime").GetComponent("LastLapTime");
                    RuntimeServices.SetProperty(lastLapTimeText, "displayText", "INVALID LAP");
                }
                else
                {
                    RuntimeServices.SetProperty(lapTimer, "lapCounter", RuntimeServices.InvokeBinaryOperator("op_Addition", UnityRuntimeServices.GetProperty(lapTimer, "lapCounter"), 1));
                    // Sector 3 is what remains of the lap after the earlier sectors: at Time.time
                    // 70 with startTime 10, sector1Time 20 and sector2Time 25, it is 15.
                    RuntimeServices.SetProperty(lapTimer, "sector3Time", RuntimeServices.InvokeBinaryOperator("op_Subtraction", RuntimeServices.InvokeBinaryOperator("op_Subtraction", RuntimeServices.InvokeBinaryOperator("op_Subtraction", Time.time, UnityRuntimeServices.GetProperty(lapTimer, "sector2Time")), UnityRuntimeServices.GetProperty(lapTimer, "sector1Time")), UnityRuntimeServices.GetProperty(lapTimer, "startTime")));
                    object lapTime = RuntimeServices.InvokeBinaryOperator("op_Subtraction", Time.time, UnityRuntimeServices.GetProperty(lapTimer, "startTime"));
                    RuntimeServices.SetProperty(lapTimer, "lastLapTime", lapTime);
                    // The diff is taken against the best lap before the best is updated below; a
                    // faster lap gives a positive diff, shown with a minus sign, so best 62.5 and
                    // lap 60.25 give "-2.250".
                    object diffTime = RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityRuntimeServices.GetProperty(lapTimer, "bestLapTime"), lapTime);
                    string diffSign = string.Empty;
                    string diffString = null;
                    if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", diffTime, 0)))
                        diffSign = "-";
                    if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", diffTime, 0)))
                        diffSign = "+";
                    // Equal times keep an empty sign and give "0.000"; the absolute difference is
                    // formatted to three decimals.
                    object diffValue = RuntimeServices.InvokeBinaryOperator("op_Addition", diffSign, RuntimeServices.Invoke(RuntimeServices.Invoke(typeof(Mathf), "Abs", new object[]{ diffTime }), "ToString", new object[]{ "#0.000" }));
                    if (!(diffValue is string))
                        diffValue = RuntimeServices.Coerce(diffValue, typeof(string));
                    diffString = (string)diffValue;
                    // A best of 0 counts as no best yet, so the first valid lap is stored; its
                    // diff, computed above against 0, shows the whole lap time with a plus sign.
                    if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", UnityRuntimeServices.GetProperty(lapTimer, "bestLapTime"), lapTime)) || RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(lapTimer, "bestLapTime"), 0))
                    {
                        RuntimeServices.SetProperty(lapTimer, "bestLapTime", lapTime);
                        // Saving under the player, track, direction and class key keeps the best
                        // lap in PlayerPrefs between sessions.
                        PlayerPrefs.SetFloat(storedLapTimeID, Convert.ToSingle(lapTime));
                    }
                    object lapCounter = GameObject.Find("LapCounter").GetComponent("LapCounter");
                    RuntimeServices.SetProperty(lapCounter, "LapCount", UnityRuntimeServices.GetProperty(lapTimer, "lapCounter").ToString());
                    object lastTime = GameObject.Find("LastLapTime").GetComponent("LastLapTime");
                    RuntimeServices.SetProperty(lastTime, "displayText", UnityRuntimeServices.Invoke(lapTimer, "formatTime", new object[]{ lapTime }, typeof(MonoBehaviour)));
                    object bestTime = GameObject.Find("BestLapTime").GetComponent("BestLapTime");
                    RuntimeServices.SetProperty(bestTime, "BestLapTimeText", UnityRuntimeServices.Invoke(lapTimer, "formatTime", new object[]{ UnityRuntimeServices.GetProperty(lapTimer, "bestLapTime") }, typeof(MonoBehaviour)));
                    object timeDiff = GameObject.Find("TimeDiff").GetComponent("TimeDiff");
                    RuntimeServices.SetProperty(timeDiff, "displayText", diffString);
                    UnityRuntimeServices.Invoke(GameplayRecorderObject.GetComponent("gameplayRecorder"), "updateGameplay", new object[]{ UnityRuntimeServices.GetProperty(lapTimer, "lapCounter").ToString(), lapTime }, typeof(MonoBehaviour));
                    // Passes the stored best for this key, which may come from an earlier session
                    // when this lap was slower.
                    UnityRuntimeServices.Invoke(GameplayRecorderObject.GetComponent("gameplayRecorder"), "getLeaderboard", new object[]{ PlayerPrefs.GetFloat(storedLapTimeID) }, typeof(MonoBehaviour));
                }
            }
            // Runs for every transponder crossing, whether the lap was valid, invalid or the car
            // was not yet on track.
            object sector1 = GameObject.Find("Sector1").GetComponent("Sector1");
            RuntimeServices.SetProperty(sector1, "displayText", "_");
            object sector2 = GameObject.Find("Sector2").GetComponent("Sector2");
            RuntimeServices.SetProperty(sector2, "displayText", " ");
            object sector3 = GameObject.Find("Sector3").GetComponent("Sector3");
            RuntimeServices.SetProperty(sector3, "displayText", " ");
            RuntimeServices.SetProperty(lapTimer, "carStatus", "TRACK");
            // Lap timing restarts at this moment for the next lap.
            RuntimeServices.SetProperty(lapTimer, "startTime", Time.time);
            // Seeding SF and blanking the intermediates means a lap that skips a checkpoint fails
            // both direction tests at the next crossing.
            RuntimeServices.SetProperty(lapTimer, "sector1Name", "SF");
            RuntimeServices.SetProperty(lapTimer, "sector2Name", " ");
            RuntimeServices.SetProperty(lapTimer, "sector3Name", " ");
        }
    }

    public virtual void Main() {}
}

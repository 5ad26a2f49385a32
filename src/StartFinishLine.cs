using Boo.Lang.Runtime;
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class StartFinishLine : MonoBehaviour
{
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
        // The key joins the digits with no separator, so different combinations can produce the
        // same key, e.g. player 1 track 12 and player 11 track 2.
        storedLapTimeID = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(playerID, trackID), trackDirection), kartClass);
    }

    public virtual void Awake() {}

    public virtual void OnTriggerEnter(Collider other)
    {
        if (RuntimeServices.EqualityOperator(other.transform.name, "Transponder"))
        {
            object component = GameObject.Find("HUD").GetComponent("Lap_Timer");
            string text = string.Empty;
            object carStatus = UnityRuntimeServices.GetProperty(component, "carStatus");
            // The first crossing, before carStatus is "TRACK", only arms the timer in the reset
            // block below; no lap is scored.
            if (RuntimeServices.EqualityOperator(carStatus, "TRACK"))
            {
                // A lap counts only when both intermediates were passed in one of the two orders;
                // the order decides the direction label.
                if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(component, "sector1Name"), "SF") && RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(component, "sector2Name"), "I2") && RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(component, "sector3Name"), "I3"))
                    text = "CW";
                if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(component, "sector1Name"), "SF") && RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(component, "sector2Name"), "I3") && RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(component, "sector3Name"), "I2"))
                    text = "CCW";
                // Out-of-order or missed checkpoints leave text empty, so the lap is not counted
                // but timing still restarts below.
                if (RuntimeServices.EqualityOperator(text, string.Empty))
                {
                    object lastLapTimeText = GameObject.Find("LastLapTime").GetComponent("LastLapTime");
                    RuntimeServices.SetProperty(lastLapTimeText, "displayText", "INVALID LAP");
                }
                else
                {
                    RuntimeServices.SetProperty(component, "lapCounter", RuntimeServices.InvokeBinaryOperator("op_Addition", UnityRuntimeServices.GetProperty(component, "lapCounter"), 1));
                    // Sector 3 is the remainder of the lap, e.g. lap 60 with sectors 18 and 20
                    // gives 22.
                    RuntimeServices.SetProperty(component, "sector3Time", RuntimeServices.InvokeBinaryOperator("op_Subtraction", RuntimeServices.InvokeBinaryOperator("op_Subtraction", RuntimeServices.InvokeBinaryOperator("op_Subtraction", Time.time, UnityRuntimeServices.GetProperty(component, "sector2Time")), UnityRuntimeServices.GetProperty(component, "sector1Time")), UnityRuntimeServices.GetProperty(component, "startTime")));
                    object lapTime = RuntimeServices.InvokeBinaryOperator("op_Subtraction", Time.time, UnityRuntimeServices.GetProperty(component, "startTime"));
                    RuntimeServices.SetProperty(component, "lastLapTime", lapTime);
                    // Positive means this lap beat the best; a best of 0 (none yet) gives a
                    // negative difference.
                    object diffTime = RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityRuntimeServices.GetProperty(component, "bestLapTime"), lapTime);
                    string diffSign = string.Empty;
                    string diffString = null;
                    // The sign is inverted for display: a faster lap shows "-" and a slower one
                    // "+"; an equal lap has no sign.
                    if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", diffTime, 0)))
                        diffSign = "-";
                    if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", diffTime, 0)))
                        diffSign = "+";
                    object diffValue = RuntimeServices.InvokeBinaryOperator("op_Addition", diffSign, RuntimeServices.Invoke(RuntimeServices.Invoke(typeof(Mathf), "Abs", new object[]{ diffTime }), "ToString", new object[]{ "#0.000" }));
                    if (!(diffValue is string))
                        diffValue = RuntimeServices.Coerce(diffValue, typeof(string));
                    diffString = (string)diffValue;
                    // A best of 0 means no lap recorded yet, so the first valid lap always becomes
                    // the best and is saved.
                    if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", UnityRuntimeServices.GetProperty(component, "bestLapTime"), lapTime)) || RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(component, "bestLapTime"), 0))
                    {
                        RuntimeServices.SetProperty(component, "bestLapTime", lapTime);
                        PlayerPrefs.SetFloat(storedLapTimeID, Convert.ToSingle(lapTime));
                    }
                    object lapCounter = GameObject.Find("LapCounter").GetComponent("LapCounter");
                    RuntimeServices.SetProperty(lapCounter, "LapCount", UnityRuntimeServices.GetProperty(component, "lapCounter").ToString());
                    object lastTime = GameObject.Find("LastLapTime").GetComponent("LastLapTime");
                    RuntimeServices.SetProperty(lastTime, "displayText", UnityRuntimeServices.Invoke(component, "formatTime", new object[]{ lapTime }, typeof(MonoBehaviour)));
                    object bestTime = GameObject.Find("BestLapTime").GetComponent("BestLapTime");
                    RuntimeServices.SetProperty(bestTime, "BestLapTimeText", UnityRuntimeServices.Invoke(component, "formatTime", new object[]{ UnityRuntimeServices.GetProperty(component, "bestLapTime") }, typeof(MonoBehaviour)));
                    object timeDiff = GameObject.Find("TimeDiff").GetComponent("TimeDiff");
                    RuntimeServices.SetProperty(timeDiff, "displayText", diffString);
                    UnityRuntimeServices.Invoke(GameplayRecorderObject.GetComponent("gameplayRecorder"), "updateGameplay", new object[]{ UnityRuntimeServices.GetProperty(component, "lapCounter").ToString(), lapTime }, typeof(MonoBehaviour));
                    // Reads back the stored best for this key, which may come from an earlier
                    // session rather than this lap.
                    UnityRuntimeServices.Invoke(GameplayRecorderObject.GetComponent("gameplayRecorder"), "getLeaderboard", new object[]{ PlayerPrefs.GetFloat(storedLapTimeID) }, typeof(MonoBehaviour));
                }
            }
            // The reset runs on every crossing, valid or not, so each crossing starts a fresh lap
            // from SF.
            object component1 = GameObject.Find("Sector1").GetComponent("Sector1");
            RuntimeServices.SetProperty(component1, "displayText", "_");
            object component2 = GameObject.Find("Sector2").GetComponent("Sector2");
            RuntimeServices.SetProperty(component2, "displayText", " ");
            object component3 = GameObject.Find("Sector3").GetComponent("Sector3");
            RuntimeServices.SetProperty(component3, "displayText", " ");
            // Marks the kart as on track so the next crossing is scored.
            RuntimeServices.SetProperty(component, "carStatus", "TRACK");
            RuntimeServices.SetProperty(component, "startTime", Time.time);
            RuntimeServices.SetProperty(component, "sector1Name", "SF");
            // Blanking the names forces both intermediates to be passed again before the next lap
            // validates.
            RuntimeServices.SetProperty(component, "sector2Name", " ");
            RuntimeServices.SetProperty(component, "sector3Name", " ");
        }
    }

    public virtual void Main() {}
}

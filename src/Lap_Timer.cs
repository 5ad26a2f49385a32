/*
 * Holds the lap state shared with trigger scripts and shows the best lap and the running lap time.
 * Start is a coroutine. It reads the player, track, direction and class from PlayerPrefs and asks
 * the leaderboard service for the stored best time. It keeps the better of that time and the
 * locally saved one, saves it back, and pushes it to the BestLapTime display and to the scene's
 * gameplayRecorder. Update then shows the time elapsed since startTime on every frame, and Init
 * resets the sector and lap state and restarts that clock. Other scripts read and write the public
 * fields by name through reflection.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class Lap_Timer : UnityEngine.MonoBehaviour
{
	//Leaderboard URL
	private string LeaderBoardUrl = "http://www.karting-leaderboard.example/mySQL_integration/lapPosition.php?action=laptime";
	/// <summary>
	/// Lap timing is measured from this Time.time value. Init sets it, and Intermediate2 and Update
	/// both subtract it.
	/// </summary>
	public float startTime = 0;
	public string sector1Name = null;
	public float sector1Time = 0;
	public string sector2Name = null;
	public float sector2Time = 0;
	public string sector3Name = null;
	public float sector3Time = 0;
	public string lapDirection = null;
	public string carStatus = null;
	public float lastLapTime = 0;
	public float thisLapTime = 0;
	public float bestLapTime = 0;
	public int lapCounter = 0;
	public bool is_Enabled = true;
	private string playerID;
	private string trackID;
	private string trackDirection;
	private string kartClass;
	private string storedLapTimeID;
	public IEnumerator Start()
	{
		playerID = UnityEngine.PlayerPrefs.GetInt("playerID").ToString();
		trackID = UnityEngine.PlayerPrefs.GetInt("trackID").ToString();
		trackDirection = UnityEngine.PlayerPrefs.GetInt("trackDirection").ToString();
		kartClass = UnityEngine.PlayerPrefs.GetInt("kartClass").ToString();
		// Builds the PlayerPrefs key by plain concatenation. Player 12, track 3, direction 1 and
		// class 1 give the key "12311".
		storedLapTimeID = playerID + trackID + trackDirection + kartClass;
		if (is_Enabled) 
		{
			string wwwPost_url = LeaderBoardUrl + "&track=" + trackID + "&direction=" + trackDirection + "&class=" + kartClass + "&player=" + playerID;
			UnityEngine.WWW httpPost = new UnityEngine.WWW(wwwPost_url);
			// Waits for the HTTP request to finish before the response text is read.
			yield return httpPost;
			float databaseLapTime = 0;
			// An empty response leaves databaseLapTime at 0, and 0 means that no time is recorded.
			if (httpPost.text != string.Empty)
			{
				databaseLapTime = UnityScript.Lang.UnityBuiltins.parseFloat(httpPost.text);
			}
			float unityLapTime = UnityEngine.PlayerPrefs.GetFloat(storedLapTimeID);
			float displayLapTime = 0;
			// Uses the smaller time when both exist. With a local 62.5 and a server 61.2, the
			// display shows 61.2. When the two are equal, neither branch runs here and the
			// equality check below handles it.
			if (unityLapTime != 0 && databaseLapTime != 0)
			{
				if (databaseLapTime < unityLapTime)
				{
					displayLapTime = databaseLapTime;
				}
				if (databaseLapTime > unityLapTime)
				{
					displayLapTime = unityLapTime;
				}
			}
			// When only the server has a time, that time is used.
			if (unityLapTime == 0 && databaseLapTime != 0)
			{
				displayLapTime = databaseLapTime;
			}
			// This also covers the case where both are 0, which leaves 0 and displays as
			// 00:00:000.
			if (unityLapTime == databaseLapTime)
			{
				displayLapTime = unityLapTime;
			}
			if (unityLapTime == 0 && databaseLapTime > 0)
			{
				displayLapTime = databaseLapTime;
			}
			// When only the local save has a time, it is kept.
			if (unityLapTime > 0)
			{
				if (databaseLapTime == 0)
				{
					displayLapTime = unityLapTime;
				}
			}
			// Writes the reconciled best back, so the local save never holds a slower time than
			// the server reported.
			UnityEngine.PlayerPrefs.SetFloat(storedLapTimeID, displayLapTime);
			UnityEngine.Component target = UnityEngine.GameObject.Find("BestLapTime").GetComponent("BestLapTime");
			target.GetType().InvokeMember("BestLapTimeText", System.Reflection.BindingFlags.SetField | System.Reflection.BindingFlags.SetProperty, null, target, new object [] {
				formatTime(displayLapTime)
			});
			UnityEngine.Component LapCounterDisplay = UnityEngine.GameObject.Find("LapCounter").GetComponent("LapCounter");
			LapCounterDisplay.GetType().InvokeMember("LapCount", System.Reflection.BindingFlags.SetField | System.Reflection.BindingFlags.SetProperty, null, LapCounterDisplay, new object [] {
				"0"
			});
			bestLapTime = displayLapTime;
            // Hands the just-saved best time to gameplayRecorder.getLeaderboard on the SceneSetup
            // object.
            UnityEngine.GameObject.Find("SceneSetup").GetComponent("gameplayRecorder").GetType().GetMethod("getLeaderboard").Invoke(UnityEngine.GameObject.Find("SceneSetup").GetComponent("gameplayRecorder"), new object[] { UnityEngine.PlayerPrefs.GetFloat(storedLapTimeID) });
		}
	}
	public void Init()
	{
		// Does nothing when timing is disabled.
		if (is_Enabled)
		{
			carStatus = "PIT";
			lapCounter = 0;
			lastLapTime = 0;
			sector1Time = 0;
			sector2Time = 0;
			sector3Time = 0;
			// Restarting the clock here resets the live display in Update to 00:00.
			startTime = UnityEngine.Time.time;
		}
	}
	/// <summary>
	/// Turns any lap ID into a string key and reads the saved float. A missing key gives
	/// PlayerPrefs' default of 0.
	/// </summary>
	public float getLapTime(object lapID)
	{
		object lapKey = lapID;
		if (!(lapID is string))
		{
			lapKey = Boo.Lang.Runtime.RuntimeServices.Coerce(lapID, typeof(string));
		}
		return UnityEngine.PlayerPrefs.GetFloat((string)lapKey);
	}
	public void Update()
	{
		if (is_Enabled) 
		{
			// Time.time minus startTime gives the seconds elapsed in the current lap, which are
			// shown without the fraction.
			float liveTimer = UnityEngine.Time.time - startTime;
			// The display object is looked up by name on every frame.
			UnityEngine.Component target = UnityEngine.GameObject.Find("ThisLapTime").GetComponent("ThisLapTime");
			target.GetType().InvokeMember("displayText", System.Reflection.BindingFlags.SetField | System.Reflection.BindingFlags.SetProperty, null, target, new object [] {
				formatTimeShort(liveTimer)
			});
		}
	}
	public string formatTime(float timeNumber)
	{
		// The cast applies before the division, so 83.456 gives 83 / 60 = 1 minute and 83 % 60 =
		// 23 seconds.
		int minutes = (int)timeNumber / 60;
		int seconds = (int)timeNumber % 60;
		// Fraction in milliseconds, e.g. 83.456 gives about 456, shown in three digits as
		// 01:23:456 (83.05 gives 01:23:050).
		float ms = timeNumber * 1000 % 1000;
		return string.Format("{0:00}:{1:00}:{2:000}", minutes, seconds, ms);
	}
	public string formatTimeShort(float timeNumber)
	{
		// Drops the fraction, so 83.9 is shown as "01:23".
		int minutes = (int)timeNumber / 60;
		int seconds = (int)timeNumber % 60;
		return string.Format("{0:00}:{1:00}", minutes, seconds);
	}
}

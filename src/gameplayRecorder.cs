using UnityEngine;
using System.Collections;
using System.Globalization;

/// <summary>
/// Sends the player's laps to the leaderboard and logs where the best lap stands there.
/// </summary>
[System.Serializable]
public class gameplayRecorder : MonoBehaviour
{
	//Leaderboard URL
	private string LeaderBoardUrl = "http://www.karting-leaderboard.example/mySQL_integration/lapPosition.php";

	public void updateGameplay(string lap, float lapTime)
	{
		StartCoroutine(leaderboardRequest("gameplay", "&lap=" + lap + "&laptime=" + formatSeconds(lapTime)));
	}

	public void getLeaderboard(float bestTime)
	{
		StartCoroutine(leaderboardRequest("position", "&laptime=" + formatSeconds(bestTime)));
	}

	private IEnumerator leaderboardRequest(string action, string query)
	{
		// The same keys Lap_Timer reads, so the lap is filed under the chosen track, direction and
		// class.
		string wwwPost_url = LeaderBoardUrl + "?action=" + action + "&track=" + PlayerPrefs.GetInt("trackID") + "&direction=" + PlayerPrefs.GetInt("trackDirection") + "&class=" + PlayerPrefs.GetInt("kartClass") + "&player=" + PlayerPrefs.GetInt("playerID") + query;
		WWW httpPost = new WWW(wwwPost_url);
		yield return httpPost;
		if (!string.IsNullOrEmpty(httpPost.error))
		{
			Debug.Log("Leaderboard error: " + httpPost.error);
		}
		else if (action == "position")
		{
			Debug.Log("Leaderboard position: " + httpPost.text);
		}
	}

	private string formatSeconds(float seconds)
	{
		return seconds.ToString(CultureInfo.InvariantCulture);
	}
}

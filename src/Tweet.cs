/*
 * Draws a GUI button that starts a coroutine posting a fixed status message as form data, then
 * logs whether the request reported an error.
 */
using UnityEngine;
using System;
using System.Collections;

public class Tweet : MonoBehaviour {

	public void OnGUI() {
		
		if(GUI.Button(new Rect(10, 150, 160, 40), "Twitter Send")) {
			StartCoroutine(TwitterSend("kart_player", "YOUR_PASSWORD", "Testing (3) via #kartSim"));
		}
		
	}


	public IEnumerator TwitterSend(string username, string password, string message) {
		
		string twitterURL = "https://" + username + ":" + password + "@twitter.com/statuses/update.json";
		WWWForm twitterForm = new WWWForm();
		twitterForm.AddField("status", message);
		
		WWW WWWpost = new WWW(twitterURL, twitterForm);
		// Yielding the request suspends the coroutine until it finishes, so the error is checked
		// only after completion.
		yield return WWWpost;
		
		if(!String.IsNullOrEmpty(WWWpost.error)) {
			Debug.Log("Twitter posting error");
		}else {
			Debug.Log("Twitter posting worked!");
		}
		
	}

}

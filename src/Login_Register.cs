/*
 * Drives a combined register-and-login screen drawn with Unity's immediate-mode GUI, and talks to
 * a web server through coroutines. OnGUI redraws both forms every frame. REGISTER validates the
 * fields and starts postPlayer, while LOGIN starts loginAndEnter, and both flows end in
 * playerLogin, which parses the server reply into the shared playerID field. formText is the one
 * status line every path writes to, so the last writer wins. A positive ID is saved in PlayerPrefs
 * with the name and password before scene 1 is loaded.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Login_Register : MonoBehaviour {
	
	/// <summary>
	/// Appended last to the MD5 input in postPlayer and playerLogin, so the server must build the
	/// same hash to accept a request.
	/// </summary>
	private string secretKey = "YOUR_SECRET_KEY"; // Edit this value and make sure it's the same as the one stored on the server
    private string facebookLoginUrl = "http://www.racing-server.example/facebook/get_oauth_uid.php";
    private string facebookOauthQuery = "http://www.racing-server.example/facebook/get_player_by_oauth.php";
    private string registerUrl = "https://www.racing-server.example/mySQL_integration/registerPlayer.php?";
	private string loginUrl = "https://www.racing-server.example/mySQL_integration/loginPlayer.php?";
	
	//-----------------------------------------
	// Variables
	//-----------------------------------------
	public Font guifont;
	public int fontsize;
	private string playerName = string.Empty;
	private string playerPassword = string.Empty;
	private string playerPasswordRetype = string.Empty;
	private string playerEmail = string.Empty;
	/// <summary>
	/// Set only by playerLogin through int.TryParse. It is not reset between attempts, so an HTTP
	/// error leaves the previous value in place.
	/// </summary>
	private int playerID;
	private string loginName = string.Empty;
	private string loginPassword = string.Empty;
	private string facebook_uid;

	public string formText = string.Empty;
	/// <summary>
	/// Holds a boxed Rect that is rebuilt on each OnGUI call and unboxed at once for the status
	/// label.
	/// </summary>
	private object textrect;
	
	
	//-----------------------------------------
	// Initialize
	//-----------------------------------------
	public virtual void Start(){
		// GetInt returns 0 when the key is missing. A stored ID of 0 or 1 keeps the player on this
		// screen, and any other ID goes straight to scene 1.
		if(PlayerPrefs.GetInt("playerID") != 1 && PlayerPrefs.GetInt("playerID") != 0){
			Application.LoadLevel(1);
		}
    }


	//-----------------------------------------
	// GUI Calls
	//-----------------------------------------
	public virtual void OnGUI(){
		// Integer division, so a width of 1025 gives x = 512. Every rectangle is an offset from
		// the screen centre, with registration on the left and login on the right.
		float x = Screen.width / 2;
		float y = Screen.height / 2;
		GUI.skin.font = guifont;

		// register form
		GUI.Label(new Rect(x - 180, y - 60, 100, 20), "Player");
		GUI.Label(new Rect(x - 175, y - 45, 100, 20), "Name:");
		// TextField returns the edited text, and reassigning it each frame is what keeps typed
		// input; without the assignment the field would reset.
		playerName = GUI.TextField(new Rect(x - 120, y - 50, 120, 20), playerName);
		GUI.Label(new Rect(x - 180, y - 25, 100, 20), "Password:");
		playerPassword = GUI.TextField(new Rect(x - 100, y - 26, 100, 20), playerPassword);
		GUI.Label(new Rect(x - 180, y - 5, 100, 20), "Re-type:");
		playerPasswordRetype = GUI.TextField(new Rect(x - 100, y - 4, 100, 20), playerPasswordRetype);
		GUI.Label(new Rect(x - 180, y + 20, 100, 20), "Email:");
		playerEmail = GUI.TextField(new Rect(x - 120, y + 20, 120, 20), playerEmail);
		if(GUI.Button(new Rect(x - 85, y + 45, 85, 20), "REGISTER")){
			if(validateForm() == true){
				// Local date and time go into the query string in yyyy/MM/dd and HH:mm:ss form,
				// without URL escaping.
				string regDate = System.DateTime.Now.ToString("yyyy/MM/dd");
				string regTime = System.DateTime.Now.ToString("HH:mm:ss");
				StartCoroutine(postPlayer(playerName, playerPassword, playerEmail, regDate, regTime));
			}
		}

		textrect = new Rect(x - 170, y + 75, 400, 20);
		GUI.Label((Rect)textrect, formText);

		// login form
		GUI.Label(new Rect(x + 30, y - 35, 100, 20), "Player");
		GUI.Label(new Rect(x + 35, y - 20, 100, 20), "Name:");
		loginName = GUI.TextField(new Rect(x + 90, y - 25, 120, 20), loginName);
		GUI.Label(new Rect(x + 30, y, 100, 20), "Password:");
		loginPassword = GUI.TextField(new Rect(x + 110, y, 100, 20), loginPassword);
		if(GUI.Button(new Rect(x + 125, y + 25, 85, 20), "LOGIN")){
			Debug.Log("LOGGING IN");
			// Only emptiness is checked, so a whitespace-only name or password is still sent.
			if(loginName == string.Empty || loginPassword == string.Empty){
				formText = "please enter your player name and password";
			}else{
				StartCoroutine(loginAndEnter(loginName, loginPassword));
			}
		}
	}

	/// <summary>
	/// Waits for playerLogin to finish so that playerID is current before branching. A value of 0
	/// reports failure, a positive value saves the credentials and loads scene 1, and a negative
	/// value changes nothing.
	/// </summary>
	private IEnumerator loginAndEnter(string name, string pwd){
		yield return StartCoroutine(playerLogin(name, pwd));
		if(playerID == 0){formText = "login failed, please try again";}
		if(playerID > 0){
			PlayerPrefs.SetString("playerName", name);
			PlayerPrefs.SetString("playerPassword", pwd);
			PlayerPrefs.SetInt("playerID", playerID);
			Application.LoadLevel(1); //load main menu
		}
	}


	//-----------------------------------------
	// Register new player
	//-----------------------------------------
	public virtual bool validateForm(){
		
		// Checks run in order: any empty field first, then a password mismatch.
		if(playerName==string.Empty || playerPassword==string.Empty || playerPasswordRetype==string.Empty || playerEmail==string.Empty){
			formText = "please complete all of the fields";
			return false;
		} else {
			formText = string.Empty;
			if(playerPassword!=playerPasswordRetype){
				formText = "passwords do not match";
				return false;
			}else{
				formText = string.Empty;
				return true;
			}
		}
	}
		
	//-----------------------------------------
	// Register new player
	//-----------------------------------------
	public virtual IEnumerator postPlayer(object name,object pwd,object email,object regDate,object regTime) {
		// The hash covers name, password and email joined with no separators, followed by
		// secretKey. The password travels in the POST body, while name, email and hash go in the
		// query string.
		string hash = md5functions.Md5Sum("" + name + pwd + email + secretKey);
        string wwwPost_url = registerUrl + "name=" + WWW.EscapeURL(Convert.ToString(name)) + "&email=" + WWW.EscapeURL(Convert.ToString(email)) + "&regDate=" + regDate + "&regTime=" + regTime + "&hash=" + hash;
        WWWForm form = new WWWForm();
        form.AddField("pwd", Convert.ToString(pwd));
        WWW httpPost = new WWW(wwwPost_url, form);
        yield return httpPost;
		if(!String.IsNullOrEmpty(httpPost.error)) {
            formText = "Error: " + httpPost.error;
        }else{
			formText = httpPost.text;
			// Only this exact reply text continues to login. Any other reply is shown as it is in
			// formText.
			if (httpPost.text == "Registration successful"){
				PlayerPrefs.SetString("playerName", Convert.ToString(name));
				PlayerPrefs.SetString("playerPassword", Convert.ToString(pwd));
				Coroutine loginFunction = StartCoroutine(playerLogin(name,pwd));
				
				// Waiting on the nested coroutine makes sure playerID holds the login result
				// before it is saved. The scene loads even when that result is 0.
				yield return loginFunction;
				PlayerPrefs.SetInt("playerID", playerID);
				Application.LoadLevel(1);
            }
		}
	}
	
	//-----------------------------------------
	// Facebook OAuth
	//-----------------------------------------
	public virtual IEnumerator facebookOAUTH_ID () {
        // A plain GET with no parameters. After a further 2-second wait, the reply body is stored
        // under fb_uid.
        WWW httpPost = new WWW(facebookLoginUrl);
        yield return httpPost;
		yield return new WaitForSeconds (2);
		
		string fbid = httpPost.text;
		PlayerPrefs.SetString("fb_uid", fbid);

    }

    //-----------------------------------------
    // Facebook Player Details
    //-----------------------------------------
	public virtual IEnumerator getFacebookPlayerDetails (object oauth_id) {
        // oauth_id is appended to the query without escaping.
        string wwwPost_url = facebookOauthQuery + "?uid=" + oauth_id;
        WWW httpPost = new WWW(wwwPost_url);
        yield return httpPost;
		yield return new WaitForSeconds (2);

        if (!String.IsNullOrEmpty(httpPost.error)) {
            formText = "Error: " + httpPost.error;
        }else {
			System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(new StringReader( httpPost.text ));
			// With no resolver, external resources that the XML references are not fetched.
			reader.XmlResolver = null;

		    while(reader.Read()) {
                
				 // Every node the reader visits that is named id rewrites both keys from its name
				 // and id attributes, so later nodes overwrite earlier ones. A non-numeric id
				 // makes Convert.ToInt32 throw.
				 if(reader.Name == "id"){
				 	PlayerPrefs.SetString("playerName",reader.GetAttribute("name"));
				 	PlayerPrefs.SetInt("playerID",System.Convert.ToInt32(reader.GetAttribute("id")));
                 }
			}

		}
	}


	//-----------------------------------------
	// Get Player
	//-----------------------------------------
	public virtual IEnumerator playerLogin(object name,object pwd) {
		// Unlike registration, this hash leaves out email: name + password + secretKey.
		string hash = md5functions.Md5Sum("" + name + pwd + secretKey);
        string wwwPost_url = loginUrl + "name=" + WWW.EscapeURL(Convert.ToString(name)) + "&hash=" + hash;
        WWWForm form = new WWWForm();
        form.AddField("pwd", Convert.ToString(pwd));
        WWW httpPost = new WWW(wwwPost_url, form);
        yield return httpPost;
		// An extra 2-second pause after the response, which any caller waiting on this coroutine
		// also sits through.
		yield return new WaitForSeconds (2);

		if(!String.IsNullOrEmpty(httpPost.error)) {
			formText = "Error: " + httpPost.error;
		}else {
			// A reply of "42" sets playerID to 42. A non-numeric reply makes TryParse set it to 0,
			// which loginAndEnter treats as failure.
			int.TryParse(httpPost.text, out playerID);
		}	
	}	
}

/*
 * Draws a centred immediate-mode window with a login form and a registration form, and each button
 * starts a coroutine that sends a web request. Each request carries an MD5 hash of its fields
 * joined with secretKey. The waitingResponse flag stops either button from starting a second
 * request until a reply clears it. A successful login stores the name, password and ID in
 * PlayerPrefs and reloads the current scene. A successful registration chains into a login and a
 * confirmation request, and Start fires a separate request whose reply is only logged.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[Serializable]
public class CaptureWindows : MonoBehaviour 
{
	public GameObject menuObject;
	/// <summary>
	/// Appended last to every string hashed in playerLogin and postPlayer, so it is part of each
	/// request's hash.
	/// </summary>
	string secretKey = "YOUR_SECRET_KEY";
	string facebookLoginUrl = "http://www.racing-portal.example/facebook/get_oauth_uid.php";
	string registerUrl = "https://www.racing-portal.example/mySQL_integration/registerPlayer.php?";
	string loginUrl = "https://www.racing-portal.example/mySQL_integration/loginPlayer.php?";
	string emailUrl = "https://www.racing-portal.example/ASPX/registrationMessage.aspx?";
	int windowWidth = 630;
	int windowHeight = 280;
	public Font guiFont1;
	public Font guiFont2;
	/// <summary>
	/// Receives the integer parsed from the login reply, and 0 means no valid player.
	/// </summary>
	int playerID;
	string loginName = string.Empty;
	string loginPassword = string.Empty;
	Rect loginStatus;
	string loginText = string.Empty;
	string registerName = string.Empty;
	string registerPassword = string.Empty;
	string retypePassword = string.Empty;
	string registerEmail = string.Empty;
	Rect registerStatus;
	string registerText = string.Empty;
	Rect skipStatus;
	string skipStatusText = string.Empty;
	/// <summary>
	/// Set by the Log in and Register buttons and cleared when a coroutine gets its reply, so
	/// repeated clicks are ignored while a request is in flight.
	/// </summary>
	bool waitingResponse = false;
	
	public void Start(){
		StartCoroutine(facebookLogin());
	}
	
	public void OnGUI(){		
		// Centres the window horizontally and lifts it 100 pixels above centre; on a 1280x720
		// screen this gives x = 640-315 = 325 and y = 360-140-100 = 120.
		Rect rectMainWindow = new Rect((Screen.width/2)-(windowWidth/2), (Screen.height/2)-(windowHeight/2)-100, windowWidth, windowHeight);
		// guiFont2 is active when GUI.Window draws the title, and RegistrationWindow then switches
		// the skin to guiFont1 for the form contents.
		GUI.skin.font = guiFont2;
		rectMainWindow = GUI.Window(0, rectMainWindow, RegistrationWindow, "CASUAL KARTING DRIVER REGISTRATION FORM");
		
	}
	/// <summary>
	/// Called by GUI.Window on every GUI event, so the text fields write their edited values back
	/// into the fields on each pass.
	/// </summary>
	public void RegistrationWindow(int windowID){
		GUI.Box(new Rect(10, 25, 300, 220), "");
		GUI.Box(new Rect(315, 25, 305, 220), "");
		
		GUI.color = Color.green;
		GUI.Label(new Rect(20, 30, 100, 20), "LOGIN:");
		GUI.Label(new Rect(320, 30, 100, 20), "OR REGISTER:");
		GUI.color = Color.white;
		
		GUI.skin.font = guiFont1;
		
		GUI.Label(new Rect(20, 60, 100, 20), "Player name:");
		loginName = GUI.TextField(new Rect(120, 60, 180, 20), loginName);
		
		GUI.Label(new Rect(20, 90, 100, 20), "Password:");
		// "*"[0] yields the char '*' used to mask input, and login passwords are capped at 25
		// characters.
		loginPassword = GUI.PasswordField(new Rect(120, 90, 100, 20), loginPassword, "*"[0], 25);
		
		loginStatus = new Rect(20, 120, 300, 20);
		GUI.color = Color.yellow;
		GUI.Label(loginStatus, loginText);	
		GUI.color = Color.white;
		
		GUI.Label(new Rect(20, 150, 290, 60), "If you haven't registered a player name, please use the registration form on the right to do so.");
		
		if(GUI.Button(new Rect(230, 90, 70, 20), "Log in")){
			if(waitingResponse == false){
				// Blank fields only set a message and leave waitingResponse false, so the player
				// can retry at once.
				if(loginName == string.Empty || loginPassword == string.Empty){
					loginText = "Enter your player name and password";
				}else{
					waitingResponse = true;
					StartCoroutine(playerLogin(loginName, loginPassword));
				}
			}
		}
		
		GUI.Label(new Rect(320, 60, 100, 20), "Register name:");
		registerName = GUI.TextField(new Rect(430, 60, 180, 20), registerName);
		
		GUI.Label(new Rect(320, 90, 100, 20), "Password:");
		// Registration passwords are capped at 10 characters, and with validateForm's minimum of 5
		// this allows lengths of 5 to 10.
		registerPassword = GUI.PasswordField(new Rect(450, 90, 100, 20), registerPassword, "*"[0], 10);
		
		GUI.Label(new Rect(320, 120, 120, 20), "Retype password:");
		retypePassword = GUI.PasswordField(new Rect(450, 120, 100, 20), retypePassword, "*"[0], 10);
		
		GUI.Label(new Rect(320, 150, 100, 20), "Your Email:");
		registerEmail = GUI.TextField(new Rect(430, 150, 180, 20), registerEmail);
		
		registerStatus = new Rect(320, 180, 200, 50);
		GUI.color = Color.yellow;
		GUI.Label(registerStatus, registerText);	
		GUI.color = Color.white;
		
		if(GUI.Button(new Rect(540, 180, 70, 20), "Register")){
			if(waitingResponse == false){
				if(this.validateForm()){
					// In a custom format string, '/' becomes the current culture's date separator,
					// so the sent date may not contain slashes.
					string regDate = DateTime.Now.ToString("yyyy/MM/dd");
					string regTime = DateTime.Now.ToString("HH:mm:ss");
					waitingResponse = true;
					StartCoroutine(postPlayer(registerName, registerPassword, registerEmail, regDate, regTime));
				}
			}
		}
		
		skipStatus = new Rect(10, 250, 520, 20);
		GUI.color = Color.yellow;
		GUI.Label(skipStatus, skipStatusText);	
		GUI.color = Color.white;
		
		if(GUI.Button(new Rect(540, 250, 80, 20), "Skip >>")){
			skipStatusText = "Loading the menu. Remember to register your player name as soon as possible";
			// Skipping stores fixed anonymous values (name "Anonymous", empty password, ID 1) in
			// place of a real login before reloading the scene.
			PlayerPrefs.SetString("playerName", "Anonymous");
			PlayerPrefs.SetString("playerPassword", string.Empty);
			PlayerPrefs.SetInt("playerID", 1);
			Application.LoadLevel(Application.loadedLevel);
		}
	}
	public IEnumerator facebookLogin(){
		WWW httpPost = new WWW(facebookLoginUrl);
		
		yield return httpPost;
		// The 5-second wait runs after the reply arrives and before waitingResponse is cleared and
		// the result is logged.
		yield return new WaitForSeconds(5);
		waitingResponse = false;
		
		if(!string.IsNullOrEmpty(httpPost.error))
		{
			Debug.Log("FB Error: " + httpPost.error);
		}else
		{
			Debug.Log ("Facebook UID:" + httpPost.text);
		}
	}
	public IEnumerator playerLogin(object name, object pwd){
		
		loginText = "Checking your credentials, please wait...";
		// string.Concat joins the objects' string forms with no separator, so name "kart" and pwd
		// "abcde" hash as "kartabcde" followed by secretKey.
		string loginHashString = string.Concat(name, pwd, secretKey);
		string hash = md5functions.Md5Sum(loginHashString);
		
		// Only the name and hash go in the query string, with the name URL-escaped. The password
		// travels in the form body, which also makes the request a POST.
		string wwwPost_url = loginUrl + "name=" + WWW.EscapeURL((string)name) + "&hash=" + hash;
		WWWForm form = new WWWForm();
		form.AddField("pwd", (string)pwd);
		WWW httpPost = new WWW(wwwPost_url, form);
		
		yield return httpPost;
		waitingResponse = false;
		if(!string.IsNullOrEmpty(httpPost.error))
		{
			loginText = "Error: " + httpPost.error;
			
		}else if(httpPost.text == string.Empty){
			
			// An empty reply sets playerID to 0 without changing loginText, so the "Checking..."
			// message stays on screen.
			playerID = 0;
		}else{
			// A reply such as "42" gives playerID 42. Text that is not an integer makes TryParse
			// set 0, which leads to the failure message.
			int.TryParse(httpPost.text, out playerID);
			
			if(playerID == 0){
				loginText = "Login failed. Please check credentials.";
			}else{
				PlayerPrefs.SetString("playerName", (string)name);
				PlayerPrefs.SetString("playerPassword", (string)pwd);
				PlayerPrefs.SetInt("playerID", playerID);
				loginText = "Login successful, please wait...";
				// Reloading the loaded scene restarts it, and later code can read the stored
				// PlayerPrefs values.
				Application.LoadLevel(Application.loadedLevel);
			}
		}
	}
	public IEnumerator postPlayer (object name, object pwd, object email, object regDate, object regTime){
		registerText = "Processing your registration, please wait...";
		string regHashString = string.Concat(name, pwd, email, secretKey);
		string hash = md5functions.Md5Sum(regHashString);
		
		string wwwPost_url = registerUrl + "name=" + WWW.EscapeURL((string)name) + "&email=" + WWW.EscapeURL((string)email) + "&regDate=" + regDate + "&regTime=" + regTime + "&hash=" + hash;
		WWWForm form = new WWWForm();
		form.AddField("pwd", (string)pwd);
		WWW httpPost = new WWW(wwwPost_url, form);
		
		yield return httpPost;
		waitingResponse = false;
		if(!string.IsNullOrEmpty(httpPost.error))
		{
			registerText = "Error: " + httpPost.error;
			
		}else{
			// The server's reply text is shown to the player unchanged, whatever it says.
			registerText = httpPost.text;
			// Only this exact reply starts the automatic login and the confirmation request, and
			// any other text is just displayed.
			if(httpPost.text == "Registration successful"){
				StartCoroutine(playerLogin(name, pwd));
				this.sendConfirmation(name, pwd, email, "111");
			}
		}
	}
	public void sendConfirmation(object name, object pwd, object email, object pin){
		string url = emailUrl + "playerName=" + WWW.EscapeURL((string)name) + "&playerEmail=" + WWW.EscapeURL((string)email) + "&playerPIN=" + pin;	
		Debug.Log("SENDING CONFIRMATION EMAIL: " + emailUrl + "playerName=" + WWW.EscapeURL((string)name) + "&playerEmail=" + email);
		WWWForm form = new WWWForm();
		form.AddField("playerPassword", (string)pwd);
		// Constructing the WWW starts the request. Nothing here waits for it or reads its reply.
		WWW request = new WWW(url, form);
	}
	/// <summary>
	/// Checks run in order and stop at the first failure: mismatch, then length, then blank fields.
	/// For example, matching passwords "abc" fail on length, and a valid password with an empty
	/// email fails on the blank-field check.
	/// </summary>
	public bool validateForm(){
		
		if(registerPassword != retypePassword){
			registerText = "The passwords do not match";
			return false;
		}
		if(registerPassword.Length < 5){
			registerText = "Your password must be five characters or more in length";
			return false;
		}
		registerText = string.Empty;
		
		if(registerName == string.Empty ||
			registerPassword == string.Empty ||
			retypePassword == string.Empty ||
			registerEmail == string.Empty){
			registerText = "Please complete all of the fields";
			return false;
		}
		
		
		registerText = string.Empty;
		return true;
	}
}

/*
 * On start, fetches a UID from the server with a GET and waits 5 more seconds. It then logs either
 * the error or the reply, and shows the reply text in the GUIText attached to the same object.
 */
using System;
using UnityEngine;
using System.Collections;

[System.Serializable]
public class facebookUID : MonoBehaviour {
    private string facebookLoginUrl = "http://www.racing-server.example/facebook/get_oauth_uid.php";
    
	//-----------------------------------------
	// Initialize
	//-----------------------------------------
	public virtual void Start(){
		StartCoroutine(facebookLogin());
    }

    //-----------------------------------------
    // Facebook OAuth
    //-----------------------------------------
    public virtual IEnumerator facebookLogin()
    {
        WWW httpPost = new WWW(facebookLoginUrl);
        yield return httpPost;
		yield return new WaitForSeconds (5);
		
		if(!String.IsNullOrEmpty(httpPost.error)) {
            Debug.Log("FB Error: " + httpPost.error);
        }else{
            Debug.Log("Facebook UID:" + httpPost.text);
        }
		
		// Runs whether or not the request failed, so after an error the label shows whatever text
		// the response holds.
		guiText.text = httpPost.text;
        
    }
}

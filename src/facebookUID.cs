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
        string wwwPost_url = facebookLoginUrl;
        WWW httpPost = new WWW(wwwPost_url);
        yield return httpPost;
		yield return new WaitForSeconds (5);
		
		if(!String.IsNullOrEmpty(httpPost.error)) {
            Debug.Log("FB Error: " + httpPost.error);
        }else{
            Debug.Log("Facebook UID:" + httpPost.text);
        }
		
		guiText.text = httpPost.text;
        
    }
}

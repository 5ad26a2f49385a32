/*
 * Each time the object is enabled, it sets which menu texts are visible, hiding toHide and then
 * showing toShow. It then fills in labels from PlayerPrefs: the player name, a logout prompt, and
 * the quit text.
 */
using UnityEngine;

[System.Serializable]
public class TextDisplayInitialiser : MonoBehaviour
{
    // Text Display Initialiser Class
    public Transform[] toHide;
    public Transform[] toShow;
    public GameObject playerLabel;
    public GameObject logoutLabel;
    public GameObject quitLabel;

    public virtual void OnEnable()
    {
        for (int i = 0; i < toHide.Length; i++) toHide[i].renderer.enabled = false;
        for (int i = 0; i < toShow.Length; i++) toShow[i].renderer.enabled = true;
        ((TextMesh)playerLabel.GetComponent(typeof(TextMesh))).text = PlayerPrefs.GetString("playerName");
        // Only playerID 1 gets the register prompt. Any other value, including the 0 written at
        // logout, gets the logout text.
        if (PlayerPrefs.GetInt("playerID") == 1) ((TextMesh)logoutLabel.GetComponent(typeof(TextMesh))).text = "please register";
        else ((TextMesh)logoutLabel.GetComponent(typeof(TextMesh))).text = "logout or change user";
        // Blanks the quit label when running in the web player.
        if (Application.isWebPlayer == true) ((TextMesh)quitLabel.GetComponent(typeof(TextMesh))).text = string.Empty;
    }

    public virtual void Main()
    {
    }
}

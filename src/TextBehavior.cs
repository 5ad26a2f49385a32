/*
 * Makes a 3D text object act as a menu button. It turns green while the mouse is over it and white
 * again when the mouse leaves. On mouse release it runs the action for each flag set in the
 * inspector, and selections are passed between scenes through PlayerPrefs. The flags are checked
 * one after another, so one object can both store a choice and act on it.
 */
using UnityEngine;

[System.Serializable]
public class TextBehavior : MonoBehaviour
{
    // Text Behavior Class
    public bool is_QuitButton = false;
    public bool is_CreditsButton = false;
    public bool is_HighScoreButton = false;
    public bool is_SepangButton = false;
    public bool is_ShahAlamButton = false;
    public bool is_FazendaButton = false;
    public bool is_PracticeButton = false;
    public bool is_DemoButton = false;
    public bool is_BeginnerButton = false;
    public bool is_ProButton = false;
    public bool is_InterButton = false;
    public bool is_ExpertButton = false;
    public bool is_StartButton = false;
    public bool is_MainMenuButton = false;
    public bool is_LogoutButton = false;
    public bool is_RestartButton = false;

    public virtual void OnMouseEnter()
    {
        renderer.material.color = Color.green;
    }

    public virtual void OnMouseExit()
    {
        renderer.material.color = Color.white;
    }

    public virtual void OnMouseUp()
    {
        if (is_QuitButton == true) Application.Quit();
        // Scene 0 is the main menu; restart reloads the scene that is currently loaded.
        if (is_MainMenuButton == true) Application.LoadLevel(0);
        if (is_RestartButton == true) Application.LoadLevel(Application.loadedLevel);

        if (is_CreditsButton == true)
        {
        };

        if (is_HighScoreButton == true)
        {
        };

        // Each track button stores a trackID and a direction. Sepang alone uses direction 2.
        if (is_SepangButton == true)
        {
            PlayerPrefs.SetInt("trackID", 1);
            PlayerPrefs.SetInt("trackDirection", 2);
        };

        if (is_ShahAlamButton == true)
        {
            PlayerPrefs.SetInt("trackID", 2);
            PlayerPrefs.SetInt("trackDirection", 1);
        };

        if (is_FazendaButton == true)
        {
            PlayerPrefs.SetInt("trackID", 3);
            PlayerPrefs.SetInt("trackDirection", 1);
        };

        // Mode and kart class are only written to PlayerPrefs here; reading them is left to the
        // loaded scene.
        if (is_PracticeButton == true) PlayerPrefs.SetInt("trackMode", 2);
        if (is_DemoButton == true) PlayerPrefs.SetInt("trackMode", 1);
        if (is_BeginnerButton == true) PlayerPrefs.SetInt("kartClass", 1);
        if (is_ProButton == true) PlayerPrefs.SetInt("kartClass", 3);

        // Maps the saved trackID to a scene index: 1 loads scene 2, 2 loads 3, and 3 loads 4. Any
        // other value, such as an unset key read as 0, loads nothing. Because this check comes
        // after the track checks, a button that is both a track and start loads the track it just
        // stored.
        if (is_StartButton == true)
        {
            if (PlayerPrefs.GetInt("trackID") == 1) Application.LoadLevel(2);
            if (PlayerPrefs.GetInt("trackID") == 2) Application.LoadLevel(3);
            if (PlayerPrefs.GetInt("trackID") == 3) Application.LoadLevel(4);
        };

        // Clears the stored credentials and sets playerID to 0, then reloads the scene so labels
        // are rebuilt from the cleared values.
        if (is_LogoutButton == true)
        {
            PlayerPrefs.SetString("playerName", string.Empty);
            PlayerPrefs.SetString("playerPassword", string.Empty);
            PlayerPrefs.SetInt("playerID", 0);
            Application.LoadLevel(Application.loadedLevel);
        };
    }

    public virtual void Main()
    {
    }
}

/*
 * Builds the menu scene based on whether a player ID is saved in PlayerPrefs. With no ID, it
 * creates a registration form. Otherwise it creates the game menu, a stone and two display karts
 * at their marker transforms. Two query addresses are stored when the component is constructed.
 */
using System;
using UnityEngine;

[Serializable]
public class MenuController : MonoBehaviour
{
    private string facebookLoginUrl;

    private string facebookOauthQuery;

    public Transform registerForm;

    public Transform gameMenu;

    public Transform gameMenuPosition;

    public Transform gameStone;

    public Transform gameStonePosition;

    public Transform kartA;

    public Transform kartAPosition;

    public Transform kartB;

    public Transform kartBPosition;

    private Transform gameMenuObject;

    private Transform registerFormObject;

    public MenuController()
    {
        facebookLoginUrl = "http://www.game-portal.example/facebook/get_oauth_uid.php";
        facebookOauthQuery = "http://www.game-portal.example/facebook/get_player_by_oauth.php";
    }

    public virtual void Start()
    {
        // A stored playerID of 0, which is also what GetInt returns when the key is missing,
        // counts as not registered. In that case only the form is created, at this object's own
        // position.
        if ((PlayerPrefs.GetInt("playerID") == 0) ||
            Boo.Lang.Runtime.RuntimeServices.EqualityOperator(PlayerPrefs.GetInt("playerID"), string.Empty))
        {
            registerFormObject = (Transform) UnityEngine.Object.Instantiate(registerForm, transform.position, transform.rotation);
        }
        else
        {
            gameMenuObject = (Transform) UnityEngine.Object.Instantiate(gameMenu, gameMenuPosition.position, gameMenuPosition.rotation);
            // The prefab fields are overwritten with their spawned copies, so after Start these
            // fields hold the scene instances rather than the prefabs.
            gameStone = (Transform) UnityEngine.Object.Instantiate(gameStone, gameStonePosition.position, gameStonePosition.rotation);
            kartA = (Transform) UnityEngine.Object.Instantiate(kartA, kartAPosition.position, kartAPosition.rotation);
            kartB = (Transform) UnityEngine.Object.Instantiate(kartB, kartBPosition.position, kartBPosition.rotation);
        }
    }

    public virtual void Update()
    {
    }
}

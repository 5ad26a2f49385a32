/*
 * On mouse release, hides every renderer in toHide and then shows every renderer in toShow.
 */
using UnityEngine;

[System.Serializable]
public class TextDisplayController : MonoBehaviour
{
    // Text Display Controller CLass
    public Transform[] toHide;
    public Transform[] toShow;
    public virtual void OnMouseUp()
    {
        for (int i = 0; i < toHide.Length; i++) toHide[i].renderer.enabled = false;
        // Showing runs last, so a transform listed in both arrays ends up visible.
        for (int i = 0; i < toShow.Length; i++) toShow[i].renderer.enabled = true;
    }

    public virtual void Main()
    {
    }
}

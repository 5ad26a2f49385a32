using UnityEngine;

[System.Serializable]
public class textColourYellow : MonoBehaviour
{
    // Text Colour Class Behaviour (Yellow)
    public virtual void Start()
    {
        // Set once at start; hovering with TextBehavior on this object leaves it white.
        renderer.material.color = Color.yellow;
    }

    public virtual void Main()
    {
    }
}

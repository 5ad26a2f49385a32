using UnityEngine;

[System.Serializable]
public class textColour : MonoBehaviour
{
    // Text Colour Class Behaviour (Green)
    public virtual void Start()
    {
        // Set once at start; hovering with TextBehavior on this object leaves it white.
        renderer.material.color = Color.green;
    }

    public virtual void Main()
    {
    }
}

/*
 * Each frame copies displayText, which StartFinishLine sets to a formatted lap time or INVALID
 * LAP, into this GUIText.
 */
using Boo.Lang.Runtime;
using System;
using UnityEngine;

[Serializable]
public class LastLapTime : MonoBehaviour
{
    public string displayText;

    public virtual void Update()
    {
        this.guiText.material.color = Color.black;
        this.guiText.text = displayText;
    }

    public virtual void Main() {}
}

/*
 * Shows the lap count string on a GUIText in black, padded to two characters inside brackets.
 */
using Boo.Lang.Runtime;
using System;
using UnityEngine;

[Serializable]
public class LapCounter : MonoBehaviour
{
    public string LapCount;

    public virtual void Update()
    {
        // A one-digit count gains a leading space, so "7" renders as "[ 7]", and an empty string
        // renders as "[  ]".
        if (RuntimeServices.EqualityOperator(LapCount.Length, 1))
            LapCount = RuntimeServices.op_Addition(" ", LapCount);
        if (RuntimeServices.EqualityOperator(LapCount.Length, 0))
            LapCount = "  ";
        this.guiText.material.color = Color.black;
        this.guiText.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition("[", LapCount), "]"); 
    }

    public virtual void Main() {}
}

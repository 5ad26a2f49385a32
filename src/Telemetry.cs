/*
 * Shows the vehicle's rigidbody speed each frame as a green whole number.
 */
using Boo.Lang.Runtime;
using System;
using UnityEngine;

[Serializable]
public class Telemetry : MonoBehaviour
{
    public Transform vehicle;

    public virtual void Update()
    {
        // Multiplying by 3.6 turns metres per second into km/h, so 25 m/s shows as 90.
        string text = Mathf.RoundToInt(vehicle.rigidbody.velocity.magnitude * 3.6f).ToString();
        this.guiText.material.color = Color.green;
        this.guiText.text = text;
    }

    public virtual void Main() {}
}

/*
 * Turns the wheel about local forward opposite the horizontal input, so full right (1) gives -90
 * degrees.
 */
using UnityEngine;

public class SteeringWheel : MonoBehaviour {
	
	// The steering wheel stuff
	void Update() {
		
		int wheelAngle = (int)(Input.GetAxis("Horizontal") * -1 * 90);
		
		transform.localRotation = Quaternion.AngleAxis(wheelAngle, Vector3.forward);
		
	}
	
}

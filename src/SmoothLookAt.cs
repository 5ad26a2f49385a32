using UnityEngine;

[System.Serializable]
public class SmoothLookAt : MonoBehaviour
{
	public Transform target;
	private float damping = 6.0f;

	public virtual void LateUpdate()
	{
		if (target)
		{
			// Turns a little each frame toward the target rather than snapping to it.
			Quaternion rotation = Quaternion.LookRotation(target.position - transform.position);
			transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * damping);
		}
	}
}

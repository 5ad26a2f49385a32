/*
 * Plays a crash sound when this body hits something, louder for faster and more head-on impacts.
 * Main looks up the SoundController on the root object and the Car on this object.
 */
using UnityEngine;


[System.Serializable]
public class CrashingController : MonoBehaviour
{
    // Crashing Controller Class
    public SoundController sound;
    private Car car;

    public virtual void OnCollisionEnter(Collision collInfo)
    {
        if (enabled && collInfo.contacts.Length > 0)
        {
            float volume = Mathf.Clamp01(collInfo.relativeVelocity.magnitude * 0.08f);
            volume *= Mathf.Clamp01(0.3f + Mathf.Abs(Vector3.Dot(collInfo.relativeVelocity.normalized, collInfo.contacts[0].normal)));
            // Remaps to 0.5–1. Example: speed 10 gives 0.8, a head-on hit gives factor 1, so 0.8
            // becomes 0.9.
            volume = (volume * 0.5f) + 0.5f;
            sound.StartCoroutine(sound.Crash(volume));
        };
    }

    public virtual void Main()
    {
        sound = (SoundController)transform.root.GetComponent(typeof(SoundController));
        car = (Car)transform.GetComponent(typeof(Car));
    }
}

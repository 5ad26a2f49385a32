using UnityEngine;
using System.Collections;

[System.Serializable]
public class SoundController : MonoBehaviour
{
	/// <summary>
	/// Plays the crash clip of this kart's AudioSource at the volume the crash gives.
	/// </summary>
	public IEnumerator Crash(float volume)
	{
		audio.volume = volume;
		audio.Play();
		yield break;
	}
}

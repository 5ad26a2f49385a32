/*
 * Each frame, shows BestLapTimeText (set by Lap_Timer at start) as black GUI text.
 */
using System;
using UnityEngine;
[Serializable]
public class BestLapTime : UnityEngine.MonoBehaviour
{
	public string BestLapTimeText = null;
	public void Update()
	{
		this.guiText.material.color = Color.black;
		this.guiText.text = BestLapTimeText;

	}
}

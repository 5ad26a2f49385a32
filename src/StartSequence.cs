/*
 * Runs the start countdown. It stops every player and AI car, shows "Get ready" for 8 seconds and
 * "Get set" for 2, then shows "Go !!", sounds the air horn and re-enables the cars. One second
 * later it clears the text, so the whole sequence lasts 11 seconds.
 */
using System;
using UnityEngine;
using System.Collections;
[Serializable]
public class StartSequence : UnityEngine.MonoBehaviour
{
	public UnityEngine.Transform AirhornSource = null;
	public StartSequence()
	{
	}

	public IEnumerator Start()
	{
		// Freezes every AI and player car found at the start, so no kart can move during the
		// countdown.
		AICar_Script[] aiCars = (AICar_Script[])GameObject.FindObjectsOfType(typeof(AICar_Script));
		int i;
		for (i = 0; i < aiCars.Length; i = i+1)
		{
			aiCars[i].enabled = false;
		}
		Car[] playerCars = (Car[])GameObject.FindObjectsOfType(typeof(Car));
		int j;
		for (j = 0; j < playerCars.Length; j = j+1)
		{
			playerCars[j].enabled = false;
		}
		this.guiText.text = "Get ready";
		this.guiText.material.color = Color.red;
		yield return new WaitForSeconds(8f);
		this.guiText.text = "Get set";
		this.guiText.material.color = Color.yellow;
		yield return new WaitForSeconds(2f);
		this.guiText.text = "Go !!";
		this.guiText.material.color = Color.green;
		//play an air horn to signal the start of the race.
		AirhornSource.audio.Play();
		// Looks the cars up again instead of reusing the first lists, so every Car and
		// AICar_Script present at "Go" is re-enabled.
		playerCars = (Car[])GameObject.FindObjectsOfType(typeof(Car));
		int k;
		for (k = 0; k < playerCars.Length; k = k+1)
		{
			playerCars[k].enabled = true;
		}
		aiCars = (AICar_Script[])GameObject.FindObjectsOfType(typeof(AICar_Script));
		int l;
		for (l = 0; l < aiCars.Length; l = l+1)
		{
			aiCars[l].enabled = true;
		}
		yield return new WaitForSeconds(1f);
		this.guiText.text = string.Empty;
	}
}

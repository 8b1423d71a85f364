/*
 * Logs a line when registered, and when F12 is pressed while Left Control is held, logs a debug
 * message.
 */
using UnityEngine;
using Melvezo;

public class BraratecDevModule : Module
{
	public override void OnRegistered()
	{
		Debug.Log("DevModule.OnRegistered(): ");
	}
	[Handler(KeyCode.F12)]
	private void Handler(InputModule.KeyDowned msg)
	{
		var isAltPressed = Input.GetKey(KeyCode.LeftControl);	// On Mac, it's 'Command'
		if (isAltPressed == false) { return; }
		
		Debug.Log("Debug Key");
	}
}

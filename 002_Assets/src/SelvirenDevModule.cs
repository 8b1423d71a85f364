using UnityEngine;
using Melvezo;

/// <summary>
/// 각자만의 디버그용 모듈을 만들어서 활용할 수 있음.
/// 예제로서 F12 Key로 작동함.
/// </summary>
public class SelvirenDevModule : Module
{
	public override void OnRegistered()
	{
	}
	[Handler(KeyCode.F12)]
	private void Handler(InputModule.KeyDowned msg)
	{
		var isAltPressed = Input.GetKey(KeyCode.LeftControl);	// On Mac, it's 'Command'
		// Nothing happens unless left Control is held together with F12.
		if (isAltPressed == false) { return; }
		
		Debug.Log("My Debug Key");
	}
}

/*
 * Makes a 3D assist report the GameObject of a DuelScene.Character found on this object or a
 * parent. If no such Character exists, it falls back to the base class's choice.
 */
using UnityEngine;

namespace ClientMV.UI
{
	[AddComponentMenu("MV/UI/CharacterUIAssistant")]
	public class CharacterUIAssistant : UI3DAssistant
	{

		protected override GameObject GetGameObject()
		{
			var character = gameObject.GetComponentInParent<DuelScene.Character>();
			if (character != null)
				return character.gameObject;
			return base.GetGameObject();
		}
	}

}

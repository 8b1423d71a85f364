/*
 * Declares two empty message types derived from Melvezo.MessageBase that carry no data.
 */
using UnityEngine;


namespace ClientMV.DuelScene
{
	internal class AllOutAttackHideHUDMessage : Melvezo.MessageBase
	{
	}

	internal class AllOutAttackShowHUDMessage : Melvezo.MessageBase
	{
	}

}

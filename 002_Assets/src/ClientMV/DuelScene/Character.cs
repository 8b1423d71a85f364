using Melvezo;
using UnityEngine;

namespace ClientMV.DuelScene
{
	/// <summary>
	/// 対戦画面のスロットに置かれるキャラクター表示（EvtaRel.Duel.Character のビュー）
	/// </summary>
	public class Character : MonoBehaviour
	{
		#region SubClass
		public enum GradientType
		{
			None,
			Enemy,
			Attackable,
			Unreachable,
			Exhausted,
		}
		#endregion

		[SceneObject("./Figure")]
		[HideInInspector]
		public Transform FigureTransform;

		[SceneObject("./Figure/Image")]
		[HideInInspector]
		public Transform FigureImageTransform;

		[SceneObject("./Billboard")]
		[HideInInspector]
		public Transform BillboardTransform;

		public EvtaRel.CardDesc Card { get; private set; }

		public bool IsAppear { get; private set; }

		public bool IsSelected { get; private set; }

		public bool HasCombatInfo { get; private set; }

		public int SortingOrder { get; set; }

		public void Initialize(EvtaRel.CardDesc card)
		{
			Card = card;
			IsAppear = true;
			IsSelected = false;
			HasCombatInfo = false;
		}

		public void TurnOnSelectedGlow()
		{
			IsSelected = true;
		}

		public void TurnOffSelectedGlow()
		{
			IsSelected = false;
		}

		public void DisableCombatInfo()
		{
			HasCombatInfo = false;
		}

		public void PlayDisappearance(bool playPresentation)
		{
			IsAppear = false;
			IsSelected = false;
			HasCombatInfo = false;
		}
	}
}

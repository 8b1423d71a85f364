using Melvezo;
using UnityEngine;

namespace ClientMV.DuelScene
{
	/// <summary>
	/// 対戦画面のスロットに置かれるキャラクター表示（EvtaRel.Duel.Character のビュー）
	/// </summary>
	public partial class Character : MonoBehaviour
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

		public EvtaRel.CardDesc Card { get; set; }

		/// <summary>
		/// 置かれているスロット（Slot.Link / Unlink が設定する）
		/// </summary>
		public Slot Slot { get; set; }

		public bool IsSelected { get; private set; }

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
			// 戦闘予測（攻撃力・HP の変化）の表示を消す。表示のみで保持する状態はない
		}

		public void PlayDisappearance(bool playPresentation)
		{
			IsSelected = false;
			gameObject.SetActive(false);
		}
	}
}

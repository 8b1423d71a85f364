using DG.Tweening;
using UnityEngine;

namespace ClientMV.DuelScene
{
	/// <summary>
	/// Character の浮遊表示: フィギュアを上下に動かし、浮いているかどうかを持つ
	/// </summary>
	public partial class Character
	{
		/// <summary>
		/// 浮いている状態か（浮かせた演出が戻すときに見る）
		/// </summary>
		public bool IsFloating { get; set; }

		/// <summary>
		/// フィギュアを distance だけ上に（負なら下に）duration かけて動かす
		/// </summary>
		public Tweener BounceUp(float duration, float distance, Ease ease)
		{
			return FigureTransform.DOLocalMoveY(FigureTransform.localPosition.y + distance, duration).SetEase(ease);
		}
	}
}

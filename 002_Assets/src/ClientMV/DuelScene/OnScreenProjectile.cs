/*
 * A projectile that flies over a screen canvas along a quadratic Bézier curve. Fire stores the
 * side and the size of the bend, and MakePath reads them to place the control point. The flight
 * runs as a tween from 0 to 1 that ends by calling onArrive and then Despawn.
 */
using System;
using UnityEngine;
using DG.Tweening;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	/// <summary>
	/// 화면 캔버스 위를 날아가는 투사체 (자원 조각 등).
	/// isLeft 가 있으면 진행 방향의 왼쪽/오른쪽으로 magnitude 만큼 휘어 날아가고, 없으면 곧게 날아갑니다.
	/// </summary>
	public class OnScreenProjectile : BaseProjectile
	{
		bool? isLeft;
		float? magnitude;

		public OnScreenProjectile(ProjectileType type) : base(type)
		{
		}

		public void Fire(Canvas canvas, Vector3 fromPosition, Vector3 toPosition, Action onArrive, bool? isLeft, float? magnitude = null)
		{
			this.isLeft = isLeft;
			this.magnitude = magnitude;
			Fire(canvas.transform, fromPosition, toPosition, onArrive);
		}

		protected override void MakePath(GameObject obj, Vector3 fromPosition, Vector3 toPosition, Action onArrive, float duration)
		{
			var control = (fromPosition + toPosition) * 0.5f;
			if (isLeft.HasValue)
			{
				var direction = toPosition - fromPosition;
				// Half of the direction rotated 90 degrees counter-clockwise. From (0,0) to
				// (100,0), this gives (0,50), so a left flight with no magnitude has its control
				// point at (50,50) and passes (50,25) at its middle.
				var left = new Vector3(-direction.y, direction.x, 0f) * 0.5f;
				control += left * (isLeft.Value ? 1f : -1f) * (magnitude ?? 1f);
			}

			obj.transform.position = fromPosition;
			var progress = 0f;
			// The tween drives only progress; each update places the object on the curve, and
			// InQuad makes it start slowly and speed up.
			var tweener = DOTween.To(() => progress, value =>
			{
				progress = value;
				var rest = 1f - value;
				obj.transform.position = fromPosition * (rest * rest) + control * (2f * rest * value) + toPosition * (value * value);
			}, 1f, duration).SetEase(Ease.InQuad);
			tweener.OnComplete(() =>
			{
				onArrive?.Invoke();
				Despawn();
			});
			Holder.Add(tweener);
		}
	}
}

/*
 * Scrolls a text string endlessly across a viewport. Init sets the string and destroys old copies,
 * Play starts a looping coroutine, and Stop cancels it and returns copies to a queue pool under
 * poolRoot. The coroutine builds a chain of sample copies spaced by text width plus 50 units,
 * enough to span the viewport plus one more, and tweens the chain linearly. After the first pass,
 * each loop starts one copy-step back, so the chain appears to move without a break.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Melvezo;
using ClientMV.Localization;
using IxmeZa;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
	public class FlowText : MVUIPartBehaviour
	{
		public enum Direction
		{
			RightToLeft,
			LeftToRight,
		}

		[SerializeField] private RectTransform viewport;
		[SerializeField] private Transform poolRoot;
		[SerializeField] private RectTransform sample;
		[SerializeField] private Direction direction;
		[SerializeField] private float speed = 1f;

		private Queue<RectTransform> textPool = new Queue<RectTransform>();
		private Chore flowChore;

		private string textValue;
		private int space = 50;

		private RectTransform text;

		protected override void Awake()
		{
			base.Awake();

			sample.GetComponent<Text>().CheckDefaultFont().text = string.Empty;
			this.viewport.pivot.Set(0.5f, 0.5f);

			this.flowChore = Chore.Create(this.IFlowText);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			this.Stop();
		}

		public void Init(string text)
		{
			this.textValue = text;
			sample.GetComponent<Text>().CheckDefaultFont().text = text;

			foreach (var t in this.viewport.GetComponentsInChildren<Text>())
			{
				if (t != null && t.gameObject != null)
				{
					t.gameObject.DestroySelf();
				}
			}

			while (this.textPool.Count > 0)
			{
				var textObject = this.textPool.Dequeue();
				if (textObject != null && textObject.gameObject != null)
				{
					textObject.gameObject.DestroySelf();
				}
			}

			switch (this.direction)
			{
				case Direction.RightToLeft:
					this.sample.pivot.Set(0f, 0.5f);
					break;
				case Direction.LeftToRight:
					this.sample.pivot.Set(1f, 0.5f);
					break;
			}
		}

		public void Play()
		{
			// Play does nothing until Init has supplied non-empty text.
			if (this.textValue.IsNullOrEmpty())
			{
				return;
			}

			// Stopping first despawns any earlier chain, so a restart does not stack a second
			// chain or tween.
			this.Stop();
			this.flowChore.Execute();
		}

		public void Stop()
		{
			this.flowChore.Cancel();
			// GetComponentsInChildren also finds copies nested under the head, so each copy's
			// tween is killed and each copy returns to the pool. Clearing text makes the next pass
			// rebuild the chain.
			foreach (var t in this.viewport.GetComponentsInChildren<Text>())
			{
				ActiveTweenPool.Instance.Kill(t.GetHashCode(), false);
				this.Despawn(t.rectTransform);
			}
			this.text = null;
		}

		private IEnumerator IFlowText()
		{
			while (true)
			{
				var isFirst = this.text == null;
				var textWidth = this.sample.GetComponent<Text>().preferredWidth;
				var viewWidth = this.viewport.rect.width;
				// For example, a 500-wide viewport and 120-wide text give ceil(4.17) + 1 = 6
				// children plus the head.
				var spawnCount = Mathf.Ceil(viewWidth / textWidth) + 1;

				if (isFirst)
				{
					this.text = this.Spawn();
					for (int i = 0; i < spawnCount; i++)
					{
						var sub = this.Spawn();
						sub.SetParent(this.text);

						var localPosition = sub.localPosition;
						// Child i sits (i + 1) * (width + space) from the head, so with width 120
						// the children sit at 170, 340, and so on.
						localPosition = localPosition.OverrideX((i + 1) * (textWidth + this.space));
						sub.localPosition = localPosition;
					}
				}

				var dir = this.direction == Direction.RightToLeft ? -1 : 1;
				float cx;
				float tx;

				if (isFirst)
				{
					// The first pass starts half a viewport width on the side the text comes from.
					// Later passes run from the (n−1)-th step offset to the n-th, so each pass
					// moves exactly one copy-step and then snaps back.
					cx = this.viewport.rect.width * -0.5f * dir;
					tx = (this.viewport.rect.width * 0.5f - viewWidth + (textWidth * (spawnCount + 1)) + (this.space * (spawnCount + 1))) * dir;
				}
				else
				{
					cx = (this.viewport.rect.width * 0.5f - viewWidth + (textWidth * (spawnCount - 1)) + (this.space * (spawnCount - 1))) * dir;
					tx = (this.viewport.rect.width * 0.5f - viewWidth + (textWidth * (spawnCount)) + (this.space * (spawnCount))) * dir;
				}

				// The duration is proportional to the distance, at 100 units per second when speed
				// is 1. A 170-unit step takes 1.7 seconds.
				var duration = Mathf.Abs(cx - tx) * 0.01f / this.speed;

				this.text.localPosition = new Vector3(cx, 0f, 0f);

				ActiveTweenPool.Instance.Kill(this.text.GetHashCode(), false);
				// The tween is stored in ActiveTweenPool under the head's hash code, so a rerun of
				// the loop can kill it by the same key.
				ActiveTweenPool.Instance.Add(this.text.GetHashCode(), this.text.DOLocalMoveX(tx, duration, false).SetEase(Ease.Linear).Play());

				// The loop waits for the tween to finish before setting up the next pass.
				yield return WaitFor.Seconds(duration);
			}
		}

		private RectTransform Spawn()
		{
			RectTransform result = null;
			// Queue entries that compare equal to null are skipped. A new instance is made only
			// when the pool yields nothing usable.
			while (result == null && this.textPool.Count > 0)
			{
				result = this.textPool.Dequeue();
			}

			if (result == null)
			{
				result = Instantiate(this.sample, this.viewport);
			}

			result.SetParent(this.viewport);
			result.gameObject.SetActive(true);

			return result;
		}

		private void Despawn(RectTransform text)
		{
			this.textPool.Enqueue(text);
			text.SetParent(this.poolRoot);
			text.gameObject.SetActive(false);
		}
	}
}

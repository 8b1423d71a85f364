/*
 * A horizontal ScrollRect that snaps to fixed-width pages instead of scrolling freely. Pages are
 * added as children of the content, and each one raises the page count. MovePage clamps a 1-based
 * index and tweens or sets the content's x so that page is centred, then raises onIndexChanged.
 * Dragging stops any running tween and tracks a velocity that Update decays. When the drag ends,
 * that velocity and the offset from the current page decide whether to turn a page or snap back.
 */
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using ClientMV.Sound;

namespace ClientMV.UI.SpecialMission
{
	class SpecialMissionScrollRect : ScrollRect
	{
		[System.Serializable]
		public class ScrollRectIntEvent : UnityEvent<int> { }

		private ScrollRectIntEvent _onIndexChanged = new ScrollRectIntEvent();

		public ScrollRectIntEvent onIndexChanged
		{
			get { return _onIndexChanged; }
			set { _onIndexChanged = value; }
		}

		/// <summary>
		/// Width of one page in content units, which can be replaced through Init.
		/// </summary>
		float scrollWidth = 720f;
		int minPageIndex = 1;
		/// <summary>
		/// Pages are 1-based, so this equals the number of pages added.
		/// </summary>
		int maxPageIndex = 0;
		int curPageIndex = 0;
		float curPositionX = 0f;

		float prevPositionX;
		float velocityX;
		public int MaxPageIndex { get { return maxPageIndex; } }
		public int MinPageIndex { get { return minPageIndex; } }
		public Tweener ScrollTween { get; set; }

		protected override void Awake()
		{
			base.Awake();
			// Inertia is off and movement is clamped because the snap logic here does its own
			// settling.
			this.movementType = MovementType.Clamped;
			this.inertia = false;
		}

		public void Init(float scrollWidth = 720f)
		{
			this.scrollWidth = scrollWidth;
		}

		private void Update()
		{
			if (Mathf.Abs(velocityX) > 20f)
			{
				float deltaTime = Time.unscaledDeltaTime;
				// Decays the drag velocity with the base class's decelerationRate per second of
				// unscaled time. Once it falls to 20 or below it is zeroed.
				velocityX *= Mathf.Pow(decelerationRate, deltaTime);
			}
			else if (velocityX != 0f)
			{
				velocityX = 0f;
			}
		}

		public void AddPage(GameObject page)
		{
			page.transform.SetParent(content, false);
			maxPageIndex++;
			horizontalNormalizedPosition = 0f;
		}

		public void MovePrev()
		{
			SoundModule.PlayUISound(UISound.Click, null);
			MovePage(curPageIndex - 1, 0.5f);
		}

		public void MoveNext()
		{
			SoundModule.PlayUISound(UISound.Click, null);
			MovePage(curPageIndex + 1, 0.5f);
		}

		public void MovePage(int index, float durationSec = 0.5f)
		{
			// The requested index is saved before clamping.
			PlayerPrefs.SetInt("SpecialMission_PreviousPageIndex", index);
			curPageIndex = Mathf.Clamp(index, minPageIndex, MaxPageIndex);
			// This is the x that centres the page. For example, with a width of 720 and page 2 it
			// is -(720 + 360) = -1080.
			curPositionX = ((curPageIndex - 1) * scrollWidth + (scrollWidth * 0.5f)) * -1;
			if (durationSec > 0)
			{
				ScrollTween = content.DOLocalMoveX(curPositionX, durationSec).SetEase(Ease.OutCirc);
			}
			else
			{
				Vector3 pos = content.localPosition;
				pos.x = curPositionX;
				content.localPosition = pos;
			}

			_onIndexChanged.Invoke(curPageIndex);
		}

		public override void OnDrag(PointerEventData eventData)
		{
			base.OnDrag(eventData);
			StopTweener();

			float deltaTime = Time.unscaledDeltaTime;
			// Velocity is in units per second from the last frame's content movement. A positive
			// value means the content moved right.
			velocityX = (content.anchoredPosition.x - prevPositionX) / deltaTime;
			prevPositionX = content.anchoredPosition.x;
		}

		public override void OnBeginDrag(PointerEventData eventData)
		{
			base.OnBeginDrag(eventData);
			StopTweener();
			velocityX = 0f;
		}

		public override void OnEndDrag(PointerEventData eventData)
		{
			base.OnEndDrag(eventData);
			StopTweener();
			// A positive value means the content was dragged left of the current page, towards the
			// next one.
			float deltaX = curPositionX - content.localPosition.x;
			// An offset of more than 100 units turns the page. Failing that, a flick faster than
			// 200 units per second does. Otherwise the content snaps back to the same page in 0.2
			// seconds.
			if (Mathf.Abs(deltaX) > 100)
			{
				if (deltaX > 0)
				{
					MovePage(curPageIndex + 1, 0.5f);
				}
				else
				{
					MovePage(curPageIndex - 1, 0.5f);
				}
			}
			else if (Mathf.Abs(velocityX) > 200)
			{
				if (velocityX > 0)
				{
					MovePage(curPageIndex - 1, 0.5f);
				}
				else
				{
					MovePage(curPageIndex + 1, 0.5f);
				}
			}
			else
			{
				MovePage(curPageIndex, 0.2f);
			}

			velocityX = 0f;
		}

		public override void StopMovement()
		{
			base.StopMovement();
			StopTweener();
			velocityX = 0f;
		}

		void StopTweener()
		{
			if (ScrollTween != null)
			{
				// Kill(false) stops the tween where it is without jumping it to its end position.
				ScrollTween.Kill(false);
			}
		}
	}
}

/*
 * Keeps a lookup table of screen-transition effects, one EffectData per EffectType, each holding
 * timing, starting colours and DOTween callbacks that animate two RawImages, the previous and the
 * next screen. The table is built once in the constructor and read through GetData, which also
 * resolves Random to a concrete type. Sequential effects supply BeginTransitIn and
 * BeginTransitOut, each fading one image. Cross effects supply BeginTransit, which animates both
 * images at once and reports through onUpdate and onComplete. Slide effects reshape the target
 * image by giving its SceneTransitionMesh a vertex-building callback.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using ClientMV.UI;
using Melvezo;

namespace ClientMV.Presentation
{
	public class Transition : Singleton<Transition>
	{
		public enum TimingType
		{
			Sequential,
			Cross
		}

		public enum EffectType
		{
			None, SimpleFade, SimpleCrossFade, SimpleMoveLeft, SimpleMoveRight, SimpleMoveTop, SimpleMoveBottom, SlideDown, SlideUp, SlideLeft, SlideRight, VerticalOut, BoxOut, BoxIn, PageCurl, LongFade, Random
		}

		/// <summary>
		/// initProgress is passed to Tweener.Goto with play enabled, so a transition can start
		/// partway through and then run on.
		/// </summary>
		public delegate void BeginTransitAction(RawImage prevImage, RawImage nextImage, System.Action onUpdate, System.Action onComplete, float initProgress = 0f);

		public class EffectData
		{
			public float Duration;
			public TimingType Timing;
			public Color BgImageInitColor = Color.clear;
			public bool InversePrevNextOrder;
			public Color PrevImageInitColor = Color.clear;
			public Material PrevImageMaterial;
			public Color NextImageInitColor = Color.clear;
			public Material NextImageMaterial;
			public float LoadingIconDelay;

			public bool UseNextImageCapture;

			public System.Action<RawImage, System.Action> BeginTransitIn;
			public System.Action<RawImage, System.Action> BeginTransitOut;
			public BeginTransitAction BeginTransit;

			public System.Action<RawImage, RawImage, Vector2> OnTouchBegin;
			public System.Action<RawImage, RawImage, Vector2, System.Action> OnTouchTracking;
			public System.Action<RawImage, RawImage, System.Action<bool>> OnTouchReleased;

			public float CurrentProgress { get; set; }
		}

		public EffectType TransitionType;

		/// <summary>
		/// Indexed by (int)EffectType; the None slot holds null, so callers must handle a null
		/// result.
		/// </summary>
		EffectData[] db;

		public Transition()
		{
			InitDB();
		}

		public EffectData GetData(EffectType type)
		{
			if (type == EffectType.Random)
			{
				// The lower bound 0 is None, so a random draw can also return the null None entry.
				type = (EffectType)Melvezo.RandomEx.Random.Next(0, (int)EffectType.Random);
				Debug.Log("Random Transition: " + type);
			}
			return db[(int)type];
		}

		void InitDB()
		{
			// Sized from the enum's value count, which depends on the enum values running from
			// zero without gaps.
			db = new EffectData[System.Enum.GetValues(typeof(EffectType)).Length];

			db[(int)EffectType.None] = null;
			db[(int)EffectType.SimpleFade] = MakeSimpleFade();
			db[(int)EffectType.SimpleCrossFade] = MakeSimpleCrossFade();
			db[(int)EffectType.SimpleMoveLeft] = MakeSimpleMove(new Vector2(-1, 0));
			db[(int)EffectType.SimpleMoveRight] = MakeSimpleMove(new Vector2(1, 0));
			db[(int)EffectType.SimpleMoveTop] = MakeSimpleMove(new Vector2(0, -1));
			db[(int)EffectType.SimpleMoveBottom] = MakeSimpleMove(new Vector2(0, 1));
			// Each function maps progress p to one edge of the quad as a fraction of width or
			// height. Unset edges stay at 0 for left and bottom and 1 for right and top. For
			// SlideDown at p = 0.25, the bottom edge sits at 0.75.
			db[(int)EffectType.SlideDown] = MakeSlide(true, null, null, null, (p) => 1 - p);
			db[(int)EffectType.SlideUp] = MakeSlide(true, null, null, (p) => p, null);
			db[(int)EffectType.SlideLeft] = MakeSlide(true, (p) => 1 - p, null, null, null);
			db[(int)EffectType.SlideRight] = MakeSlide(true, null, (p) => p, null, null);
			db[(int)EffectType.VerticalOut] = MakeSlide(true, (p) => -p * 0.5f + 0.5f, (p) => (p) * 0.5f + 0.5f, null, null);
			// BoxOut at p = 0 puts every edge at 0.5, a zero-area box. At p = 0.5 it spans 0.25 to
			// 0.75, and at p = 1 it fills the rect.
			db[(int)EffectType.BoxOut] = MakeSlide(true, (p) => -p * 0.5f + 0.5f, (p) => (p) * 0.5f + 0.5f, (p) => (p) * 0.5f + 0.5f, (p) => -p * 0.5f + 0.5f);
			// BoxIn shapes the previous image instead: full rect at p = 0, shrinking to the centre
			// point at p = 1.
			db[(int)EffectType.BoxIn] = MakeSlide(false, (p) => (p * 0.5f), (p) => -p * 0.5f + 1, (p) => -p * 0.5f + 1, (p) => (p * 0.5f));
			db[(int)EffectType.PageCurl] = MakePageCurl();

			db[(int)EffectType.LongFade] = MakeLongFade();
		}

		static EffectData MakeSlide(
			bool applyToNext,
			System.Func<float, float> calcLeft = null,
			System.Func<float, float> calcRight = null,
			System.Func<float, float> calcTop = null,
			System.Func<float, float> calcBottom = null)
		{
			EffectData data = new EffectData();
			data.Timing = TimingType.Cross;
			data.Duration = 0.5f;
			data.BgImageInitColor = Color.white;
			// Set only when the shaped image is the previous one.
			data.InversePrevNextOrder = !applyToNext;
			data.PrevImageInitColor = Color.white;
			data.NextImageInitColor = Color.white;
			data.UseNextImageCapture = applyToNext;

			data.BeginTransit = delegate (RawImage prevImage, RawImage nextImage, System.Action onUpdate, System.Action onComplete, float initProgress)
			{
				RawImage target = applyToNext ? nextImage : prevImage;

				SceneTransitionMesh mesh = target.GetComponent<SceneTransitionMesh>();

				mesh.ModifyMeshAction = (VertexHelper vh, RectTransform rectTr, float progress) =>
				{
					// Triangle indices are offset from the current count so they address the four
					// vertices added below, not any already in vh.
					int startVert = vh.currentVertCount;
					Vector3[] c = new Vector3[4];
					rectTr.GetLocalCorners(c);

					// GetLocalCorners returns bottom-left, top-left, top-right, bottom-right, so
					// c[0] and c[3] give left/bottom and right.
					float left = c[0].x;
					float right = c[3].x;
					float top = c[1].y;
					float bottom = c[0].y;

					float z = c[0].z;

					float w = right - left;
					float h = top - bottom;

					float lLeft = calcLeft != null ? calcLeft(progress) : 0;
					float lRight = calcRight != null ? calcRight(progress) : 1;
					float lTop = calcTop != null ? calcTop(progress) : 1;
					float lBottom = calcBottom != null ? calcBottom(progress) : 0;

					float hy = (c[1].y - c[0].y) * (1 - progress) + c[0].y;
					c[0].y = hy;
					c[3].y = hy;

					// UVs equal the edge fractions, so the texture is cropped to the quad rather
					// than squeezed into it.
					vh.AddVert(new Vector3(lLeft * w + left, lBottom * h + bottom, z), Color.white, new Vector2(lLeft, lBottom));
					vh.AddVert(new Vector3(lLeft * w + left, lTop * h + bottom, z), Color.white, new Vector2(lLeft, lTop));
					vh.AddVert(new Vector3(lRight * w + left, lTop * h + bottom, z), Color.white, new Vector2(lRight, lTop));
					vh.AddVert(new Vector3(lRight * w + left, lBottom * h + bottom, z), Color.white, new Vector2(lRight, lBottom));

					// Two triangles, BL-TL-TR and TR-BR-BL, cover the quad.
					vh.AddTriangle(startVert, startVert + 1, startVert + 2);
					vh.AddTriangle(startVert + 2, startVert + 3, startVert);
				};
				mesh.Progress = 0;

				// The fade tween acts as the clock: its elapsed percentage, not the colour change,
				// drives mesh.Progress.
				Tweener tween = target.DOFade(1, data.Duration);
				tween.Goto(initProgress, true);
				// Called once at once so the state after the Goto jump is reported before the
				// first tween update.
				if (onUpdate != null)
					onUpdate();
				tween.OnUpdate(delegate ()
				{
					mesh.Progress = tween.ElapsedPercentage(true);
					if (onUpdate != null)
						onUpdate();
				});
				tween.OnComplete(delegate ()
				{
					// Dropping the callback on completion stops the custom quad from replacing the
					// mesh afterwards.
					mesh.ModifyMeshAction = null;
					if (onComplete != null)
						onComplete();
				});
			};

			return data;
		}

		/// <summary>
		/// direction is scaled by the previous image's size. With a 1920×1080 rect, SimpleMoveLeft
		/// gives moving = (-1920, 0): prev slides 1920 left while next starts 1920 right and
		/// returns to its original spot.
		/// </summary>
		static EffectData MakeSimpleMove(Vector2 direction)
		{
			EffectData data = new EffectData();
			data.Timing = TimingType.Cross;
			data.Duration = 0.5f;
			data.BgImageInitColor = Color.white;
			data.PrevImageInitColor = Color.white;
			data.NextImageInitColor = Color.white;
			data.UseNextImageCapture = true;

			data.BeginTransit = delegate (RawImage prevImage, RawImage nextImage, System.Action onUpdate, System.Action onComplete, float initProgress)
			{
				var rect = prevImage.rectTransform.rect;
				Vector2 moveVector = Vector2.Scale(rect.size, direction);
				Vector3 moving = new Vector3(moveVector.x, moveVector.y);

				Vector3 orgPrevImagePos = prevImage.gameObject.transform.localPosition;
				Vector3 orgNextImagePos = nextImage.gameObject.transform.localPosition;
				prevImage.gameObject.transform.DOLocalMove(prevImage.gameObject.transform.localPosition + moving, data.Duration);
				nextImage.gameObject.transform.localPosition = orgNextImagePos - moving;

				// Only this tween carries the callbacks. Both tweens share Duration, so they end
				// together.
				var tweenner = nextImage.gameObject.transform.DOLocalMove(orgNextImagePos, data.Duration);
				if (onUpdate != null)
					tweenner.OnUpdate(onUpdate.Invoke);
				tweenner.OnComplete(() =>
				{
					if (onComplete != null)
						onComplete();

					// Positions are restored after onComplete runs, so the images are back in
					// place for the next transition.
					prevImage.gameObject.transform.localPosition = orgPrevImagePos;
					nextImage.gameObject.transform.localPosition = orgNextImagePos;
				});
			};

			return data;
		}

		static EffectData MakeSimpleCrossFade()
		{
			EffectData data = new EffectData();
			data.Timing = TimingType.Cross;
			data.Duration = 0.5f;
			// The black background shows through while prev fades white→clear and next fades
			// clear→white.
			data.BgImageInitColor = Color.black;
			data.PrevImageInitColor = Color.white;
			data.NextImageInitColor = Color.clear;
			data.UseNextImageCapture = true;

			data.BeginTransit = delegate (RawImage prevImage, RawImage nextImage, System.Action onUpdate, System.Action onComplete, float initProgress)
			{
				prevImage.DOColor(Color.clear, data.Duration);
				// Only the next-image tween is moved by initProgress and carries the callbacks.
				Tweener tween = nextImage.DOColor(Color.white, data.Duration);
				tween.Goto(initProgress, true);

				if (onUpdate != null)
					tween.OnUpdate(onUpdate.Invoke);
				if (onComplete != null)
					tween.OnComplete(onComplete.Invoke);
			};

			return data;
		}

		static EffectData MakeSimpleFade()
		{
			EffectData data = new EffectData();
			data.Timing = TimingType.Sequential;
			// Each half takes Duration / 2, so the darken of prev and the fade-out of next total
			// 0.25 s.
			data.Duration = 0.25f;
			data.PrevImageInitColor = Color.white;
			data.BeginTransitIn = (prevImage, onComplete) =>
			{
				Tweener tween = prevImage.DOColor(Color.black, data.Duration / 2f);
				if (onComplete != null)
					tween.OnComplete(onComplete.Invoke);
			};
			// next starts black, so when the in half is done the black frame is kept and then
			// faded away, revealing the next screen.
			data.NextImageInitColor = Color.black;
			data.BeginTransitOut = (nextImage, onComplete) =>
			{
				Tweener tween = nextImage.DOFade(0, data.Duration / 2f);
				if (onComplete != null)
					tween.OnComplete(onComplete.Invoke);
			};

			return data;
		}

		static EffectData MakePageCurl()
		{
			// Page curl data is built by a factory in the Cutscene namespace rather than here.
			EffectData data = new ClientMV.Cutscene.ComicsPageCurlEffectDataFactory().Create();

			return data;
		}

		static EffectData MakeLongFade()
		{
			EffectData data = new EffectData();
			data.Timing = TimingType.Sequential;
			data.Duration = 2f;
			data.LoadingIconDelay = 1.2f;
			data.PrevImageInitColor = Color.white;
			data.BeginTransitIn = (prevImage, onComplete) =>
			{
				// The 1.75 s and 0.25 s halves add up to Duration (2 s) but are written as fixed
				// numbers. Changing Duration alone does not change them.
				Tweener tween = prevImage.DOColor(Color.black, 1.75f);
				if (onComplete != null)
					tween.OnComplete(onComplete.Invoke);
			};
			data.NextImageInitColor = Color.black;
			data.BeginTransitOut = (nextImage, onComplete) =>
			{
				Tweener tween = nextImage.DOFade(0, .25f);
				if(onComplete != null)
					tween.OnComplete(onComplete.Invoke);

			};


			return data;
		}
	}
}

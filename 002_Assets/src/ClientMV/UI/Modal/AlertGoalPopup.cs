/*
 * Shows a goal-cleared alert that closes itself and can send the player toward the goal's target
 * state. Initialize stores the goal data, fills the comment, sets the static IsShow flag and opens
 * the popup. The open hook schedules a ClosePopup message, and its handler closes the popup. The
 * open and close sequences switch the selector between its show and hide alert states.
 */
using UnityEngine;
using UnityEngine.UI;
using Melvezo;
using DG.Tweening;
using IxmeZa;
using ClientMV.Localization;
using ClientMV.Sound;
using ClientMV.UI.StateSelector;

namespace ClientMV.UI.Modal
{
	public class AlertGoalPopup : BasePopup
	{
		public class ClosePopup : MessageBase { }
		public class MoveToGoal : MessageBase { public ClearGoalData ClearGoalData; }

		[SceneObject("./Background")]
		BackgroundTrigger bgTrigger;

		[SceneObject("./")]
		StateSelector_V3 selector;

		[SceneObject("./Text_Comment")]
		Text commentText;

		[SceneObject("./Button_Move")]
		Button moveButton;

		public static bool IsShow { get; private set; }

		ClearGoalData clearGoalData;

		protected override void Awake()
        {
            base.Awake();
			bgTrigger.SetActive(false);
			moveButton.onClick.AddListener(() =>
			{
				// Taps are ignored during a tutorial or while in the duel state. Otherwise a move
				// to the main menu first dispatches a forced history clear, then MoveToGoal is
				// sent and the button is disabled.
				var tutorial = GameSystem.FindModule<TutorialModule>();
				if(tutorial != null && tutorial.IsPlaying == true)
				{
					return;
				}
				var mvState = GameSystem.FindModule<MVStateModule>();
				if(mvState != null && mvState.CurrentState == MVStateModule.State.Duel)
				{
					return;
				}

				MVStateModule.State moveState = clearGoalData.Move;
				if (moveState == MVStateModule.State.MainMenu)
				{
					var clearHistory = new MVStateModule.ClearHistory();
					clearHistory.IsForce = true;
					clearHistory.Dispatch();
				}

				SoundModule.PlayUISound(UISound.Confirm, moveButton.gameObject);
				new MoveToGoal() { ClearGoalData = clearGoalData }.Dispatch();
				moveButton.interactable = false;
			});

            OnOpen = () => {
                new ClosePopup().DelayedDispatch(3);
            };
			IsSytemPopup = true; // SystemPopup에는 special Popup으로 분류해 예외처리 처리
        }

		protected override void OnDestroy()
		{
			base.OnDestroy();

			IsShow = false;
		}

		public void Initialize(ClearGoalData clearGoalData) 
		{
			IsShow = true;
			this.clearGoalData = clearGoalData;
			
			commentText.CheckDefaultFont().text = clearGoalData.Comment;

			Open();
		}

		public override Tween GetOpenSequence()
        {
            var seq = DOTween.Sequence();
			seq.AppendCallbackFix(() =>
			{
				selector.Set("ShowAlert");
			});
            
            return seq;
        }

        public override Tween GetCloseSequence()
        {
            if (gameObject == null)
            {
                return null;
            }


            var seq = DOTween.Sequence();
			// An empty 0.0001 second tween comes before the hide callback, and the joined empty
			// 0.5 second tween stretches the sequence to about half a second.
			seq.Append(DOTween.To(() => 0, v => 
			{ 
			}, 0f, 0.0001f));
			seq.AppendCallbackFix(() =>
			{
				selector.Set("HideAlert");
			});
			seq.Join(DOTween.To(() => 0, v => 
			{ 
			}, 0f, 0.5f));
            return seq;
        }

        [Handler]
		void OnHandle(ClosePopup msg)
		{
			Close();
		}
	}
}

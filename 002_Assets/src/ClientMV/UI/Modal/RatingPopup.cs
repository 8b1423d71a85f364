/*
 * Rating prompt with three choices. Each button, and a tap on the background, reports a funnel
 * event, may record an outcome in player prefs, and then asks ModalModule to destroy the popup.
 * "Next time" saves retry_rating. "No good" opens the help center and "interesting" opens a store
 * page, and both then save rating_complete. Awake also reports a funnel event when the popup is
 * created.
 */
using Melvezo;
using ClientMV.Presentation;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.Sound;
using IxmeZa;

namespace ClientMV.UI.Modal
{
	public class RatingPopup : MVUIPartBehaviour
	{
		[SceneObject("./Button_NextTime")]
		private Button nextTimeButton;
		[SceneObject("./Button_NoGood")]
		private Button noGoodButton;
		[SceneObject("./Button_Interesting")]
		private Button interestingButton;
		[SceneObject("./Background")]
		private BackgroundTrigger bgTrigger;

		protected override void Awake()
		{
			base.Awake();

			// The action listener is added before the sound listener, so on every click the cancel
			// sound played by Close is requested before the confirm sound.
			nextTimeButton.onClick.AddListener(NextTime);
			nextTimeButton.onClick.AddListener(()=>
			{ 
				SoundModule.PlayUISound(UISound.Confirm, nextTimeButton.gameObject);
			});

			noGoodButton.onClick.AddListener(NoGood);
			noGoodButton.onClick.AddListener(()=>
			{ 
				SoundModule.PlayUISound(UISound.Confirm, noGoodButton.gameObject);
			});
			
			interestingButton.onClick.AddListener(Interesting);
			interestingButton.onClick.AddListener(()=>
			{ 
				SoundModule.PlayUISound(UISound.Confirm, interestingButton.gameObject);
			});

			// A background tap counts as "next time": it marks the rating for a retry rather than
			// as done.
			bgTrigger.AddListener(NextTime);

			// Send Funnel
			SendFunnel("49_Evaluation");
		}

		private void NextTime()
		{
			// Send Funnel
			SendFunnel("Evaluation_NextTime");

			PlayerPrefsModule prefs = GameSystem.FindModule<PlayerPrefsModule>();
			// If the prefs module is missing or not ready, the flag is not saved, but the popup
			// still closes.
			if (prefs != null && prefs.PlayerPrefsReady())
			{
				prefs.SaveStringIfChanged("retry_rating", "true");
			}

			// Close
			Close();
		}

		private void NoGood()
		{
			// Send Funnel
			SendFunnel("Evaluation_NoGood");

			// Intercom - showhelpcenter
			Melvezo.ToyModule.ShowhelpCenter e_Message = new Melvezo.ToyModule.ShowhelpCenter();
			e_Message.Dispatch();

			PlayerPrefsModule prefs = GameSystem.FindModule<PlayerPrefsModule>();
			if (prefs != null && prefs.PlayerPrefsReady())
			{
				prefs.SaveStringIfChanged("rating_complete", "true");
			}

			// Close
			Close();
		}

		private void Interesting()
		{
			// Send Funnel
			SendFunnel("Evaluation_Interesting");

			Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game");

			PlayerPrefsModule prefs = GameSystem.FindModule<PlayerPrefsModule>();
			if (prefs != null && prefs.PlayerPrefsReady())
			{
				prefs.SaveStringIfChanged("rating_complete", "true");
			}

			Close();
		}

		private void Close()
		{
			SoundModule.PlayUISound(UISound.Cancel);

			// Send Command: Destroy Modal
			ModalModule.DestroyModalInstanceMessage e_Message = new ModalModule.DestroyModalInstanceMessage();
			e_Message.Target = this.gameObject;
			// Destruction is requested through a message aimed at this GameObject rather than done
			// here.
			GameSystem.Dispatch(e_Message);
		}

		private void SendFunnel(string funnelInfo)
		{
			// A null or empty funnel name sends nothing.
			if (!funnelInfo.IsNullOrEmpty())
			{
				ReportFunnelMessage e_Message = new ReportFunnelMessage();
				e_Message.FunnelInfo = funnelInfo;
				e_Message.Dispatch();
			}
		}
	}
}

using System;
using ClientMV.Data;
using ClientMV.Localization;
using ClientMV.UI.StateSelector;
using GameServer;
using IxmeZa;
using Melvezo;
using SELRINOR.Network;
using Tests.Network;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using ZenviRen;
using Assert = Xunit.Assert;

namespace Tests.Screens
{
	// A user the server has no account for (login NO_SUCH_USER) names itself on the registration screen:
	// RegistrationSceneModule's submit button sends LoginModule.NewUserRequest, which asks the server's Anonymous.NewUser
	// and resyncs the user document from its answer.
	[Collection("Engine")]
	public class RegistrationTest
	{
		/// <summary>
		/// Records what the registration flow dispatches: the user info sent and whether an account
		/// was created.
		/// </summary>
		private class AccountListener : Module
		{
			public ToyModule.SetUserInfo Info;
			public bool Created;

			[Handler]
			private void On(ToyModule.SetUserInfo msg)
			{
				Info = msg;
			}

			[Handler]
			private void On(ToyModule.CreateNewAccount msg)
			{
				Created = true;
			}
		}

		// Scenes are not written: the registration scene's objects the module looks up; gives the error text.
		internal static Text AddSceneObjects(string name)
		{
			new GameObject("Background", typeof(Image)).transform.SetParent(new GameObject("Canvas").transform);
			var popup = new GameObject("RegistrationPopup", typeof(RectTransform));
			popup.transform.SetParent(new GameObject("Front UI Layer").transform);
			var errorText = new GameObject("Error Text", typeof(Text));
			var input = new GameObject("NameInputField", typeof(InputField));
			foreach (var child in new[] { errorText, input, new GameObject("AutoButton", typeof(Button)),
				new GameObject("Avatar", typeof(StateSelector_V3)), new GameObject("ToggleGroup") })
				child.transform.SetParent(popup.transform);
			errorText.GetComponent<Text>().font = new Font { name = "Arial" };
			GameSystem.RegisterModule(new RegistrationSceneModule());
			// Typed after the module is registered, as in the sweep test, where the field's input
			// rule is applied.
			input.GetComponent<InputField>().text = name;
			return errorText.GetComponent<Text>();
		}

		// Clicks the submit button with the name typed, as a new user of a world where "Taken" is another user's name.
		private static Text Submit(string name, out ServerDataModule data, out AccountListener listener)
		{
			EngineLoop.Start("RegistrationTest", "RegistrationScene");
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			var world = new World();
			// User 2 of the same World holds "Taken", so the server refuses that name as a new
			// user's.
			new UserState(2, "Taken", 1, world);
			data = new ServerDataModule();
			listener = new AccountListener();
			using (var net = new Connected(new UserState(7, world), data, new ClientMV.LoginModule(), listener))
			{
				// Out parameters cannot be used inside a lambda, so the pump conditions read these
				// local copies.
				var server = data;
				net.PumpUntil(() => server.User != null);
				Text errorText = AddSceneObjects(name);
				GameSystem.Dispatch(new MVUIInputModule.MVUIClick(), "SubmitButton");
				// Same reason as above: the listener is an out parameter.
				var got = listener;
				// each pump a frame: the request's chore waits frames (WaitFor.Update), which go on at the frame's end
				net.PumpUntil(() => { GameSystem.EndFrame(); return got.Created || errorText.GetComponent<TextTranslator>() != null; });
				return errorText;
			}
		}

		[Fact]
		public void SubmittingAValidNameCreatesTheUser()
		{
			Submit("Newbie", out ServerDataModule data, out AccountListener listener);
			Assert.Equal("Newbie", data.User.Account.TryRead().userName);
			Assert.True(listener.Created);
			// The user id goes to the listener as a string.
			Assert.Equal("7", listener.Info.userID);
		}

		[Fact]
		public void ANameAnotherUserHoldsIsRefused()
		{
			Text errorText = Submit("Taken", out ServerDataModule data, out AccountListener listener);
			// A refused name leaves the account row unread, so no user name was written.
			Assert.Null(data.User.Account.TryRead());
			Assert.False(listener.Created);
			Assert.EndsWith("Error Text/3", errorText.GetComponent<TextTranslator>().Key);
		}
	}
}

/*
 * Handles the results of the entry and login requests that drive sign-in. EnterToy success or an
 * auth-crash error marks entry as done. Login success asks for user info. A user-info success
 * stores the account identity, starts push, tags analytics and dispatches LoginFinished with the
 * current authStep, then resets the step to None. Auth-crash errors fall back to Login, and other
 * failures go to LoginFailed.
 */
using ClientMV;
using ClientMV.Data;
using static ClientMV.Data.DB;
using ClientMV.Localization;
using ClientMV.Presentation;
using ClientMV.Protocol;
using ClientMV.UI.Modal;
using ClientMV.UI.Shop;
using IxmeZa;
using SELRINOR.Network;
using WELVIVIK;
using SimpleJSON;
using TapjoyUnity;
using UnityEngine;

namespace Melvezo
{
	public partial class ToyModule : INPListener
	{
		#region Login Callbacks
		/// <summary>
		/// Success marks entry done and fetches user info directly, skipping a separate login call.
		/// </summary>
		void OnEnterToyResult(NPResult npResult, NPErrorCode errCode)
		{
			StampDebugLog($"ToyModule.OnEnterToyResult: {authStep} / {errCode}");

			if (errCode == NPErrorCode.Success)
			{
				StampDebugLog($"errCode == NPErrorCode.Success");
				isToyEntered = true;
				welvivik.GetUserInfo(this);
			}
			else if (welvivik.isAuthCrashError(npResult.errorCode))
			{
				StampDebugLog($"welvivik.isAuthCrashError(npResult.errorCode) : {npResult.errorCode}");
				// Entry counts as done even after an auth crash, so a later StartToy goes straight
				// to login.
				isToyEntered = true;
				Login();
			}
			else
			{
				StampDebugLog($"LoginFailed : {npResult.errorCode}");
				LoginFailed(npResult, errCode);
			}
		}

		/// <summary>
		/// An already-logged-in user counts as success. An unregistered user triggers RecoverUser,
		/// and an auth login network failure triggers ResolveAlreadyLoginedUser; both answer
		/// through OnResult again.
		/// </summary>
		void OnLoginResult(NPResult npResult, NPErrorCode errCode)
		{
			StampDebugLog($"ToyModule.OnLoginResult: {authStep} / {errCode} / {npResult.resultJson}");

			if (errCode == NPErrorCode.Success || errCode == NPErrorCode.AlreadyLoginedUser)
			{
				welvivik.GetUserInfo(this);
			}
			else
			if (errCode == NPErrorCode.IsNotRegisteredUser)
			{
				welvivik.RecoverUser(this);
			}
			else
			if (errCode == NPErrorCode.NetworkErrorAuthLoginFail)
			{
				welvivik.ResolveAlreadyLoginedUser(this);
			}
			else
				LoginFailed(npResult, errCode);
		}

		void OnGetUserInfoResult(NPResult npResult, NPErrorCode errCode)
		{
			StampDebugLog($"ToyModule.OnGetUserInfoResult: {authStep} {errCode}");

			if (errCode == NPErrorCode.Success)
			{
				// logined is set before LoginFinished is dispatched, so that message's handlers
				// already see the logged-in state.
				logined = true;
				Npsn = npResult.resultJson["result"]["npsn"].Value;
				NpToken = npResult.resultJson["result"]["npToken"].Value;
				NpUserName = npResult.resultJson["result"]["npsnUserInfo"]["name"].Value;
				WelvivikCode = npResult.resultJson["result"]["welvivikCode"].Value;

				StampDebugLog($"ToyModule.NPSN: {Npsn}");
				StampDebugLog($"ToyModule.WelvivikCode: {WelvivikCode}");

				welvivik.pushInit(this, SenderId);

				// pushAgree 1 sets Tapjoy cohort variable 5 to "agree"; any other value, including
				// a missing one, sets "disagree".
				int pushAgree = npResult.resultJson["result"]["pushAgree"].AsInt;
				if (pushAgree == 1)
				{
					Tapjoy.SetUserCohortVariable(5, "agree");
				}
				else
				{
					Tapjoy.SetUserCohortVariable(5, "disagree");
				}

				com.nexon.mpub.NXAds.instance.setUserId(WelvivikCode);

				PlayerPrefs.Save();

				var msg = new LoginFinished();
				msg.ErrorCode = errCode;
				msg.Result = npResult;
				// The step is copied before authStep is reset to None below, and that reset also
				// lets StartToy run again.
				msg.Step = authStep;
				msg.DispatchResult(true);

				authStep = AuthStep.None;

                {
                	ZENMETIXTrackingEvent welvivikMessge = new ZENMETIXTrackingEvent();
                	welvivikMessge.eventName= "NPSN Creation";
                	welvivikMessge.Dispatch();
                	ReportFunnelMessage funnelMessage = new ReportFunnelMessage();
					funnelMessage.FunnelInfo = "04_NPSN_Complete";
					funnelMessage.Dispatch();
                }

				ShowToyBanner toyBannerMessage = new ShowToyBanner();
				toyBannerMessage.groupCode = (int)BannerType.AppLaunch;
				toyBannerMessage.Dispatch();
			}
			else
			if (welvivik.isAuthCrashError(npResult.errorCode))
			{
				Login();
			}
			else
				LoginFailed(npResult, errCode);
		}
		#endregion
	}
}

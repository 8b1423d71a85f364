using System;
using System.Collections;
using ClientMV.Protocol;
using EvtaRel;
using Melvezo;
using SELRINOR.Network;

namespace ClientMV
{
	/// <summary>
	/// 게임 서버 로그인. 로그인 자체는 RPCModule 연결의 핸드셰이크(로그인 파라미터)이고,
	/// 로그인한 세션에 서버가 보내는 유저 도큐먼트 resync 가 ServerDataModule 을 채우면 그 내용으로 LoginRequest 에 답합니다.
	/// </summary>
	internal class LoginModule : Module
	{
		/// <summary>
		/// 로그인 요청. 실패하면 FailReason 은 "코드[:인자...]" 형식입니다 (NO_SUCH_USER: 유저가 아직 만들어지지 않음).
		/// 답을 받은 쪽이 다음 장면을 준비한 뒤 FinishLogin() 을 부르면 LoginSuccessMessage 가 나갑니다.
		/// </summary>
		public class LoginRequest : SuccessRequestBase
		{
			[Reply] public long? UserID;
			[Reply] public string UserName;
			[Reply] public bool IsTutorialEnd;
			[Reply] public bool isInPVP;
			[Reply] public bool isForceLose;
			[Reply] public string FailReason;
			[Reply] public Action FinishLogin;
		}

		/// <summary> 로그인이 끝나 유저 데이터를 쓸 수 있습니다 </summary>
		public class LoginSuccessMessage : MessageBase
		{
		}

		public static bool IsLoggedIn { get; private set; }

		[RequestHandler]
		private IEnumerator OnLoginRequest(LoginRequest req)
		{
			RPCModule rpc = GameSystem.FindModule<RPCModule>();
			ServerDataModule serverData = GameSystem.FindModule<ServerDataModule>();

			// 핸드셰이크로 로그인한 세션에 서버가 유저 도큐먼트를 resync 해 줄 때까지 기다립니다
			while (rpc != null && rpc.IsValid() && serverData.User == null)
			{
				yield return WaitFor.Update();
			}

			if (serverData.User == null)
			{
				req.FailReason = rpc == null ? "NO_CONNECTION" : rpc.State.ToString();
				yield return Exit.ReplyResult(req, false);
			}

			AccountRow account = serverData.User.Account.TryRead();
			if (account == null)
			{
				req.UserID = null;
				req.FailReason = "NO_SUCH_USER";
				yield return Exit.ReplyResult(req, false);
			}

			req.UserID = account.userId;
			req.UserName = account.userName;
			req.IsTutorialEnd = LastFinishedCampaignStage(serverData.User) >= AssetBundle.AssetBundleModule.LastStageOfTutorial;
			req.FinishLogin = () => new LoginSuccessMessage().Dispatch();
			IsLoggedIn = true;
			yield return Exit.ReplyResult(req, true);
		}

		public void Logout()
		{
			IsLoggedIn = false;
		}

		// StoryHistoryModule.GetMaxFinishedQuery(CampaignStage, Normal) 와 같이 캠페인 스테이지 행의 maxFinished 를 읽습니다. 없으면 0
		private static int LastFinishedCampaignStage(UserDocument user)
		{
			// StoryModeConverter.ConvertStageTypeToString(DuelType.CampaignStage, StageDifficulty.Normal) 의 값
			StageRow stageRow = user.Stage.ReadByKey(EnumImpl<StageType>.FromRawValue("story"));
			int lastID;
			return stageRow != null && int.TryParse(stageRow.maxFinished, out lastID) ? lastID : 0;
		}
	}
}

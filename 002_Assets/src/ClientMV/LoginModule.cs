using System;
using System.Collections;
using ClientMV.Localization;
using ClientMV.Protocol;
using EvtaRel;
using Melvezo;
using SELRINOR.Network;
using UnityEngine;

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

		/// <summary> 앱 바이너리 버전(Application.version 의 major.minor)을 서버가 받는지 묻습니다. 받지 않으면 Success 가 false 입니다 </summary>
		public class BinaryVersionCheckRequest : SuccessRequestBase
		{
		}

		/// <summary> 대기열 서버(WaitingLineServerAddress)에서 입장권을 받습니다 </summary>
		public class RecieveEntryTicketRequest : SuccessRequestBase
		{
		}

		/// <summary> 받은 입장권을 게임 서버에 냅니다. 대기열을 거치지 않아 입장권이 없으면 낼 것 없이 성공입니다 </summary>
		public class SubmitEntryTicketRequest : SuccessRequestBase
		{
		}

		/// <summary>
		/// 새 유저 생성(등록 화면의 닉네임과 프로필 이미지). 로그인이 NO_SUCH_USER 로 실패한 세션에서 부릅니다.
		/// 실패하면 ErrorText 가 서버의 에러입니다 (DUPLICATE_NAME: 이미 쓰는 이름)
		/// </summary>
		public class NewUserRequest : SuccessRequestBase
		{
			public string UserName;
			public string ProfileImage;
			[Reply] public long? UserID;
			[Reply] public string ErrorText;
		}

		/// <summary> 대기열 서버 주소와 입장 확인 간격(초). StartSceneModule 이 서버 목록에서 정합니다 </summary>
		public string WaitingLineServerAddress { get; set; }
		public float WaitingLineCheckDelaySecond { get; set; }

		private string entryTicket;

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
			// 계정 행의 pvpRoomName 은 진행 중인 PVP 방(서버가 이어 가는 듀얼)의 이름입니다: 있으면 StartScene 이 그 듀얼을 이어 가거나 기권합니다
			req.isInPVP = account.pvpRoomName != null;
			req.FinishLogin = () => new LoginSuccessMessage().Dispatch();
			IsLoggedIn = true;
			yield return Exit.ReplyResult(req, true);
		}

		[RequestHandler]
		private IEnumerator OnBinaryVersionCheckRequest(BinaryVersionCheckRequest req)
		{
			string[] numbers = Application.version.Split('.');
			int major = numbers.Length > 0 ? numbers[0].ToInt() : 0;
			int minor = numbers.Length > 1 ? numbers[1].ToInt() : 0;

			bool? available = null;
			RPCModule rpc = GameSystem.FindModule<RPCModule>();
			rpc.Anonymous.IsAvailableVersionAsync(new VersionInfo(major, minor),
				result => available = result.isAvailable,
				error =>
				{
					Debug.LogWarning("IsAvailableVersion failed: " + error.msg);
					available = false;
				});

			while (available == null)
			{
				yield return WaitFor.Update();
			}
			yield return Exit.ReplyResult(req, available.Value);
		}

		[RequestHandler]
		private IEnumerator OnRecieveEntryTicketRequest(RecieveEntryTicketRequest req)
		{
			entryTicket = null;
			if (string.IsNullOrEmpty(WaitingLineServerAddress))
			{
				yield return Exit.ReplyResult(req, true);
			}

			// 대기열 서버의 프로토콜은 이 프로젝트에 없습니다: 입장권 없이 진행합니다
			Debug.LogWarning("Waiting line server is not supported: " + WaitingLineServerAddress);
			yield return Exit.ReplyResult(req, false);
		}

		[RequestHandler]
		private IEnumerator OnSubmitEntryTicketRequest(SubmitEntryTicketRequest req)
		{
			ServerDataModule serverData = GameSystem.FindModule<ServerDataModule>();
			AccountRow account = serverData.User == null ? null : serverData.User.Account.TryRead();
			if (string.IsNullOrEmpty(entryTicket) || account == null)
			{
				yield return Exit.ReplyResult(req, true);
			}

			bool? submitted = null;
			RPCModule rpc = GameSystem.FindModule<RPCModule>();
			rpc.Anonymous.SubmitEntryTicketAsync(account.accountId, entryTicket,
				result => submitted = true,
				error =>
				{
					Debug.LogWarning("SubmitEntryTicket failed: " + error.msg);
					submitted = false;
				});

			while (submitted == null)
			{
				yield return WaitFor.Update();
			}
			entryTicket = null;
			yield return Exit.ReplyResult(req, submitted.Value);
		}

		[RequestHandler]
		private IEnumerator OnNewUserRequest(NewUserRequest req)
		{
			// 토이로 로그인했으면 그 계정(npsn, 토큰), 아니면 이 기기의 로컬 계정으로 만듭니다
			ToyModule toy = GameSystem.FindModule<ToyModule>();
			bool isToy = toy != null && toy.IsLogined;
			LoginType type = isToy ? LoginType.Toy : LoginType.Local;
			string accountId = isToy ? toy.Npsn : SystemInfo.deviceUniqueIdentifier;
			string token = isToy ? toy.NpToken : string.Empty;
			string welvivik = isToy ? toy.WelvivikCode : string.Empty;
			string country = isToy ? toy.CountryCode : string.Empty;
			string adid = isToy ? toy.ADID : null;
			string locale = ClientMV.Data.DB.LocalizationDataRepository.TargetLanguage.ToLocaleCode();
			var timezoneOffset = new TimezoneOffset(TimeZoneInfo.Local.GetUtcOffset(DateTime.Now));

			bool? created = null;
			ServerDataModule serverData = GameSystem.FindModule<ServerDataModule>();
			GameSystem.FindModule<RPCModule>().Anonymous.NewUserAsync(type, accountId, token, req.UserName, req.ProfileImage, welvivik, locale,
				Application.version, country, Application.platform.ToString(), SystemInfo.operatingSystem, Application.installerName, SystemInfo.deviceModel, timezoneOffset, adid,
				result =>
				{
					// 로그인 때처럼 새 유저 도큐먼트를 ServerDataModule 에 반영합니다
					serverData.ResyncDocumentTable(result.resyncList);
					req.UserID = result.userId;
					req.UserName = result.userName;
					created = result.userId != null;
				},
				error =>
				{
					req.ErrorText = error.msg;
					created = false;
				});

			while (created == null)
			{
				yield return WaitFor.Update();
			}
			IsLoggedIn = created.Value;
			yield return Exit.ReplyResult(req, created.Value);
		}

		public void Logout()
		{
			IsLoggedIn = false;
		}

		// 재시작(IxmeZa.RestartManager.Restart)이나 종료로 모듈이 빠지면 로그인도 끝납니다: 다시 시작한 게임의 새 유저가 가입할 수 있습니다
		public override void OnUnregistering()
		{
			Logout();
		}

		/// <summary> 프로필 이미지(덱의 리더 카드 이름)를 서버에 저장하고, 답의 유저 패치를 ServerDataModule 에 반영합니다 </summary>
		public void SetProfileImage(string profileImage)
		{
			ServerDataModule serverData = GameSystem.FindModule<ServerDataModule>();
			GameSystem.FindModule<RPCModule>().Login.SetProfileImageAsync(profileImage,
				result => serverData.ApplyPatch(result.userPatch),
				error => Debug.LogWarning("SetProfileImage failed: " + error.msg));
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

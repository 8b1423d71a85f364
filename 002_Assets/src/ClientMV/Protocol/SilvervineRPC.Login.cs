/*
 * Sends Login service requests over the shared connection through a lazily built LoginHandler.
 * Tutorial progress and profile image updates carry one string each, and ReadEventNews sends an
 * empty Arg. ReceiveAttendanceReward carries a reward type, a sheet string and an index. Each call
 * forwards its callback and errorCallback to SendAsync with the "Login" service name.
 */
using System;
using DrasaBex;

namespace ClientMV.Protocol
{
	public partial class SilvervineRPC
	{
		private LoginHandler loginHandler;

		public LoginHandler Login
		{
			get { return loginHandler ?? (loginHandler = new LoginHandler(connection)); }
		}

		public class LoginHandler
		{
			private readonly ISilvervineConnection connection;

			public LoginHandler(ISilvervineConnection connection)
			{
				this.connection = connection;
			}

			/// <summary>
			/// newProgress is a string sent as given; this handler keeps no copy of the progress.
			/// </summary>
			public void SetTutorialProgressAsync(string newProgress, Action<Login_SetTutorialProgress.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Login_SetTutorialProgress.Arg, Login_SetTutorialProgress.Ret>("Login", "SetTutorialProgress", new Login_SetTutorialProgress.Arg(newProgress), callback, errorCallback);
			}

			public void ReadEventNewsAsync(Action<Login_ReadEventNews.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Login_ReadEventNews.Arg, Login_ReadEventNews.Ret>("Login", "ReadEventNews", new Login_ReadEventNews.Arg(), callback, errorCallback);
			}

			public void SetProfileImageAsync(string profileImage, Action<Login_SetProfileImage.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Login_SetProfileImage.Arg, Login_SetProfileImage.Ret>("Login", "SetProfileImage", new Login_SetProfileImage.Arg(profileImage), callback, errorCallback);
			}

			/// <summary>
			/// The three values go into the Arg in the order type, sheet, index. For example, index
			/// 3 is sent as is, with no range check on this side.
			/// </summary>
			public void ReceiveAttendanceRewardAsync(EvtaRel.AttendanceRewardType type, string sheet, int index, Action<Login_ReceiveAttendanceReward.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Login_ReceiveAttendanceReward.Arg, Login_ReceiveAttendanceReward.Ret>("Login", "ReceiveAttendanceReward", new Login_ReceiveAttendanceReward.Arg(type, sheet, index), callback, errorCallback);
			}
		}
	}
}

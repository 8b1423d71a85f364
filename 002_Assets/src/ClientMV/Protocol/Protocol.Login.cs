/*
 * Request and reply message pairs for login-area calls. Each outer class groups an Arg sent with
 * the call and a Ret returned for it, both JSON messages. Most replies carry a DocumentPatch for
 * the user document, which the constructor asserts is non-null. Withdraw carries no data in either
 * direction.
 */
using DrasaBex;
using EvtaRel;

namespace ClientMV.Protocol
{
	public class Login_Attend
	{
		public class Arg : IJsonMessage
		{
			public Arg()
			{
			}
		}

		public class Ret : IJsonMessage
		{
			public DocumentPatch userPatch;

			public Ret(DocumentPatch userPatch)
			{
				this.userPatch = userPatch;
				Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
			}
		}
	}
	public class Login_ChangeUserName
	{
		public class Arg : IJsonMessage
		{
			public string name;

			public Arg(string name)
			{
				this.name = name;
				// The name is only checked for null; its length and content are not validated
				// here.
				Assert.IsNotNull(name, "must not be null: name string");
			}
		}

		public class Ret : IJsonMessage
		{
			public DocumentPatch userPatch;

			public Ret(DocumentPatch userPatch)
			{
				this.userPatch = userPatch;
				Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
			}
		}
	}
	public class Login_ReceiveAttendanceReward
	{
		public class Arg : IJsonMessage
		{
			public EvtaRel.AttendanceRewardType type;
			public string sheet;
			/// <summary>
			/// The reward is selected by type, sheet name and index. Sheet must be non-null, while
			/// index has no range check here.
			/// </summary>
			public int index;

			public Arg(EvtaRel.AttendanceRewardType type, string sheet, int index)
			{
				this.type = type;
				this.sheet = sheet;
				this.index = index;
				Assert.IsNotNull(type, "must not be null: type AttendanceRewardType");
				Assert.IsNotNull(sheet, "must not be null: sheet string");
			}
		}

		public class Ret : IJsonMessage
		{
			public DocumentPatch userPatch;
			/// <summary>
			/// Unlike userPatch, parcel is not asserted and may be null.
			/// </summary>
			public ParcelOutput parcel;

			public Ret(DocumentPatch userPatch, ParcelOutput parcel)
			{
				this.userPatch = userPatch;
				this.parcel = parcel;
				Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
			}
		}
	}
	public class Login_SetProfileImage
	{
		public class Arg : IJsonMessage
		{
			public string profileImage;

			public Arg(string profileImage)
			{
				this.profileImage = profileImage;
				Assert.IsNotNull(profileImage, "must not be null: profileImage string");
			}
		}

		public class Ret : IJsonMessage
		{
			public DocumentPatch userPatch;

			public Ret(DocumentPatch userPatch)
			{
				this.userPatch = userPatch;
				Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
			}
		}
	}
	public class Login_SetTutorialProgress
	{
		public class Arg : IJsonMessage
		{
			public string newProgress;

			public Arg(string newProgress)
			{
				this.newProgress = newProgress;
				Assert.IsNotNull(newProgress, "must not be null: newProgress string");
			}
		}

		public class Ret : IJsonMessage
		{
			public DocumentPatch userPatch;

			public Ret(DocumentPatch userPatch)
			{
				this.userPatch = userPatch;
				Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
			}
		}
	}
	public class Login_Withdraw
	{
		public class Arg : IJsonMessage
		{
			public Arg()
			{
			}
		}

		/// <summary>
		/// Neither Withdraw message carries any field.
		/// </summary>
		public class Ret : IJsonMessage
		{
			public Ret()
			{
			}
		}
	}
	public class Login_WritePlayerPrefs
	{
		public class Arg : IJsonMessage
		{
			/// <summary>
			/// The data is sent as a single string and must be non-null; its format is not checked
			/// here.
			/// </summary>
			public string data;

			public Arg(string data)
			{
				this.data = data;
				Assert.IsNotNull(data, "must not be null: data string");
			}
		}

		public class Ret : IJsonMessage
		{
			public DocumentPatch userPatch;

			public Ret(DocumentPatch userPatch)
			{
				this.userPatch = userPatch;
				Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
			}
		}
	}
}

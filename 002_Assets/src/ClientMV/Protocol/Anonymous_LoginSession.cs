/*
 * Defines the anonymous login-session exchange: Arg carries the login type, account ID and token
 * together with locale, country, OS, market, version, device, timezone and adid details, while Ret
 * returns table resync data, the user ID and name, two PVP state flags and cached user info keyed
 * by long. TestingAnonymous_LoginSession uses a Ret with the same fields and the same null checks.
 */
using System.Collections.Generic;
using DrasaBex;
using EvtaRel;

// 匿名 ログインセッション
namespace ClientMV.Protocol
{
	public class Anonymous_LoginSession
	{
		public class Arg : IJsonMessage
		{
			// ログインタイプ
			public LoginType type;
			// アカウントID
			public string accountId;
			// トークン
			public string token;
			// 言語コード
			public string locale;
			// 国コード
			public string country;
			// OSタイプ
			public string osType;
			// OSバージョン
			public string osVersion;
			// マーケット
			public string market;
			// バージョン情報
			public VersionInfo version;
			// 端末情報
			public string deviceInfo;
			// タイムゾーンオフセット
			public TimezoneOffset timezoneOffset;
			// adid
			public string adid;

			/// <summary>
			/// Stores all twelve arguments first and then checks ten of them for null; type and
			/// adid are not checked, so adid may arrive as null.
			/// </summary>
			public Arg(LoginType type, string accountId, string token, string locale, string country, string osType, string osVersion, string market, VersionInfo version, string deviceInfo, TimezoneOffset timezoneOffset, string adid)
			{
				this.type = type;
				this.accountId = accountId;
				this.token = token;
				this.locale = locale;
				this.country = country;
				this.osType = osType;
				this.osVersion = osVersion;
				this.market = market;
				this.version = version;
				this.deviceInfo = deviceInfo;
				this.timezoneOffset = timezoneOffset;
				this.adid = adid;
				Assert.IsNotNull(accountId, "must not be null: accountId string");
				Assert.IsNotNull(token, "must not be null: token string");
				Assert.IsNotNull(locale, "must not be null: locale string");
				Assert.IsNotNull(country, "must not be null: country string");
				Assert.IsNotNull(osType, "must not be null: osType string");
				Assert.IsNotNull(osVersion, "must not be null: osVersion string");
				Assert.IsNotNull(market, "must not be null: market string");
				Assert.IsNotNull(version, "must not be null: version VersionInfo");
				Assert.IsNotNull(deviceInfo, "must not be null: deviceInfo string");
				Assert.IsNotNull(timezoneOffset, "must not be null: timezoneOffset TimezoneOffset");
			}
		}

		public class Ret : IJsonMessage
		{
			// リソースリスト (DocumentTableResync の destructive を利用してローカルのテーブルとマージする)
			public List<DocumentTableResync> resyncList;
			// ユーザーID (nullの場合はユーザーが作成されていない)
			public long? userId;
			// ユーザー名
			public string userName;
			// PVP中フラグ
			public bool isInPVP;
			// PVP強制敗北フラグ
			public bool isForceLose;
			// ユーザー情報キャッシュデータ
			public Dictionary<long, UserCacheItem> userCaches;

			/// <summary>
			/// userId and userName are not checked; a null userId means no user exists yet, so
			/// callers should handle both being null.
			/// </summary>
			public Ret(List<DocumentTableResync> resyncList, long? userId, string userName, bool isInPVP, bool isForceLose, Dictionary<long, UserCacheItem> userCaches)
			{
				this.resyncList = resyncList;
				this.userId = userId;
				this.userName = userName;
				this.isInPVP = isInPVP;
				this.isForceLose = isForceLose;
				this.userCaches = userCaches;
				Assert.IsNotNull(resyncList, "must not be null: resyncList List<DocumentTableResync>");
				// resyncList and userCaches must be non-null, but either may be empty; the two
				// flags are plain bools and need no check.
				Assert.IsNotNull(userCaches, "must not be null: userCaches Dictionary<long, UserCacheItem>");
			}
		}
	}
}

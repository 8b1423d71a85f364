/*
 * Declares the shared state of the module. It holds the service handle, the auth step and the
 * flags that the login and account-link code read and write, the product collections used by
 * billing, and the identity properties filled after login.
 */
using System.Collections.Generic;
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
	public partial class ToyModule
	{
		#region Private Data

		/// <summary>
		/// Assigned once in OnRegistered; members that call it, such as CurrentLoginType, Country
		/// and IsLogined, need registration to have run.
		/// </summary>
		NPAccount welvivik = null;
		AuthStep authStep = AuthStep.None;
		NPCSInfo csInfo = new NPCSInfo();
		bool logined = false;
		/// <summary>
		/// Set while the account menu is open; it changes where OnResult sends login results.
		/// </summary>
		bool isConnectAccount = false;
		bool isToyEntered = false;
		#endregion

		#region Public Data
		public TJPlacement tapjoyPlacement;
		public List<ShopItemUIData> RequestProducts;
		public Dictionary<string, ProductInfo> ToyProductDic;
		#endregion

		#region Properties
		ShopModule shopModule => GameSystem.FindModule<ShopModule>();
		/// <summary>
		/// True only when logined is set and a login type exists. Game-center and NPSN logins also
		/// need the game platform enabled, while guest and other types pass.
		/// </summary>
		public bool IsLogined
		{
			get
			{
				if (logined == false)
					return false;

				if (CurrentLoginType == NPLoginType.NPLoginTypeNone)
					return false;

				if (CurrentLoginType == NPLoginType.NPLoginTypeGameCenter)
					return welvivik.IsEnableGamePlatform();

				if (CurrentLoginType == NPLoginType.NPLoginTypeNpsn)
					return welvivik.IsEnableGamePlatform();

				return true;
			}
		}

		public bool IsGuest => logined && CurrentLoginType == NPLoginType.NPLoginTypeGuest;
		public NPLoginType CurrentLoginType => welvivik.GetLoginType();
		public AuthStep CurrentAuthStep => authStep;
		/// <summary>
		/// Filled by OnGetUserInfoResult and set to empty by Reconnect.
		/// </summary>
		public string Npsn { get; protected set; } = null;
		public string NpToken { get; protected set; } = null;
		public string WelvivikCode { get; protected set; } = null;
		public string NpUserName { get; protected set; } = null;
		public string ADID { get; protected set; } = null;
		public NPCountry Country => welvivik.getCountry();
		public string CountryCode => welvivik.GetCountryLetterCode();
		public NPLocale Locale => welvivik.getLocale();
		public string SenderId { get; set; }
		public bool AllowGuest { get; set; }
		public bool AllowPushService { get; set; }
		public string UserName { get; set; }
		public string UserID { get; set; }
		public bool IsTutorialEnd { get; set; }
		#endregion
	}
}

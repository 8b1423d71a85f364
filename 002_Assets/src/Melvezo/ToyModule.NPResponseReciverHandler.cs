/*
 * OnResult is the single entry point for platform request results: it casts the raw error code to
 * NPErrorCode and routes by request tag to the matching result handler.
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
        public void OnResult(NPResult npResult)
        {
            NPErrorCode errCode = ((NPErrorCode)npResult.errorCode);
			NPRequestTypeTag requestTag = npResult.requestTag;

			switch (requestTag)
			{
				case NPRequestTypeTag.Logout:
					{
						OnLogoutResult(npResult, errCode);
						break;
					}

				case NPRequestTypeTag.Unregister:
					{
						OnUnregisterResult(npResult, errCode);
						break;
					}

				case NPRequestTypeTag.GetUserInfo:
					{
						OnGetUserInfoResult(npResult, errCode);
						break;
					}

				case NPRequestTypeTag.BillingRequestProducts:
					{
						OnBillingRequestProductsResult(npResult, errCode);
						break;
					}

				case NPRequestTypeTag.BillingPayment:
					{
						OnBillingPaymentResult(npResult, errCode);
						break;
					}
				case NPRequestTypeTag.BillingRestore:
					{
						OnBillingRestoreResult(npResult, errCode);
						break;
					}

				case NPRequestTypeTag.EnterToy:
					{
						OnEnterToyResult(npResult, errCode);
						break;
					}

				// All login-like tags share one route. While the account menu is open
				// (isConnectAccount, set by ShowAccountMenu) they are account-link results;
				// otherwise they are ordinary login results.
				case NPRequestTypeTag.Login:
				case NPRequestTypeTag.GuestLogin:
				case NPRequestTypeTag.NPSNLogin:
				case NPRequestTypeTag.WelvivikLogin:
				case NPRequestTypeTag.ChangeAccount:
					{
						if (isConnectAccount)
							OnConnectAccountResult(npResult, errCode);
						else
							OnLoginResult(npResult, errCode);
						break;
					}

				// The policy check and the settlement screen opened by OnCheckBillingPolicy share
				// one handler.
				case NPRequestTypeTag.BillingCheckPolicy:
				case NPRequestTypeTag.ShowSettlementFund:
					OnCheckBillingPolicyResult(npResult, errCode);
					break;

				case NPRequestTypeTag.GameServiceClosedNotification:
					OnGameServiceClosedResult(npResult, errCode);
					break;

				case NPRequestTypeTag.ConnectAccountMenu:
					OnConnectAccountResult(npResult, errCode);
					break;

				case NPRequestTypeTag.GetAdvertisingId:
					OnGetAdidResult(npResult, errCode);
					break;

				// Tags without a case of their own are re-dispatched as UnknownResultReceived.
				default:
					{
						OnUnknownResultReceived(npResult, errCode);
						break;
					}
			}
        }
    }
}

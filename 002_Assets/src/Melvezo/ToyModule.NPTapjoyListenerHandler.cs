/*
 * Receives action results from the service; the banner and migration tags are matched, but nothing
 * is done for them or for any other tag.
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
using UnityEngine;

namespace Melvezo
{
	public partial class ToyModule : INPListener
	{
		public void OnActionPerformedResult(NPResult npResult)
		{
			var requestTag = npResult.requestTag;

			switch (requestTag)
			{
				case NPRequestTypeTag.ShowBanner:
				case NPRequestTypeTag.CloseBanner:
				case NPRequestTypeTag.ShowMigration:
				case NPRequestTypeTag.CloseMigration:
					break;
			}
		}
	}
}

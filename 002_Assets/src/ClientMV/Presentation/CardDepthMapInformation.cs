/*
 * Static helpers that answer, for a card name, whether its bundle holds a "depthmap" texture and
 * whether its depth mesh view data turns the depth mesh on. HasDepthMap checks presence by
 * actually loading the texture.
 */
using ClientMV.AssetBundle;
using static ClientMV.Data.DB;
using UnityEngine;

namespace ClientMV.Presentation
{
	public static class CardDepthMapInformation
	{
		public static bool HasDepthMap(string cardName)
		{
			var depthMap = AssetBundleManager.LoadCardAsset<Texture2D>(cardName, "depthmap");
			bool hasDepthMap = depthMap != null;

			return hasDepthMap;
		}

		public static bool IsDepthMeshEnabled(string cardName)
		{
			var depthMeshViewData = CardDataRepository.FindCardDepthMeshDetailViewData(cardName);
			bool isDepthMeshEnabled = depthMeshViewData.UseDepthMesh;

			return isDepthMeshEnabled;
		}
	}
}

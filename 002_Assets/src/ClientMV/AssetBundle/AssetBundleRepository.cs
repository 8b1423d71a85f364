/*
 * Contract that returns the valid asset bundle names as a list and has a parameterless Update
 * method.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Schema;
using Silvervine.Client.NET;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using Sirenix.Utilities;
using UnityEngine;
using ClientMV.AssetBundle.DownloadPresentation;
using ClientMV.Data;
using ClientMV.Localization;

namespace ClientMV.AssetBundle
{
  public interface ValidAssetBundleRepository
  {
    List<string> ValidAssetBundleNames();
    void Update();
  }
}

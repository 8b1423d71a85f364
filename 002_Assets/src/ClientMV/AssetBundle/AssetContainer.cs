using System;
using Silvervine.Client.NET;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;
using ClientMV.AssetBundle;
using ClientMV.Data;
using Object = UnityEngine.Object;

namespace ClientMV.AssetBundle
{
  /// <summary>
  /// Normal shares value 0 with Low, so a switch can't list both. High is 10.
  /// </summary>
  public enum CardDataImageResolution {

    /// <summary>
    /// 저용량 이미지로 로드한다.
    /// </summary>
    Low = 0,

    /// <summary>
    /// 고용량 이미지로 로드한다.
    /// </summary>
    High = 10,

    /// <summary>
    /// 기본 해상도(저용량) 이미지로 로드한다.
    /// </summary>
    Normal = Low
  }
}

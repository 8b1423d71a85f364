using Silvervine.Client.NET;
using Silvervine.Client.NET.Presentation;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace ClientMV.Presentation
{
  public enum CustomAndroidVibration : int
  {
    Default
  }
}

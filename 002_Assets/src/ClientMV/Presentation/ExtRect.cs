/*
 * Android vibration kinds backed by int. Default, value 0, is the only member.
 */
using Silvervine.Client.NET;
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

using ClientMV.Localization;
using ClientMV.Presentation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Silvervine.Client.NET;
using Silvervine.Client.NET.Data;
using Spine.Unity;
using ClientMV.UI;
using DG.Tweening;
using Ionic.Zlib;
using Spine;
using UnityEngine;
using UnityEngine.Timeline;
using UnityEngine.Networking;

namespace ClientMV.Cutscene
{
}

using ClientMV.AssetBundle;
using UnityEngine;
using Silvervine.Client.NET;

namespace ClientMV.Cutscene
{
}

using Silvervine.Client.NET.Data.Catalog;
using Silvervine.Client.NET.Extensions;
using ClientMV.AssetBundle;
using UnityEngine;
using Silvervine.Client.NET;
using Silvervine.Client.NET.Presentation;

namespace ClientMV.Cutscene
{
}

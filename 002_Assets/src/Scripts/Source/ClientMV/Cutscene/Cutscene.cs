using ClientMV.AssetBundle;
using ClientMV.Data;
using ClientMV.Localization;
using ClientMV.Presentation;
using Silvervine.Client.NET.Data.Catalog;
using Silvervine.Client.NET.Extensions;
using Silvervine.Client.NET.Presentation;

namespace ClientMV.Cutscene
{
}

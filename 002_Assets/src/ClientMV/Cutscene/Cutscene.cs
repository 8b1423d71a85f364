using ClientMV.AssetBundle;
using ClientMV.Data;
using ClientMV.Localization;
using ClientMV.Presentation;

namespace ClientMV.Cutscene
{
}

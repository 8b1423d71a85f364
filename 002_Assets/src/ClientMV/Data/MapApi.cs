using Silvervine.Client.NET.Data;
using Silvervine.Core.NET.Functional;
using ClientMV.Localization;
using ClientMV.Protocol;

namespace ClientMV.Data
{
}

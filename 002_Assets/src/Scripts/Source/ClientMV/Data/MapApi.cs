using Silvervine.Client.NET.Data;
using Silvervine.Core.NET.Debug;
using Silvervine.Core.NET.Functional;
using ClientMV.Localization;
using ClientMV.Protocol;
using Debug = Silvervine.Core.NET.Debug;

namespace ClientMV.Data
{
}

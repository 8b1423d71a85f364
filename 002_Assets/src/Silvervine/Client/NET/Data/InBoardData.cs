using Silvervine.Client.NET.Data;
using Silvervine.Core.NET.Functional;

namespace Silvervine.Client.NET.Data
{
}

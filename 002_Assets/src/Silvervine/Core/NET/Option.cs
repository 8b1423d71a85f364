using System.Runtime.CompilerServices;
using Silvervine.Core.NET.Functional;

namespace Silvervine.Core.NET
{
}

namespace Silvervine.Core.NET.Extensions
{
}

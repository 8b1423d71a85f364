namespace Silvervine.Core.NET
{
}

namespace Silvervine.Core.NET.Functional
{
}

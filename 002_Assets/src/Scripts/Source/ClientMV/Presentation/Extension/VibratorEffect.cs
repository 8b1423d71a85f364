using Silvervine.Client.NET;
using Silvervine.Client.NET.Presentation;

namespace ClientMV.Presentation
{
}

using Silvervine.Client.NET;

namespace ClientMV.Presentation
{
}

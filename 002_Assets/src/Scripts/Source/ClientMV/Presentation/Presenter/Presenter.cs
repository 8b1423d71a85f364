using Newtonsoft.Json;
using Silvervine.Client.NET;
using Spine.Unity;
using Silvervine.Client.NET.Data;
using Silvervine.Client.NET.Presentation;

namespace ClientMV.Presentation
{
}

using Newtonsoft.Json;
using Silvervine.Client.NET;
using Spine.Unity;
using Silvervine.Client.NET.Data;

namespace ClientMV.Presentation
{
}

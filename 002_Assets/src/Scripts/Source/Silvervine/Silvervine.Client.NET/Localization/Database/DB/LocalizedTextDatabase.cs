using Silvervine.Core.NET;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;
using ClientMV.Localization;
using Debug = Silvervine.Core.NET.Debug;

namespace Silvervine.Client.NET.Data
{
}

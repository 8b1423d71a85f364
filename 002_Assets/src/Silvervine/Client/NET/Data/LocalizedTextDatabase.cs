using Silvervine.Core.NET;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;
using ClientMV.Localization;

namespace Silvervine.Client.NET.Data
{
}

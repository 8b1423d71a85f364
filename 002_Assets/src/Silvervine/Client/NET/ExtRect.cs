using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using Animator = UnityEngine.Animator;

namespace Silvervine.Client.NET
{
}

using Sirenix.OdinInspector;
using ClientMV.Data;
using UnityEngine;

namespace ClientMV.AssetBundle
{
}

using ClientMV.Data;
using ClientMV.UI;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.DeckEditor
{
}

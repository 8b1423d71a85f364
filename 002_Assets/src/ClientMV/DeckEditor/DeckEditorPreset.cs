using ClientMV.Data;
using ClientMV.EditMenu;
using ClientMV.Protocol;
using Sirenix.OdinInspector;
using UnityEngine;

namespace ClientMV.DeckEditor
{
}

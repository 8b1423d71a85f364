using ClientMV.Data;
using ClientMV.Protocol;
using ClientMV.UI;
using DeckGuideUnitHandle = ClientMV.EditMenu.DeckGuideUnit;

namespace ClientMV.EditMenu
{
}

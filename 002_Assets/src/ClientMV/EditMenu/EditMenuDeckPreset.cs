using ClientMV.Data;
using ClientMV.Protocol;
using ClientMV.UI;

namespace ClientMV.EditMenu
{
}

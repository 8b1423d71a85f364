namespace ClientMV.UI
{
}

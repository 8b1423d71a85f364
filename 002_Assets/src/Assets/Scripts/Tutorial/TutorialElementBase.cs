namespace ClientMV
{
}

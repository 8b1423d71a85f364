namespace ClientMV.Presentation
{
}

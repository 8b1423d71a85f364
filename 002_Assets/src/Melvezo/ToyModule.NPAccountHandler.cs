using WELVIVIK;

namespace Melvezo
{
	public partial class ToyModule : INPListener
	{
	}
}

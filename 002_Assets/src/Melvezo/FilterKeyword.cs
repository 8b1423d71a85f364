/*
 * Holds a named filter keyword constant for shared use.
 */
namespace Melvezo
{
    public class FilterKeyword
	{
		public const string THIS = "#This"; 
    }
}

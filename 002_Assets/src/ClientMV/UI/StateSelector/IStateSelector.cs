/*
 * One method that sets a state by its name and returns a bool.
 */
namespace ClientMV.UI.StateSelector
{
    public interface IStateSelector
    {
        bool Set(string name);
    }
}

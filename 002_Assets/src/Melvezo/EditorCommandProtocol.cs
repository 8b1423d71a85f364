/*
 * Lists the editor command messages. Each Add takes the next id after the base Version pair, and
 * Finish then fixes the hash, so both ends must list the same types in the same order.
 */
namespace Melvezo
{
public class EditorCommandProtocol : MessageProtocol
{
	public const int DEFAULT_PORT = 54321;

	public EditorCommandProtocol()
	{
		Add<MessageLogOutput.Log>();
		Add<MessageLogOutput.Exception>();
		Add<Watcher.VariablesListed>();
		Add<Watcher.VariableEdited>();
		Add<Watcher.ExecuteCommandLine>();
		Add<Watcher.Reporting>();
		Add<DevCommandManager.CommandAdded>();
		Add<DevCommandManager.CommandRemoved>();
		Add<DevCommandManager.ExecuteCommandLineCall>();
		Add<DevCommandManager.SaveFileCall>();
		Finish();
	}
}
}

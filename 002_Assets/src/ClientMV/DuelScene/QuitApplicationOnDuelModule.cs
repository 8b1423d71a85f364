/*
 * Saves the running duel when the application pauses or starts to quit. The first quit message
 * cancels the quit, saves the duel, sets a flag and then asks to quit again. If that second quit
 * reaches the handler, the flag lets it go through without being cancelled. A pause message saves
 * only when it reports pausing, not resuming.
 */
using Melvezo;

namespace ClientMV.DuelScene 
{
internal class QuitApplicationOnDuelModule : Module
{
    private bool isQuit = false;

    [Handler]
    private void HandlerOnQuit(InitialExecution.Quitting msg)
    {
        // Without this flag, each new quit request would be cancelled again and the application
        // could never close.
        if (!isQuit)
        {
            UnityEngine.Application.CancelQuit();
            SaveDuel();

            UnityEngine.Debug.Log("Quit");
            isQuit = true;
            UnityEngine.Application.Quit();
        }
    }

    [Melvezo.Handler]
    private void HandlerOnPause(InitialExecution.Paused msg)
    {
        if (msg.Pause)
        {
            UnityEngine.Debug.Log("Pause");
            SaveDuel();
        }
    }

    private void SaveDuel()
    {
        var duelSceneMain = GameSystem.FindModule<DuelSceneMainModule>();
        var duelModule = GameSystem.FindModule<DuelModule>();
        // Nothing is saved when either module is missing, for example when quitting outside a
        // duel.
        if(duelModule == null || duelSceneMain == null)
            return;
        
        var duel = duelModule.Duel;
        var duelParam = duelSceneMain.DuelSceneParameter;
        // Both the duel and its scene parameter are needed by the snapshot, so a half-set-up duel
        // is skipped.
        if(duel == null || duelParam == null)
            return;

        DuelSnapshot.SaveCurrentDuel(duel, duelParam);
    }
}
}

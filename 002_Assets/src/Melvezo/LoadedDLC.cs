/*
 * Tracks one DLC's load progress together with its definition and parsed list. IsLoaded accepts
 * both loaded states, while IsUpToDate requires LoadedUpToDate.
 */
namespace Melvezo
{
    public class LoadedDLC
    {
        public enum LoadState
        {
            Failed,
            Loading,
            Loaded,
            LoadedUpToDate,
        }

        public DLCDef Def;
        public DLCMetaFile Meta;
        public LoadState State;
        public string SourceWebPath;
        public int TotalSize;

        public bool IsLoaded { get { return (State == LoadState.Loaded || State == LoadState.LoadedUpToDate); } }
        public bool IsUpToDate { get { return (State == LoadState.LoadedUpToDate); } }
    }
}

/*
 * Holds global toggles: voice starts off, the ribbon starts on.
 */
namespace ClientMV
{
    public static class DevGlobal
    {
        public static bool VoiceEnable;
        public static bool RibbonEnable = true;
    }
}

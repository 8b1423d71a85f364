/*
 * Serializable timing values handed to each portrait layer's presentation scheduler.
 */
using System;

namespace ClientMV.AssetBundle.DownloadPresentation
{
    [Serializable]
    public class DownloadPresentationLayerParameter
    {
        public float WaveInterval = 0.1f;
        public float IdleTime = 2.0f;
    }
}

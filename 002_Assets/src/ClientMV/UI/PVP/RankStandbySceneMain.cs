/*
 * A MonoBehaviour whose Awake only calls Init, and Init has an empty body, so the component
 * performs no setup of its own.
 */
namespace ClientMV.UI.PVP
{
    using EvtaRel;
    using EvtaRel.Duel;
    using Melvezo;
    using DG.Tweening;
    using UnityEngine;
    using UnityEngine.UI;

    public class RankStandbySceneMain : MonoBehaviour
    {
        private void Awake()
        {
            Init();
        }
        private void Init()
        {
        }
    }
}

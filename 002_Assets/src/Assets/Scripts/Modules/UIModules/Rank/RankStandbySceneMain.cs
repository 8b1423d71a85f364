namespace ClientMV.UI.PVP
{
    using ClientMV.Duel;
    using ClientMV.Duel.RuleSelector;
    using ClientMV.UI.PlayerInfo;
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

/*
 * Prepares an elimination duel by preloading combat effects for every card in both players' decks
 * and hiding the leader info button. It also fits the duel camera's azimuth, field of view and
 * position to the screen's shape.
 */
using System.Collections.Generic;
using ClientMV.Presentation;
using EvtaRel;
using Melvezo;
using UnityEngine;

namespace ClientMV.DuelScene {
    public class EliminationMain {
        // 현재 대결 모듈이 필요해 참조
        private DuelModule duelModule;

        public EliminationMain(DuelModule duelModule) {
            this.duelModule = duelModule;
        }

        public void SetupElimination(PlayerNo myPlayerNo, DuelSceneParameter dsParam) {
            // 일단 카드 정보 다 가져와서

            List<CardDesc> targetCardDescList = new List<CardDesc>();
            targetCardDescList.AddRange(duelModule.Duel.GetPlayer(PlayerNo.Player1).GetDeck().Cards);
            targetCardDescList.AddRange(duelModule.Duel.GetPlayer(PlayerNo.Player2).GetDeck().Cards);

            // The list is not deduplicated, so a card name that appears in both decks or several
            // times is passed to TryLoadCardCombatEffects once per copy.
            foreach (CardDesc needToLoadCard in targetCardDescList) {
                EffectPreload.TryLoadCardCombatEffects(needToLoadCard.Name);
            }

            // 우상단 내 리더보기 버튼 비활성
            var duelSceneMainModule = GameSystem.FindModule<DuelSceneMainModule>();
            duelSceneMainModule.ShowMyLeaderInfoButton.SetActive(false);
        }

        #region Camera

        private readonly static float BASE_ASPECT = 1.333333333f;
        private readonly static float BASE_AZIMUTH = 296f;
        private readonly static float BASE_FOV = 60f;
        private readonly static Vector3 BASE_POSITION = new Vector3(2.92f, 7.44f, -5.97f);

        private readonly static float DIFF_DIVIDER = 0.832f;  // 가로 세로 비의 최대차가 DIFF_DIVIDER
        /// <summary>
        /// At a difference of exactly DIFF_DIVIDER, the full AZIMUTH_DIFF, FOV_DIFF and
        /// POSITION_DIFF apply. Nothing clamps the difference, so screens farther off push past
        /// them.
        /// </summary>
        private readonly static float AZIMUTH_DIFF = -4.0f;
        private readonly static float FOV_DIFF = 5.0f;
        private readonly static Vector3 POSITION_DIFF = new Vector3(-0.48f, 0.45f, 0.32f);

        public void SetCamera(Camera camera) {
            var duelCamera = camera.GetComponent<DuelSceneMainCamera>();
            if (duelCamera == null)
                return;

            // The under flag negates diff and the later factor negates it back, so each value
            // moves linearly with ratio minus BASE_ASPECT. For example, a 1920x1080 landscape
            // screen gives ratio 0.5625 and a signed difference of -0.771. That yields azimuth 296
            // + 3.71 = 299.7 and FOV 60 - 4.63 = 55.4.
            float ratio = (float)Screen.height / Screen.width;
            bool under = false;
            float diff = ratio - BASE_ASPECT;
            if (diff < 0) {
                under = true;
                diff = -diff;
            }

            duelCamera.Azimuth = BASE_AZIMUTH + AZIMUTH_DIFF / DIFF_DIVIDER * diff * (under ? -1 : 1);
            duelCamera.FOV = BASE_FOV + FOV_DIFF / DIFF_DIVIDER * diff * (under ? -1 : 1);
            duelCamera.UpdateValues(false);

            camera.transform.position = BASE_POSITION + POSITION_DIFF / DIFF_DIVIDER * diff * (under ? -1 : 1);
        }
        #endregion
    }
}

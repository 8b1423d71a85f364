/*
 * Binds the two player HUD objects to the outputs of a scene timeline, then shows them and plays
 * it. Initialize must run before Play; it does its work once, guarded by isInitialized, and hides
 * both HUDs until Play activates them.
 */
using System;
using Melvezo;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace ClientMV.PVPEntranceScene {
    [Obsolete]
    public class HUD : Module {
        [SceneObject("EntranceRoot/HUDMover")]
        private PlayableDirector director;

        private GameObject myPlayerHUD;
        private GameObject opponentPlayerHUD;

        private bool isInitialized;

        public void Initialize() {
            if (isInitialized)
                return;

            myPlayerHUD = GameObjectEx.Find("HUD_MyPlayer");
            opponentPlayerHUD = GameObjectEx.Find("HUD_OpponentPlayer");

            var i = 0;
            myPlayerHUD.AddComponent<Animator>();
            opponentPlayerHUD.AddComponent<Animator>();
            var timeline = (TimelineAsset)director.playableAsset;
            // Only the first timeline output binds to the player's HUD and every later output
            // binds to the opponent's HUD, so output order in the timeline asset matters.
            foreach (var output in timeline.outputs)
                director.SetGenericBinding(output.sourceObject, i++ == 0 ? myPlayerHUD : opponentPlayerHUD);

            myPlayerHUD.SetActive(false);
            opponentPlayerHUD.SetActive(false);
            isInitialized = true;
        }

        public void Play() {
            // Calling Play too early logs an error, initializes and returns without playing, so a
            // second call is needed to start the timeline.
            if (!isInitialized) {
                UnityEngine.Debug.LogError("HUD 초기화 이전에 Play를 호출합니다");
                Initialize();
                return;
            }

            myPlayerHUD.SetActive(true);
            opponentPlayerHUD.SetActive(true);
            director.Play();
        }
    }
}

/*
 * Shows or hides the objective display used in specific tutorial stages. All four arguments go
 * into one message at the current duration: the controller type, the text key, the literal text
 * and the visibility flag.
 */
using ClientMV.Presentation;
using EvtaRel;
using Melvezo;
using System;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// 特定チュートリアルステージ用の目的表示用コントロールショット
    /// 特定ステージ以外で使わないでください
    /// </summary>
    public class SetObjectiveControllerShot : PresentationShotBase {
        public SetObjectiveControllerShot(ObjectiveControllerType type,
                                          string textKey,
                                          string text,
                                          bool isShow) {
            messages.Add(duration, new SetObjectiveControllerMessage {
                    Type = type,
                    TextKey = textKey,
                    Text = text,
                    IsShow = isShow


            });
        }
    }
}

/*
 * Copies this component's sound settings onto the running SoundModule from a large inspector
 * button that is disabled outside play mode. Each value is assigned one by one to the module
 * property of the same name. If no module is found, an error is logged and nothing changes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using Sirenix.OdinInspector;
using ClientMV.UI;
using ClientMV.Sound;

public partial class SoundInspector : MonoBehaviour
{
    [DisableInEditorMode]
    [Button(ButtonSizes.Large)]
    public void ApplySettings()
    {
        var sound = Melvezo.GameSystem.FindModule<SoundModule>();
        if (sound != null)
        {
            sound.BlendRatio = this.BlendRatio;
            sound.UseSpatialBlend = this.UseSpatialBlend;
            sound.SpeakerAngle = this.SpeakerAngle;
            sound.WaitDuration = this.WaitDuration;
            sound.SilentDuration = this.SilentDuration;
            sound.FadeDuration = this.FadeDuration;
            sound.MinVolume = this.MinVolume;
            sound.PlayingTime = this.PlayingTime;
            sound.SilentTime = this.SilentTime;
        }
        else
        {
            Debug.LogError("사운드 모듈을 찾지 못했습니다.");
        }
    }
}

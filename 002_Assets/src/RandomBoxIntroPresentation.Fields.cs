/*
 * Fixed settings and working state for the random box intro: the prefab paths of its effects, a
 * reference screen and box size, the shake timing and the dim color, along with the card pack
 * data, the card pack and dim images, the camera and the tweens the presentation keeps.
 */
using ClientMV.UI.Shop;
using DG.Tweening;
using IxmeZa;
using System.Collections.Generic;
using UnityEngine;

// RandomBoxIntroPresentation 의 필드 (값은 RandomBoxOpeningPresentation 과 같은 연출 값)
public partial class RandomBoxIntroPresentation {
    private readonly string screenDimGameObjectName = "ScreenDim";
    private readonly int openingPresentationSortingOrder = 5000;

    private readonly string epicAuraEffectPrefabPath = "Prefabs/Cutscene/RandomBox/Fx_RandomBox_UIOpenFrontAura";
    // 전설 카드용 오라: 어느 판에도 경로가 없어 에픽 오라 이름 뒤에 _Legendary 를 붙였습니다
    private readonly string legendAuraEffectPrefabPath = "Prefabs/Cutscene/RandomBox/Fx_RandomBox_UIOpenFrontAura_Legendary";
    private readonly string frontCurtainEffectPrefabPath = "Prefabs/Cutscene/RandomBox/Fx_RandomBox_OpenFrontCurtain";
    private readonly string glowEffectPrefabPath = "Prefabs/Cutscene/RandomBox/Fx_RandomBox_UIGlow";
    private readonly string openStartEffectPrefabPath = "Prefabs/Cutscene/RandomBox/Fx_RandomBox_UIOpenFrontStart";
    private readonly string openBackEffectPrefabPath = "Prefabs/Cutscene/RandomBox/Fx_RandomBox_UIOpenBackStart";

    /// <summary>
    /// A portrait reference size of 9:16, so the 400 by 400 box image spans 400/720, about 56
    /// percent, of its width.
    /// </summary>
    private readonly Vector2 screenResolution = new Vector2( 720, 1280 );
    private readonly Vector2 randomBoxImageSize = new Vector2( 400, 400 );
    private readonly float shakeDuration = 2.5f;
    private readonly float shakeMagnitude = 15;
    /// <summary>
    /// The three-argument Color constructor sets alpha to 1, so this dim color is fully opaque as
    /// written.
    /// </summary>
    private readonly Color dimColor = new Color( 0.086f, 0.145f, 0.176f );

    private RandomBoxCardPackData randomBoxCardPackData;
    private RandomBoxCardPackImage cardPackImage;
    private ScreenDimImage screenDimImage;
    private Camera gameCamera;
    private List<Tween> tweenKeeper = new List<Tween>();

    // DOVirtualEx.DelayedCallFix 는 확장 메서드라 using static 으로는 이름만으로 부를 수 없습니다
    static Sequence DelayedCallFix(float delay, TweenCallback action) {
        return DOVirtualEx.DelayedCallFix( delay, action );
    }
}

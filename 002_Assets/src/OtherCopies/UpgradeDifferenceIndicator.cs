/*
 * Plays the stat-gain pop-ups shown when a card is upgraded. Named text groups under this object
 * show a plus value and a unit, swell and fade, and a trail effect can arc between two points.
 * Glow and trail prefabs come from a pool prepared on Awake. Tweens and effects started here are
 * recorded in the tweens and effects lists, so Reset can kill and remove them together, and
 * ResetCanvasGroupAlpha restores the faded groups.
 */
using DG.Tweening;
using System;
using UnityEngine;
using ClientMV.CommonTools;
using IxmeZa;
using UnityEngine.UI;
using ClientMV.Presentation;
using ClientMV.Localization;
using Melvezo;

/// <summary>
/// 카드 업그레이드시 스탯 상승량을 보여주는 컴포넌트
/// 
/// 컴포넌트화를 위해 스태틱 메소드를 지양합니다
/// </summary>
public partial class UpgradeDifferenceIndicator : MonoBehaviour {
    private void Awake()
    {
        PrepareEffects();
    }

    /// <summary>
    /// 이펙트 풀 준비 
    /// </summary>
    private void PrepareEffects()
    {
        // One pooled instance is prepared for each effect path.
        EffectPrefabPool.PreparePool(GLOW_PATH, 1);
        EffectPrefabPool.PreparePool(TRAIL_PATH, 1);
    }

    public void ControlSingleTextGroup(string childName, bool isActive)
    {
        var textGroup = gameObject.FindChild(childName);
        textGroup.SetActive(isActive);
    }
   
    public void PlaySingleTextGroupAppear( string childName, int value, string unitName, Color color, bool playGlow = false )
    {
        var textGroupGo = gameObject.FindChild( childName );

        var numberText = textGroupGo.FindChild( "Number" ).GetComponent<Text>();
        // A value of 3 shows as +3; number and unit get the same colour.
        numberText.CheckDefaultFont().text = "+" + value;
        numberText.color = color;

        var unitText = textGroupGo.FindChildByName( "Unit" ).GetComponent<Text>();
        unitText.CheckDefaultFont().text = unitName;
        unitText.color = color;
        
        // The copy is made after the texts are filled, so it shows the same value. It fades to 0.1
        // while its Number scales to 1.4 over EnlargedDuration, and is then destroyed.
        var enlargedGo = Instantiate(textGroupGo, transform);        
        var fadeTweener = enlargedGo.GetComponent<CanvasGroup>().DOFade(0.1f, EnlargedDuration);
        tweens.Add(fadeTweener);

        var numberOfEnlargedGo = enlargedGo.FindChild("Number");

        var targetCanvasGroup = textGroupGo.GetComponent<CanvasGroup>();

        GameObject glowEffect = null;
        if (playGlow)
        {
            glowEffect = PlayGlowEffect(target: textGroupGo).gameObject;
        }

        // capturedGo is this whole indicator, not the text group, so when a group's final fade
        // ends, the entire object is hidden.
        var capturedGo = gameObject;
        var enlargeTweener = numberOfEnlargedGo.transform
            .DOScale(new Vector3(1.4f, 1.4f, 1f), EnlargedDuration)
            .OnComplete(() =>
            {
                Destroy(enlargedGo);

                // After the copy is gone, the original group waits IdleDuration, then fades to 0
                // over MainFadeDuration.
                var seq = DOTween.Sequence();
                seq.AppendIntervalFix(IdleDuration);
                seq.AppendCallbackFix(() =>
                {
                    var delayedFade = targetCanvasGroup
                        .DOFade(0, MainFadeDuration)
                        .OnComplete(()=>
                    {
                        capturedGo.SetActive(false);

                        if(glowEffect != null)
                        {
                            EffectTool.Destroy(glowEffect);
                        }
                    });

                    // These tweens are added from callbacks, so a Reset only reaches them once
                    // they have started.
                    tweens.Add(delayedFade);
                });

                tweens.Add(seq);
            });
        
        tweens.Add(enlargeTweener);
    }

    /// <summary>
    /// 모든 캔버스 그룹의 알파값을 1로 리셋
    /// </summary>
    public void ResetCanvasGroupAlpha()
    {
        // Inactive children are skipped by this call, so their groups keep their alpha.
        var canvasGroups = gameObject.GetComponentsInChildren<CanvasGroup>();

        foreach (var canvasGroup in canvasGroups)
        {
            canvasGroup.alpha = 1;
        }
    }

    /// <summary>
    /// 스팟라이트 -> 좌하 텍스트 이펙트 플레이
    /// </summary>
    /// <param name="parent">부모 Transform</param>
    /// <param name="startPos">스팟라이트 이펙트 Transform</param>
    /// <param name="endPos">좌하 텍스트 Transform</param>
    /// <param name="onComplete"> 이펙트 연출 종료시 호출 콜백</param>
    public void PlayTrailEffect(Transform parent, Vector3 startPos, Vector3 endPos, Action onComplete = null)
    {
        var trailGo = EffectPrefabPool.Spawn(
            TRAIL_PATH, 
            parent, 
            null).gameObject;

        trailGo.transform.position = startPos;

        // ---- 베지어 곡선 이펙트 위치 구하기 ( 포물선 ) ---- //

        var startPosVec2 = (Vector2)startPos;
        var endPosVec2 = (Vector2)endPos;
        var zValue = startPos.z;

        var toVector = endPosVec2 - startPosVec2;
        var normalVector = toVector.Rotate( 90 ).normalized;
        // The arc bulges sideways by 100 times the distance over 300, clamped to between 0.6 and
        // 1. A distance of 150 gives 60 and a distance of 600 gives 100.
        var orthogonalVector  = normalVector * 100 * Mathf.Min( Mathf.Max(Vector2.Distance(endPosVec2, startPosVec2) / 300, 0.6f), 1f);
        
        // 포물선의 높이 - 작을수록 이펙트가 작아짐.
        var size = 1f;

        var trailTweener = 0f.ToFloat( 1f, 0.5f, t => 
        {
            // t(1 - t) peaks at 0.25 when t is 0.5, so the widest bulge is a quarter of
            // orthogonalVector. The z value stays that of startPos.
            var pos = startPosVec2 + toVector * t + t * (1 - t) * orthogonalVector * size;
            trailGo.transform.position = new Vector3( pos.x, pos.y, zValue );

        }).OnComplete(()=> 
            {           
                // 연출 종료 후 콜백
                onComplete?.Invoke();

                // 이펙트 자동 반환이 무한 반복이기 때문에 지속시간 1초 설정
                DOVirtualEx.DelayedCallFix(1f, () =>
                {
                    // The check skips a trail that Reset has already destroyed.
                    if (trailGo != null)
                    {
                        // 오브젝트 풀에서 꺼낸 이펙트 삭제
                        Destroy(trailGo);
                    }
                }, false);         
            }
        );

        effects.Add(trailGo);
        tweens.Add(trailTweener);
    }

    public GameObject GetChild( string childName )
    {
        return this.gameObject.FindChild( childName );
    }

    /// <summary>
    /// 물음표 강조 이펙트 연출
    /// </summary>
    /// <param name="target">강조할 대상 - 물음표</param>
    private GameObject PlayGlowEffect( GameObject target )
    {
        // The glow goes under this object's parent and is moved to the last sibling so it draws on
        // top, at the target's position.
        var glowEffect = EffectTool.PlayOnce(GLOW_PATH, gameObject.transform.parent, true);

        glowEffect.transform.SetAsLastSibling();
        glowEffect.GetComponent<RectTransform>().position = target.transform.position;

        effects.Add(glowEffect.gameObject);

        return glowEffect;
    }

    /// <summary>
    /// Tween 및 모든 이펙트 삭제
    /// </summary>
    public void Reset()
    {
        foreach (var tween in tweens)
        {
            // Kill(false) does not complete the tweens, so their OnComplete callbacks, such as
            // hiding the object or destroying the glow, never run.
            tween?.Kill(false);
        }
        tweens.Clear();

        foreach (var effect in effects)
        {
            // Effects already destroyed, by the trail's delayed destroy or the glow's callback,
            // compare equal to null and are skipped.
            if(effect != null)
            {
                Destroy(effect);
            }
        }
        effects.Clear();
    }
}

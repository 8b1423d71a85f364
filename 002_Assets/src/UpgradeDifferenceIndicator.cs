/*
 * Plays short UI effects for an upgrade result: a "+value unit" text group that pops, holds and
 * fades out, an optional glow behind it, and a trail piece flying along a curved path. Both effect
 * prefabs are pooled in Awake. PlaySingleTextGroupAppear ends by deactivating this whole object
 * and leaves the group's canvas alpha at 0, so ResetCanvasGroupAlpha and reactivation are needed
 * before it is shown again.
 */
using System;
using ClientMV.CommonTools;
using ClientMV.Localization;
using ClientMV.Presentation;
using DG.Tweening;
using Melvezo;
using IxmeZa;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeDifferenceIndicator : MonoBehaviour
{
    private const string GLOW_PATH = "Prefabs/FX/Fx_UI_ExpGet_Glow";
    private const string TRAIL_PATH = "Prefabs/FX/Fx_UI_ExpGet_Piece";
    /// <summary>
    /// Stage timings; with the defaults the text group stays on screen for 0.5 + 1.0 + 0.6 = 2.1
    /// seconds.
    /// </summary>
    [HideInInspector] public float EnlargedDuration = 0.5f;
    [HideInInspector] public float IdleDuration = 1.0f;
    [HideInInspector] public float MainFadeDuration = 0.6f;

    void Awake()
    {
        PrepareEffects();
    }

    private void PrepareEffects()
    {
        EffectPrefabPool.PreparePool(GLOW_PATH);
        EffectPrefabPool.PreparePool(TRAIL_PATH);
    }

    public void ControlSingleTextGroup(string childName, bool isActive)
    {
        var target = gameObject.FindChild(childName);
        target.SetActive(isActive);
    }

    /// <summary>
    /// 1행의 수치 그룹 재생. 1행 : 카드 레벨업 수치
    /// </summary>
    /// <param name="childName">1행의 수치 그룹. Indicator/Header</param>
    /// <param name="value">증감 수치</param>
    /// <param name="unitName">증감 필드명</param>
    /// <param name="color">텍스트 color</param>
    public void PlaySingleTextGroupAppear(string childName, int value, string unitName, Color color, bool playGlow = false)
    {
        var targetGroup = gameObject.FindChild(childName);

        var targetNumber = targetGroup.FindChild("Number");
        var numberText = targetNumber.GetComponent<Text>();
        numberText.CheckDefaultFont().text = "+" + value.ToString();
        numberText.color = color;

        var targetUnit = targetGroup.FindChildByName("Unit");
        var unitText = targetUnit.GetComponent<Text>();
        unitText.CheckDefaultFont().text = unitName;
        unitText.color = color;

        // 1. 숫자 확대 애니메이션
        var enlargedGo = Instantiate(targetGroup, transform);
        var enlargedCanvasGroup = enlargedGo.GetComponent<CanvasGroup>();

        enlargedCanvasGroup.DOFade(0.1f, EnlargedDuration);
        var enlargedGoNumber = enlargedGo.FindChild("Number");
        var targetCanvasGroup = targetGroup.GetComponent<CanvasGroup>();

        GameObject glowEffect = null;
        if (playGlow)
        {
            glowEffect = PlayGlowEffect(targetGroup);
        }

        enlargedGoNumber.transform.DOScale(new Vector3(1.4f, 1.4f, 1.0f), EnlargedDuration).OnComplete(() =>
        {
            Destroy(enlargedGo);

            // 2. 확대된 대기 상태 유지 애니메이션                        
            var sq = DOTween.Sequence();  // 런타임 시 시퀀스 생성 필수
            sq.AppendIntervalFix(IdleDuration);

            // 3. 요소 전체 fadeOut 
            sq.AppendCallbackFix(() =>
            {
                // Fades the original group, then deactivates this object and destroys the glow.
                targetCanvasGroup.DOFade(0f, MainFadeDuration).OnComplete(() =>
                {
                    gameObject.SetActive(false); // 일회용 오브젝트 지정.

                    if (glowEffect != null)
                    {
                        EffectTool.Destroy(glowEffect);
                    }
                });
            });
        });
    }

    public void ResetCanvasGroupAlpha()
    {
        // GetComponentsInChildren without an argument skips inactive children, so canvas groups on
        // hidden children keep their alpha.
        var cgs = gameObject.GetComponentsInChildren<CanvasGroup>();
        foreach (var cg in cgs)
        {
            cg.alpha = 1;
        }
    }

    /// <summary>
    /// 트레일 이펙트 재생.
    /// </summary>
    /// <param name="parent">생성 대상 부모</param>
    /// <param name="startPos">출발 지점</param>
    /// <param name="endPos">도착 지점</param>
    /// <param name="onComplete">완료 콜백</param>
    public void PlayTrailEffect(Transform parent, Vector3 startPos, Vector3 endPos, Action onComplete = null)
    {
        // 프리팹 스폰. 풀링으로 한다!
        var trailGo = EffectPrefabPool.Spawn(TRAIL_PATH, parent, null);

        trailGo.transform.position = startPos;

        Vector2 from = startPos; // implicit conversion
        Vector2 to = endPos;

        // Converting to Vector2 drops z, so the start depth is saved here and reapplied each
        // frame.
        float zValue = startPos.z;  // 고정

        var lineVector = to - from;
        var orthoVector = lineVector.Rotate(90).normalized;
        // The sideways bulge grows with distance and is clamped between 60 and 100 units: points
        // 150 apart give 0.5, raised to 0.6, so 60, and points 600 apart give 1, so 100.
        var finalOrthoVector = orthoVector * 100 * Mathf.Min(Mathf.Max(Vector2.Distance(to, from) / 300, 0.6f), 1);
        float size = 1.0f;

        var tweener = DOTweenEx.ToFloat(0, 1, 0.5f, delegate (float t)
        {
            // t(1 - t) is zero at both ends and 0.25 at t = 0.5, so the piece starts and ends
            // exactly on the points and bows out by a quarter of finalOrthoVector midway, which is
            // 15 units in the 60 case.
            Vector2 p = from + lineVector * t + t * (1 - t) * finalOrthoVector * size;
            trailGo.transform.position = new Vector3(p.x, p.y, zValue);

        }).OnComplete(() =>
        {
            onComplete?.Invoke();
            // onComplete runs on arrival, and the piece is destroyed one second later.
            DOVirtualEx.DelayedCallFix(1, () =>
            {
                if (trailGo != null) Destroy(trailGo);
            });
        });
    }

    /// <summary>
    /// 해당 이름의 자식 오브젝트 참조 반환
    /// </summary>
    public GameObject GetChild(string childName)
    {
        return gameObject.FindChild(childName);
    }

    #region 내부 함수들
    /// <summary>
    /// 글로우 이펙트 스폰
    /// </summary>
    private GameObject PlayGlowEffect(GameObject target)
    {
        var go = EffectTool.PlayOnce(GLOW_PATH, gameObject.transform.parent, true);
        // Spawned under this object's parent and moved to the last sibling so it draws above the
        // other siblings, then placed over the target group.
        go.transform.SetAsLastSibling();
        RectTransform rectTransform = go.GetComponent<RectTransform>();
        rectTransform.position = target.transform.position;
        return go;
    }
    #endregion
}

/*
 * Shows a long number in a Text and animates changes by counting from the shown value to the
 * target over countDuration seconds in a coroutine. Every entry point first stops any running
 * count, so a new target starts counting from whatever value is currently shown.
 */
using System.Collections;
using System.Globalization;
using ClientMV.Sound;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 숫자 텍스트(재화, 경험치, 점수)를 새 값까지 세어 가며 바꾸는 컴포넌트. 숫자는 지역 형식(천 단위 구분)으로 씁니다.
/// </summary>
public class ValueTextUpdater : MonoBehaviour
{
	[SerializeField]
	Text valueText;

	[SerializeField]
	float countDuration = 0.5f;

	long currentValue;
	long targetValue;
	Coroutine counting;

	public static string GetLocaleValue(long value)
	{
		// N0 gives group separators and no decimals: 1234567 becomes "1,234,567" under en-US.
		return value.ToString("N0", CultureInfo.CurrentCulture);
	}

	public void InitValue(long value)
	{
		StopCounting();
		currentValue = value;
		targetValue = value;
		ApplyText();
	}

	public void UpdateValue(long value, UISound countSound)
	{
		StopCounting();
		targetValue = value;
		// An inactive component cannot start a coroutine, so it jumps straight to the target, as
		// it also does for an unchanged value.
		if (currentValue == targetValue || !isActiveAndEnabled)
		{
			Skip();
			return;
		}
		SoundModule.PlayUISound(countSound);
		counting = StartCoroutine(Count());
	}

	public void Skip()
	{
		StopCounting();
		currentValue = targetValue;
		ApplyText();
	}

	IEnumerator Count()
	{
		long from = currentValue;
		float elapsed = 0f;
		while (elapsed < countDuration)
		{
			elapsed += Time.deltaTime;
			// Truncates the scaled difference toward zero. Counting from 0 to 1000 over 0.5 s
			// shows about 200 at 0.1 s. A countDuration of zero or less skips the loop.
			currentValue = from + (long)((targetValue - from) * Mathf.Clamp01(elapsed / countDuration));
			ApplyText();
			yield return null;
		}
		counting = null;
		currentValue = targetValue;
		ApplyText();
	}

	void StopCounting()
	{
		if (counting != null)
		{
			StopCoroutine(counting);
			counting = null;
		}
	}

	void ApplyText()
	{
		if (valueText == null)
		{
			valueText = GetComponent<Text>();
		}
		if (valueText != null)
		{
			valueText.text = GetLocaleValue(currentValue);
		}
	}
}

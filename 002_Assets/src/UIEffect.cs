using EvtaRel.Data;
using UnityEngine;

/// <summary>
/// UI 그래픽(Image, RawImage)에 붙는 효과 컴포넌트. 흑백(Grayscale)과 블렌드 모드를 가집니다.
/// 그리는 일은 셰이더가 하므로 여기서는 그 설정값만 들고 있습니다.
/// </summary>
[DisallowMultipleComponent]
public class UIEffect : MonoBehaviour
{
	[SerializeField]
	private bool useGrayscale;

	[SerializeField]
	[Range(0f, 1f)]
	private float grayscaleStrength = 1f;

	[SerializeField]
	private Gradient grayscaleRamp;

	[SerializeField]
	private BlendMode blendMode = BlendMode.Default;

	/// <summary>
	/// 흑백으로 그릴지 여부
	/// </summary>
	public bool UseGrayscale
	{
		get { return useGrayscale; }
		set { useGrayscale = value; }
	}

	/// <summary>
	/// 흑백 정도 [0 ~ 1]
	/// </summary>
	public float GrayscaleStrength
	{
		get { return grayscaleStrength; }
		set { grayscaleStrength = value; }
	}

	/// <summary>
	/// 흑백으로 바꿀 때 밝기에 따라 입힐 색
	/// </summary>
	public Gradient GrayscaleRamp
	{
		get { return grayscaleRamp; }
		set { grayscaleRamp = value; }
	}

	public BlendMode BlendMode
	{
		get { return blendMode; }
		set { blendMode = value; }
	}

	/// <summary>
	/// 블렌드 모드의 다른 이름. Normal 은 섞지 않고 그리는 기본 모드입니다.
	/// </summary>
	public static class BlendModes
	{
		public const BlendMode Normal = BlendMode.Default;
	}
}

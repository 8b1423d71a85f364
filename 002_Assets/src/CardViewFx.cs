/*
 * A card effect layer whose sprite and optional additive mask come from a path of the form
 * bundle/asset, with blend mode, offset, scale and displacement applied through its image-effect
 * components. Initialize registers the component with its dispatcher and the game system once,
 * whether it runs first from Awake, OnEnable or a Path assignment. OnDestroy unregisters it.
 * Setting Path loads the sprite and records its resolution, which Scale then uses to convert
 * between the value callers see and the value stored on the resize component, so Path must be
 * assigned before Scale.
 */
using System;
using ClientMV.AssetBundle;
using EvtaRel.Data;
using DG.Tweening;
using Melvezo;
using IxmeZa;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[ExecuteInEditMode]
public class CardViewFx : UIBehaviour, IDispatcherHolder, ICardViewFx
{
	public Dispatcher Dispatcher = new Dispatcher();

	private CardDataImageResolution imageResolution;

	private bool useExtended;

	[SceneObject("./")]
	private Image fxImage;

	[SceneObject("./")]
	private ResizableImage fxResize;

	[SceneObject("./")]
	private UIEffect effect;

	/// <summary>
	/// Not serialized, so the registration guard starts false on every new instance and copy.
	/// </summary>
	[NonSerialized]
	private bool isInitialized;

	private string path;

	private float displacement;

	public string Path
	{
		get
		{
			return path;
		}
		set
		{
			path = value;
			UpdateSprites();
		}
	}

	public BlendMode BlendMode
	{
		get
		{
			return effect.BlendMode;
		}
		set
		{
			effect.BlendMode = value;
		}
	}

	public Vector3 Offset
	{
		get
		{
			return fxResize.Offset;
		}
		set
		{
			fxResize.Offset = value;
		}
	}

	public Vector2 Scale
	{
		get
		{
			// The resize component stores the scale divided by the sprite's resolution scale, and
			// the getter multiplies it back. For example, with a resolution scale of 2, setting
			// (1,1) stores (0.5,0.5) and reads back (1,1).
			return fxResize.Scale * imageResolution.ResolutionScale();
		}
		set
		{
			fxResize.Scale = value / imageResolution.ResolutionScale();
		}
	}

	public float Displacement
	{
		get
		{
			// An attached effect always reports zero displacement; the stored value returns once
			// it is detached.
			return (!IsAttached) ? displacement : 0f;
		}
		set
		{
			displacement = value;
		}
	}

	public bool IsAttached { get; set; }

	public bool UseExtended
	{
		get
		{
			return useExtended;
		}
		set
		{
			// The mask is reloaded only when the flag actually changes, and this requires Path to
			// already hold at least two separated parts.
			if (useExtended != value)
			{
				useExtended = value;
				string[] array = path.Split(Separator.DIRECTORY_SEPARATORS);
				UpdateMask(array[0], array[1]);
			}
		}
	}

	public bool IsDestroyable
	{
		get
		{
			return true;
		}
	}

	protected override void Awake()
	{
		Initialize();
	}

	protected override void OnEnable()
	{
		Initialize();
	}

	protected override void OnDestroy()
	{
		if (GameSystem.IsInitialized && isInitialized)
		{
			GameSystem.UnregisterObject(this);
		}
		Dispatcher.Cleanup();
	}

	public void Set(CardViewFxData fxData)
	{
		// Path goes first because loading the sprite sets the image resolution that the Scale
		// setter divides by.
		Path = fxData.Path;
		BlendMode = fxData.BlendMode;
		Offset = fxData.Offset;
		Scale = (Vector2)fxData.Scale;
		Displacement = fxData.Displacement;
		IsAttached = fxData.IsAttached;
	}

	public void SetActive(bool value)
	{
		base.gameObject.SetActive(value);
	}

	Dispatcher IDispatcherHolder.Dispatcher
	{
		get
		{
			return Dispatcher;
		}
	}

	/// <summary>
	/// Guarded by isInitialized, so repeated calls from Awake, OnEnable and UpdateSprites register
	/// only once.
	/// </summary>
	protected void Initialize()
	{
		if (!isInitialized)
		{
			Dispatcher.RegisterMethods(this);
			GameSystem.RegisterObject(this);
			isInitialized = true;
			OnInitialize();
		}
	}

	protected virtual void OnInitialize()
	{
	}

	private void UpdateSprites()
	{
		// A Path can be assigned before Awake has run, so initialization is forced here.
		Initialize();
		// The first part is the bundle name and the second the asset name; a path without a
		// separator throws on array[1].
		string[] array = path.Split(Separator.DIRECTORY_SEPARATORS);
		fxImage.sprite = AssetBundleManager.LoadCardAsset<Sprite>(array[0], array[1], out imageResolution);
		UpdateMask(array[0], array[1]);
	}

	private void UpdateMask(string bundleName, string assetName)
	{
		// Only a MaskedImage resize component takes a mask; any other type leaves the mask
		// untouched.
		MaskedImage maskedImage = fxResize as MaskedImage;
		if (maskedImage != null)
		{
			Texture2D texture2D = AssetBundleManager.LoadCardAsset<Texture2D>(bundleName, assetName + "_mask");
			if (texture2D == null && UseExtended)
			{
				// The "_mask" asset is looked up in the card bundle first and in the bundled
				// resources only in extended mode. A null result is still assigned and clears any
				// earlier mask.
				texture2D = BundleResources.Load<Texture2D>(string.Format("Images/Card/{0}_mask", assetName));
			}
			maskedImage.AdditiveMaskTexture = texture2D;
		}
	}

	GameObject ICardViewFx.gameObject
	{
		get
		{
			return base.gameObject;
		}
	}

	Transform ICardViewFx.transform
	{
		get
		{
			return base.transform;
		}
	}
}

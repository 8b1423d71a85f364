/*
 * Defines State, a named bundle of overrides for UI components, and the property types it holds.
 * Each property pairs a component reference with values and a flag per value, and its Apply writes
 * only the flagged values. State.Apply walks its lists in a fixed order, ending with nested state
 * and tween selectors, so those switch after this object's own properties are set. StateHelper is
 * empty.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using System;
using static ClientMV.Data.DB;
using ClientMV.Localization;
using Melvezo;
using UnityEngine.UI;

namespace ClientMV.UI.StateSelector
{
    internal class StateHelper
    {
    }

    #region AbstractProperty
    /// <summary>
    /// Base for one override: Component is the object written to, and Apply writes the enabled
    /// values into it.
    /// </summary>
    internal abstract class BaseProperty<TC> where TC : Component
    {
        public TC Component;

        public abstract void Apply();

        /// <summary>
        /// 객체의 얕은 복사본을 반환합니다
        /// </summary>
        /// <returns>객체의 얕은 복사본</returns>
        public BaseProperty<TC> Clone()
        {
            // Component and reference-typed values such as a Sprite or Gradient end up shared
            // between the original and the clone.
            return this.MemberwiseClone() as BaseProperty<TC>;
        }
    }
    #endregion

    #region GameObjectProperty
    [Serializable]
    internal class GameObjectProperty : BaseProperty<Transform>
    {
        public bool Active;
        public bool UseActive;

        public override void Apply()
        {
            // Active is written only when UseActive is set, and the same flag pattern holds for
            // every property type below.
            if (UseActive)
            {
                Component.SetActive(Active);
            }
        }
    }

    [Serializable]
    internal class StateSelectorProperty : BaseProperty<StateSelector_V3>
    {
        public string StateName;
        public bool UseStateName;

        public override void Apply()
        {
            if (UseStateName)
            {
                // Switches a nested StateSelector_V3. A name with no matching state leaves it
                // unchanged, since Set's false result is ignored here.
                Component.Set(StateName);
            }
        }
    }

    [Serializable]
    internal class TweenSelectorProperty : BaseProperty<TweenSelector_V3>
    {
        public string TweenName;
        public bool UseTweenName;

        public override void Apply()
        {
            if (UseTweenName)
            {
                Component.Set(TweenName);
            }
        }
    }

    [Serializable]
    internal class RectTransformProperty : BaseProperty<RectTransform>
    {
        public Vector3 LocalPosition;
        public bool UseLocalPosition;
        public Quaternion Rotation;
        public bool UseRotation;
        public Vector3 LocalScale;
        public bool UseLocalScale;

        public override void Apply()
        {
            if (UseLocalPosition)
            {
                Component.localPosition = LocalPosition;
            }

            if (UseRotation)
            {
                // Rotation is written to rotation, which is world space, while position and scale
                // are written to local values.
                Component.rotation = Rotation;
            }

            if (UseLocalScale)
            {
                Component.localScale = LocalScale;
            }
        }
    }

    [Serializable]
    internal class GraphicProperty : BaseProperty<Graphic>
    {
        public Color Color;
        public bool UseColor;

        public override void Apply()
        {
            if (UseColor)
            {
                Component.color = Color;
            }
        }
    }

    [Serializable]
    internal class TextProperty : BaseProperty<Text>
    {
        public string Text;
        public bool UseText;
        public int FontSize;
        public bool UseFontSize;

        public override void Apply()
        {
            if (UseText)
            {
                // Text is used as a localization key when the repository contains it, and
                // otherwise shown as literal text.
                if (ClientMV.Data.DB.LocalizationDataRepository.Contains(Text))
                {
                    Component.CheckDefaultFont().text = ClientMV.Data.DB.LocalizationDataRepository.TranslateText(Text);
                }
                else
                {
                    Component.CheckDefaultFont().text = Text;
                }
            }

            if (UseFontSize)
            {
                Component.fontSize = FontSize;
            }
        }
    }

    [Serializable]
    internal class ImageProperty : BaseProperty<Image>
    {
        public Sprite Sprite;
        public bool UseSprite;
        public bool UseNativeSize = true;

        public override void Apply()
        {
            if (UseSprite)
            {
                Component.sprite = Sprite;
                // UseNativeSize defaults to true, so a new sprite also resizes the Image to the
                // sprite's native size. It has no effect unless UseSprite is set.
                if (UseNativeSize)
                {
                    Component.SetNativeSize();
                }
            }
        }
    }

    [Serializable]
    internal class SelectableProperty : BaseProperty<Selectable>
    {
        public bool Interactable;
        public bool UseInteractable;

        public override void Apply()
        {
            if (UseInteractable)
            {
                Component.interactable = Interactable;
            }
        }
    }

    [Serializable]
    internal class CanvasGroupProperty : BaseProperty<CanvasGroup>
    {
        public float Alpha;
        public bool UseAlpha;
        public bool BlocksRaycasts;
        public bool UseBlocksRaycasts;

        public override void Apply()
        {
            if (UseAlpha)
            {
                // Sets the CanvasGroup's alpha to Alpha.
                Component.alpha = Alpha;
            }

            if (UseBlocksRaycasts)
            {
                Component.blocksRaycasts = BlocksRaycasts;
            }
        }
    }

    [Serializable]
    internal class ShadowProperty : BaseProperty<Shadow>
    {
        public Color EffectColor;
        public bool UseEffectColor;

        public override void Apply()
        {
            if (UseEffectColor)
            {
                Component.effectColor = EffectColor;
            }
        }
    }

    [Serializable]
    internal class ToggleProperty : BaseProperty<Toggle>
    {
        public bool IsOn;
        public bool UseIsOn;

        public override void Apply()
        {
            if (UseIsOn)
            {
                Component.isOn = IsOn;
            }
        }
    }

    [Serializable]
    internal class UIEffectProperty : BaseProperty<UIEffect>
    {
        /// <summary>
        /// UseUseGrayscale gates UseGrayscale, and _GrayscaleRamp gates GrayscaleRamp. UseGrayscale
        /// is a value here, not a gate.
        /// </summary>
        public bool UseUseGrayscale;
        public bool UseGrayscale;
        public bool UseGrayscaleStrength;
        public float GrayscaleStrength;
        public Gradient GrayscaleRamp;
        public bool _GrayscaleRamp;
        
        public override void Apply() 
        {
            if (UseUseGrayscale)
            {
                Component.UseGrayscale = UseGrayscale;   
            }
            
            if (UseGrayscaleStrength)
            {
                Component.GrayscaleStrength = GrayscaleStrength;
            }

            if (_GrayscaleRamp)
            {
                Component.GrayscaleRamp = GrayscaleRamp;
            }
        }
    }

    [Serializable]
    internal class CardViewProperty : BaseProperty<CardViewImage>
    {
        /// <summary>
        /// The underscore-prefixed fields are the gates for the same-named values that follow them.
        /// </summary>
        public bool _IsGrayScale;
        public bool IsGrayScale;
        public bool _IsBackSide;
        public bool IsBackSide;

        public override void Apply()
        {
            if (_IsGrayScale)
            {
                Component.IsGrayscale = IsGrayScale;
            }

            if (_IsBackSide)
            {
                Component.IsBackSide = IsBackSide;
            }
        }
    }
    
    #endregion

    #region State
    [Serializable]
    internal class State
    {
        public string Name;

        /// <summary>
        /// Only this list is created by default. The others may be null, and ApplyList skips null
        /// lists.
        /// </summary>
        public List<GameObjectProperty> GameObjectPropertyList = new List<GameObjectProperty>();
        public List<StateSelectorProperty> StateSelectorPropertyList;
        public List<TweenSelectorProperty> TweenSelectorPropertyList;
        public List<RectTransformProperty> RectTransformPropertyList;
        public List<GraphicProperty> GraphicPropertyList;
        public List<TextProperty> TextPropertyList;
        public List<ImageProperty> ImagePropertyList;
        public List<SelectableProperty> SelectablePropertyList;
        public List<CanvasGroupProperty> CanvasGroupPropertyList;
        public List<ShadowProperty> ShadowPropertyList;
        public List<ToggleProperty> TogglePropertyList;
        public List<UIEffectProperty> UIEffectPropertyList;
        public List<CardViewProperty> CardViewPropertyList;
        
        /// <summary>
        /// Order matters: transforms and visuals are set first, and nested selectors last, so their
        /// own states apply on top of these values.
        /// </summary>
        public void Apply()
        {
            ApplyList<Transform, GameObjectProperty>(GameObjectPropertyList);
            ApplyList<RectTransform, RectTransformProperty>(RectTransformPropertyList);
            ApplyList<Graphic, GraphicProperty>(GraphicPropertyList);
            ApplyList<Text, TextProperty>(TextPropertyList);
            ApplyList<Image, ImageProperty>(ImagePropertyList);
            ApplyList<Selectable, SelectableProperty>(SelectablePropertyList);
            ApplyList<CanvasGroup, CanvasGroupProperty>(CanvasGroupPropertyList);
            ApplyList<Shadow, ShadowProperty>(ShadowPropertyList);
            ApplyList<Toggle, ToggleProperty>(TogglePropertyList);
            ApplyList<UIEffect, UIEffectProperty>(UIEffectPropertyList);
            ApplyList<CardViewImage, CardViewProperty>(CardViewPropertyList);
            
            ApplyList<StateSelector_V3, StateSelectorProperty>(StateSelectorPropertyList);
            ApplyList<TweenSelector_V3, TweenSelectorProperty>(TweenSelectorPropertyList);
        }

        private void ApplyList<TC, TP>(List<TP> list) where TC : Component where TP : BaseProperty<TC>
        {   
            if (list == null)
                return;

            // Entries whose component is missing or destroyed (Unity's == null) are removed from
            // the list itself, so they stay gone on later applies.
            list.RemoveAll(x => x.Component == null);
            list.ForEach(x => x.Apply());
        }
    }
    #endregion
}

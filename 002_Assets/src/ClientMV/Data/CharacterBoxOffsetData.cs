/*
 * Holds JSON-backed values for placing and scaling one character figure in a large and a small
 * box, plus the box background color. The name-only constructor gives new entries defaults, and
 * the full constructor takes explicit values. When deserialized entries lack a scale value, it is
 * filled with 1.
 */
using DG.Tweening;
using IxmeZa;
using Melvezo;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel;
using UnityEngine;

namespace ClientMV.Data
{
  public class CharacterBoxOffsetData
  {
    public CharacterBoxOffsetData() { }
    /// <summary>
    /// Defaults: figure offset (0, -80) for large and (0, -190) for small, unit scales, and a
    /// background color picked at random from four HTML color strings.
    /// </summary>
    public CharacterBoxOffsetData(string name)
    {
      Name = name;

      FigurePositionLarge = new SerializableVector2(0, -80);
      FigurePositionSmall = new SerializableVector2(0, -190);

      List<string> colors = new List<string>();
      {
        colors.Add("#34743AFF");
        colors.Add("#743434FF");
        colors.Add("#345F74FF");
        colors.Add("#FBFF00FF");
      }

      // Unity's integer Random.Range excludes its upper bound, so the index runs from 0 to 3.
      ColorUtility.TryParseHtmlString(colors[Random.Range(0, colors.Count)], out Color backgroundColor);
      BackgroundColor = backgroundColor;

      this.CharacterLargeScaleX = 1;
      this.CharacterLargeScaleY = 1;
      this.CharacterSmallScaleX = 1;
      this.CharacterSmallScaleY = 1;
    }
    public CharacterBoxOffsetData(
      string name,
      Vector2 largePosition,
      Vector2 smallPosition,
      Color backgroundColor,
      Vector2 largeScale,
      Vector2 smallScale
    )
    {
      Name = name;

      // Vector2 and Color arguments are converted to the serializable types on assignment.
      FigurePositionLarge = largePosition;
      FigurePositionSmall = smallPosition;

      BackgroundColor = backgroundColor;
      
      this.CharacterLargeScaleX = largeScale.x;
      this.CharacterLargeScaleY = largeScale.y;
      this.CharacterSmallScaleX = smallScale.x;
      this.CharacterSmallScaleY = smallScale.y;
    }

    [JsonProperty]
    public string Name { get; private set; }

    [JsonProperty]
    public SerializableVector2 FigurePositionLarge { get; private set; }
    [JsonProperty]
    public SerializableVector2 FigurePositionSmall { get; private set; }

    [JsonProperty]
    public SerializableColor BackgroundColor { get; private set; }

    /// <summary>
    /// With Populate, a scale missing from the JSON is set to 1 rather than left at 0.
    /// </summary>
    [DefaultValue(1f), JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
    public float CharacterLargeScaleX { get; private set; }
    [DefaultValue(1f), JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
    public float CharacterLargeScaleY { get; private set; }
    [DefaultValue(1f), JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
    public float CharacterSmallScaleX { get; private set; }
    [DefaultValue(1f), JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
    public float CharacterSmallScaleY { get; private set; }
    #region JsonIgnore
    /// <summary>
    /// Rebuilt from the X and Y values on every read and not written to JSON, so each scale is
    /// stored once.
    /// </summary>
    [JsonIgnore]
    public PointF CharacterLargeScale { get { return new PointF(CharacterLargeScaleX, CharacterLargeScaleY); } }
    [JsonIgnore]
    public PointF CharacterSmallScale { get { return new PointF(CharacterSmallScaleX, CharacterSmallScaleY); } }
    #endregion
  }
}

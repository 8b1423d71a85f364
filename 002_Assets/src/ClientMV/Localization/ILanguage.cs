/*
 * Localization enums for supported languages, metadata fields, fonts and font purposes. English,
 * Version, Default and Other are each 0, so uninitialized fields read as these.
 */
using System;

namespace ClientMV.Localization
{
  public enum Language
  {
    English,
    Korean,
    Traditional_Chinese,
    Simplified_Chinese,
    Japanese,
    German,
    Spanish,
    French,
    Thai,
    Portuguese
  }

  public enum LocalizeMataType
  {
    Version,
    Comment,
    Feature,
    SortOrder,
    FileName
  }

  public enum FontEnum
  {
    Default,
    AnimeAce2,
    BMDOHYEON,
    AmericanCaptain
  }

  public enum FontPurpose
  {
    Other,
    Comics
  }
}

/*
 * Shared, assignable static localization settings for cutscenes. Until they are set, both strings
 * are null and DefaultLanguage is English, which is 0.
 */
using ClientMV.Localization;

namespace ClientMV.Cutscene.Take
{
  public static class CutsceneValues
  {
    public static string LocalizeKeyPrefix;
    public static string LocalizeFileName;
    public static Language DefaultLanguage;
  }
}

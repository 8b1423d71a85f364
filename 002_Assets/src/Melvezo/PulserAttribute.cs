using System;

namespace Melvezo
{
  /// <summary>
  /// 펄서 필드
  /// </summary>
  [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
  public class PulserAttribute : Attribute
  {
  }
}

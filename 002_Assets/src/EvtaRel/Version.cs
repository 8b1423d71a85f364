/*
 * Version number 2.13.0, held as compile-time constants.
 */
namespace EvtaRel {
  public static class Version {
    public const int Major = 2;
    public const int Minor = 13;
    public const int Patch = 0;
  }
}

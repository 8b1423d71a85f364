// Stands in for Nice Vibrations (MoreMountains.NiceVibrations.HapticTypes): the kinds of haptic feedback.
namespace MoreMountains.NiceVibrations
{
    public enum HapticTypes { Selection, Success, Warning, Failure, LightImpact, MediumImpact, HeavyImpact, RigidImpact, SoftImpact, None }
}

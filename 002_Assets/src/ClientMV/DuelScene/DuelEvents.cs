/*
 * Enumerates hit effect kinds: None (value 0), Basic and MissileExplosion.
 */
namespace ClientMV.DuelScene
{
    public enum HitEffectType
    {
        None,
        Basic,
        MissileExplosion
    }
}

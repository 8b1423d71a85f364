/*
 * Kinds of objective controller: turn, mission, brief and stage number.
 */
using EvtaRel.Duel;
using Debug = UnityEngine.Debug;

namespace EvtaRel
{
    public enum ObjectiveControllerType
    {
        Turn,       // 턴   
        Mission,   // 미션
        Brief,      // 브리핑
        StageNumber,
    }
}

/*
 * Reads all-out attack sequence settings from the DB repository and returns the ally or enemy
 * variant of a prefab path, duration or extra key according to the side flag, where true selects
 * the ally data.
 */
using Melvezo;
using DG.Tweening;
using ClientMV.Data;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// AllOutAttackのパフォーマンスに必要なデータをまとめて取得する
    /// </summary>
    public class AllOutAttackSequenceDataGetter
    {
        /// <summary>
        /// Reference taken once in the constructor and used by every getter.
        /// </summary>
        private AllOutAttackSequenceDataRepository sequenceDataRepository;

        public AllOutAttackSequenceDataGetter()
        {
            Initialize();
        }

        private void Initialize()
        {
            sequenceDataRepository = DB.AllOutAttackSequenceDataRepository;
        }

        public string GetPrefabPath(AllOutAttackSequencePrefabType type, bool isMyLeaders)
        {
            return isMyLeaders ? sequenceDataRepository.GetData(type).AllyPrefabData.PrefabPath : sequenceDataRepository.GetData(type).EnemyPrefabData.PrefabPath;
        }

        public float GetDuration(AllOutAttackSequencePrefabType type, bool isMyLeaders)
        {
            AllOutAttackPrefabData data = isMyLeaders ? sequenceDataRepository.GetData(type).AllyPrefabData : sequenceDataRepository.GetData(type).EnemyPrefabData;
            // The timeline's own length is used only when the path is non-empty, the prefab is a
            // timeline and UseTimelineDuration is set; otherwise the configured Duration is
            // returned.
            if (!data.PrefabPath.IsNullOrEmpty() && data.IsTimelinePrefab && data.UseTimelineDuration)
            {
                return data.GetTimelineDuration();
            }
            return data.Duration;
        }

        public AllOutAttackExtraKey GetExtraKey(AllOutAttackExtraKeyType keyType, bool isMyLeaders)
        {
            AllOutAttackExtraKeyBunch bunch = sequenceDataRepository.GetData(keyType);
            return isMyLeaders ? bunch.AllyExtraKey : bunch.EnemyExtraKey;
        }

        public float GetGroupCutInDuration(int numberAttackers, bool isMyLeaders)
        {
            // Passes the attacker count and side straight to the repository.
            return sequenceDataRepository.GroupCutInDuration(numberAttackers, isMyLeaders);
        }
    }
}

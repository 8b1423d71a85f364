using System.Collections.Generic;
using ClientMV.Data;

namespace ClientMV.Roguelike
{
    // 로그라이크 파워업. RoguelikeModule 이 PowerUpData 한 줄마다 PowerUp_<PowerUpID> 를 만듭니다.
    // 조건(CheckCondition)이 맞으면 힘(IPower)들을 내고, 가진 파워업마다 Chain 으로 나온 힘들을 바꾼 뒤 반영합니다
    public abstract class PowerUpBase
    {
        protected PowerUpBase(PowerUpData data)
        {
            Data = data;
        }


        public PowerUpData Data { get; private set; }

        public string PowerUpID { get { return Data.PowerUpID; } }

        public string AliasName { get { return Data.AliasName; } }

        public string Description { get { return Data.Description; } }


        // duelModule: 대전을 시작하거나 끝낼 때 그 대전, 파워업을 얻을 때 null
        public virtual bool CheckCondition(DuelModule duelModule)
        {
            return false;
        }

        public virtual IEnumerable<IPower> CreatePowers()
        {
            yield break;
        }

        // 반영할 힘들을 바꾸거나 뺍니다
        public virtual void Chain(ref LinkedList<IPower> powerList)
        {
        }
    }
}

/*
 * Power-up that filters the chained power list in place, dropping each healing AddHp.
 */
using System.Collections.Generic;
using ClientMV.Data;

namespace ClientMV.Roguelike
{
    // 가지고 있으면 체력을 회복할 수 없습니다 (RoguelikeUserStatus.IsRecoverable): 회복하는 힘을 뺍니다
    public class PowerUp_D : PowerUpBase
    {
        public PowerUp_D(PowerUpData data)
            : base(data)
        {
        }


        public override void Chain(ref LinkedList<IPower> powerList)
        {
            var node = powerList.First;
            while (node != null)
            {
                // Next is read before Remove because a removed LinkedListNode is detached and its
                // Next becomes null, which would end the walk early.
                var next = node.Next;
                var addHp = node.Value as AddHp;
                // Only positive amounts count as healing: AddHp(5), AddHp(-3) leaves just
                // AddHp(-3).
                if (addHp != null && addHp.Amount > 0)
                {
                    powerList.Remove(node);
                }
                node = next;
            }
        }
    }
}

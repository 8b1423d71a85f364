/*
 * Carries an original card id in serialized form. Its Execute leaves the duel unchanged, so the id
 * only matters to code that reads OriginalId.
 */
using IxmeZa;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
	/// <summary>
	/// カードのonSendTriggerId(オリジナルid)イベントを発生させるためのExecution。
	/// </summary>
	public class SendTriggerEventCardOriginalId : ExecutionBase
	{
		[JsonProperty]
		public readonly int OriginalId;

		public SendTriggerEventCardOriginalId(int originalId)
		{
			OriginalId = originalId;
		}
		
		public override void Execute(Duel duel) {
			//処理は渡されたカード側で面倒見るので、specficに移動。
		}
	}
}

/*
 * Reads a sheet of craft costs into a lookup keyed by a row name and a CardRarity column. Every
 * cell outside the "Name" column is converted with ToInt(-1). GetCost starts from -1 and returns
 * whatever TryGetValue leaves in its out value.
 */
using Melvezo;
using IxmeZa;
using EvtaRel;
using EvtaRel.Data;

namespace ClientMV.Data
{
    public class CardCraftDataRepository
    {
        readonly string dataPath = "Data/CardCraftData";
        readonly Dictionary<string, CardRarity, int> data = new Dictionary<string, CardRarity, int>();
        
        public CardCraftDataRepository()
        {
            var jsonText = BundleResources.LoadEncodedText(dataPath);
            // If the text is missing or the sheet fails to parse, the lookup stays empty.
            if(jsonText == null)
                return;

            var cardDatas = JsonSheet<string, string, string>.Deserialize(jsonText);
            if(cardDatas == null)
                return;

            foreach (var key1 in cardDatas.Keys1)
            {
                foreach (var key2 in cardDatas.Keys2(key1))
                {
                    // The "Name" column is skipped; every other column header must convert to
                    // CardRarity.
                    if(key2.Equals("Name"))
                        continue;

                    var value = cardDatas.Get(key1, key2).ToInt(-1);
                    data.Add(key1, key2.ToEnum<CardRarity>(), value);
                }
            }
        }

        public int GetCost(string key1, CardRarity key2)
        {
            var value = -1;
            data.TryGetValue(key1, key2, out value);
            return value;
        }
    }
}

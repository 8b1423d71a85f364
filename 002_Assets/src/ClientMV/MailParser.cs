/*
 * Turns the string rows stored in a parcelOutput into MailRewardData items, and can merge and
 * order such lists. Each row is a string array whose first element names the reward kind and
 * decides how the later elements are read; rows of any other kind are skipped. ParseAndDistinct
 * chains parsing with Distinct, and Sort orders a list by each item's ProductData sort order.
 */
using ClientMV.UI;
using static ClientMV.Data.DB;
using System.Collections.Generic;
using System.Linq;

namespace ClientMV
{
    /// <summary>
    /// 메일에서 사용하는 보상 Parser
    /// mail.parcelOutput에 저장되어 있는 보상 정보 임시 테이블 사용용도
    /// ID를 기준으로 DB를 참조해 원하는 정보에 접근하는 데이터 테이블의 눈에는 별로지만
    /// parcelOutput -> 보상정보 -> 실제 보상 정보에는 ID만 있지 실제 필요한 정보는 없기 때문에
    /// 이렇게 만들었습니다.
    /// </summary>
    public static class MailParser
    {
        /// <summary>
        /// Parse_Internal builds the list eagerly, so a bad number in a row makes int.Parse throw
        /// during this call, not later.
        /// </summary>
        public static IEnumerable<MailRewardData> Parse(IEnumerable<string[]> parcelDatas)
        {
            // parcelOutput.Data에 있는 한 줄을 의미함
            return Parse_Internal(parcelDatas);
        }

        public static IEnumerable<MailRewardData> ParseAndDistinct(IEnumerable<string[]> parcelDatas)
        {
            var rewardDataList = Parse_Internal(parcelDatas);
            return MailParser.Distinct(rewardDataList);
        }

        /// <summary>
        /// Merges items that share a ProductName by adding each Count into the first item seen,
        /// which is changed in place; for example, Gold 100 then Gold 50 become one Gold item with
        /// Count 150. Only the name is the key, so different types that share a name also merge.
        /// </summary>
        public static IEnumerable<MailRewardData> Distinct(IEnumerable<MailRewardData> rewardDataList)
        {
            var dic = new Dictionary<string, MailRewardData>();
            foreach (var rewardData in rewardDataList)
            {
                var name = rewardData.ProductName;
                if (dic.ContainsKey(name))
                {
                    dic[name].Count += rewardData.Count;
                }
                else
                {
                    dic.Add(name, rewardData);
                }
            }
            return dic.Values;
        }

        /// <summary>
        /// Sorts a new copy, so the input keeps its order. Two ProductData are built for every
        /// comparison, and List.Sort is not stable, so items with equal sort order may swap places.
        /// </summary>
        public static List<MailRewardData> Sort(IEnumerable<MailRewardData> rewardDataList)
        {
            var list = rewardDataList.ToList();
            list.Sort((a, b) =>
            {
                var pdA = new ProductData(a);
                var pdB = new ProductData(b);
                return pdA.GetSortOrder().CompareTo(pdB.GetSortOrder());
            });
            return list;
        }

        private static IEnumerable<MailRewardData> Parse_Internal(IEnumerable<string[]> parcelDatas)
        {
            var rewardDataList = new List<MailRewardData>();
            foreach (var data in parcelDatas)
            {
                // Indexing assumes each row has at least as many elements as its kind reads below.
                switch (data[0])
                {
                    // Card rows are laid out as kind, name, count and an optional RandomName; for
                    // example, {"card","X","3"} gives card X with Count 3.
                    case "card":
                        {
                            var rewardData = new MailCardRewardData();
                            rewardData.ProductType = "Card";
                            rewardData.ProductName = data[1];
                            rewardData.Count = int.Parse(data[2]);
                            if (data.Length > 3)
                            {
                                rewardData.RandomName = data[3];
                            }
                            rewardDataList.Add(rewardData);
                        }
                        break;
                    // Leader, title and randomBox rows always give Count 1 and read only the name
                    // at index 1.
                    case "leader":
                        {
                            var rewardData2 = new MailRewardData();
                            rewardData2.ProductType = "Leader";
                            rewardData2.ProductName = data[1];
                            rewardData2.Count = 1;
                            rewardDataList.Add(rewardData2);
                        }
                        break;
                    case "title":
                        {
                            var rewardData3 = new MailRewardData();
                            rewardData3.ProductType = "Title";
                            rewardData3.ProductName = data[1];
                            rewardData3.Count = 1;
                            rewardDataList.Add(rewardData3);
                        }
                        break;
                    case "randomBox":
                        {
                            var rewardData5 = new MailRewardData();
                            rewardData5.ProductType = "RandomBox";
                            rewardData5.ProductName = data[1];
                            rewardData5.Count = 1;
                            rewardDataList.Add(rewardData5);
                        }
                        break;
                    // cashGem and cashGold rows carry only an amount at index 1 and use a fixed
                    // name.
                    case "cashGem":
                        {
                            var rewardData4 = new MailRewardData();
                            rewardData4.ProductType = "Gem";
                            rewardData4.ProductName = "Gem";
                            rewardData4.Count = int.Parse(data[1]);
                            rewardDataList.Add(rewardData4);
                        }
                        break;
                    case "subscription":
                        {
                            // A subscription row expands into the list the repository returns for
                            // the id in index 1.
                            var subRewardDataList = SubscriptionDataRepository.GetMailRewardData(data[1]);
                            rewardDataList.AddRange(subRewardDataList);
                        }
                        break;
                    case "cashGold":
                        {
                            var rewardData6 = new MailRewardData();
                            rewardData6.ProductType = "Gold";
                            rewardData6.ProductName = "Gold";
                            rewardData6.Count = int.Parse(data[1]);
                            rewardDataList.Add(rewardData6);
                        }
                        break;
                    // Here the type and name are both index 1 and the amount is index 2; for
                    // example, {"money","Coin","500"} gives type Coin with Count 500.
                    case "money":
                        {
                            var rewardData7 = new MailRewardData();
                            rewardData7.ProductType = data[1];
                            rewardData7.ProductName = data[1];
                            rewardData7.Count = int.Parse(data[2]);
                            rewardDataList.Add(rewardData7);
                        }
                        break;
                    case "exp":
                        {
                            var rewardData8 = new MailRewardData();
                            var count = int.Parse(data[1]);
                            // An exp amount of zero or below adds nothing.
                            if (count > 0)
                            {
                                rewardData8.ProductType = "Exp";
                                rewardData8.ProductName = "Exp";
                                rewardData8.Count = count;
                                rewardDataList.Add(rewardData8);
                            }
                        }
                        break;
                }
            }
            return rewardDataList;
        }
    }
}

using Newtonsoft.Json;

namespace ClientMV.Data
{
    /// <summary>
    /// 상점 테이블의 한 줄 (상점 이름별). 새로고침 가격은 횟수마다 '/' 로 나눠 적습니다 (예: "0/50/100").
    /// </summary>
    [JsonObject(MemberSerialization.Fields)]
    public class ShopData
    {
        public string Name;
        public string RefreshPrice;
        public int RefreshMaxCount;
        public string RefreshMoneyType; // 새로고침에 드는 재화
    }
}

namespace ClientMV.DuelScene
{
    public partial class DuelSceneMainModule
    {
        /// <summary>
        /// 유저 플레이어의 리더를 바꾼 뒤 (StageStartPopup: 스테이지 리더로 시작) 전장의 내 리더를 새 리더로 다시 그린다.
        /// 리더가 카드가 아니면 (PlayerMale01 ...) 대전을 열 때처럼 모르는 이름의 카드(Dummy)로 보인다.
        /// </summary>
        public void SetNewLeader()
        {
            Battlefield.ChangeBattlefieldLeader(false, LeaderCardName(Duel.UserPlayer.Leader.Name));
        }
    }
}

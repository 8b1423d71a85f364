namespace ClientMV.DuelScene
{
    public partial class DuelSceneMainModule
    {
        /// <summary>
        /// 유저 플레이어의 리더를 바꾼 뒤 (StageStartPopup: 스테이지 리더로 시작) 전장의 내 리더를 새 리더로 다시 그린다.
        /// </summary>
        public void SetNewLeader()
        {
            Battlefield.ChangeBattlefieldLeader(false, Duel.UserPlayer.Leader.Name);
        }
    }
}

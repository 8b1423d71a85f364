/*
 * Base for presenting one attacker against one defender, built on PresentationShotBase's timed
 * message list. Subclasses compute OnHitStart and OnReturnEnd in their constructors and implement
 * Build, which calls the Create*Message helpers here to queue the attack, projectile and hit
 * messages at chosen times. SetBattleLog and SetFinalAttackFlag return the shot for chaining. The
 * flag must be set before Build to reach the hit messages, because CreateHitMessage reads
 * IsFinalAttack. Prefab and Timing expose the presentation data's keyed tables.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using Melvezo;
using DG.Tweening;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public abstract class CombatShotBase : PresentationShotBase
    {
        protected readonly CombatTargetData Attacker;
        protected readonly CombatTargetData Defender;
        protected readonly CombatPresentationData Data;

        protected CombatShotBase(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender)
        {
            Attacker = attacker;
            Defender = defender;
            Data = data;
            // The shared start blink is on by default only when the defender is a leader; callers
            // may overwrite it before Build.
            UseStartBlink = defender.IsLeader;
        }

        /// <summary>
        /// データベース上に設定されているプレハブ
        /// </summary>
        protected Dictionary<string, TriggerPrefab> Prefab { get { return Data.Prefab; } }
        /// <summary>
        /// データベース上に設定されているタイミング
        /// </summary>
        protected Dictionary<string, float> Timing { get { return Data.Timing; } }

        protected float OnHitStart { get; set; }
        protected float OnReturnEnd { get; set; }
        protected bool IsFinalAttack { get; set; }

        #region 開始演出

        /// <summary>
        /// 共通の開始演出
        /// </summary>
        public bool UseStartBlink { get; set; }

        #endregion

        /// <summary>
        /// Melee motion data drives the move, and the defender's PlayRedBlink flag decides whether
        /// the target blinks red.
        /// </summary>
        protected virtual void CreateMeleeAttackMessage(float startTime)
        {
            messages.Add(startTime, new CharacterMeleeAttackMessage
            {
                CardID = Attacker.CardID,
                PresentationData = Data.MeleeAttackData,
                TargetSlotEnum = Defender.SlotEnum,
                ShowRedBlink = Defender.PlayRedBlink,
            });
        }

        protected virtual void CreateRangeAttackMessage(float startTime)
        {
            messages.Add(startTime, new CharacterRangeAttackMessage
            {
                CardID = Attacker.CardID,
                PresentationData = Data.RangeAttackData,
                TargetPosition = Defender.GetTargetPosition(),
            });
        }

        protected virtual void CreateProjectileMessage(float startTime)
        {
            TriggerMessage.FireCombatProjectile(messages, startTime, Attacker, Defender, Data.ProjectileData
                , Prefab.GetOrDefault("Pivot"));
        }

        /// <summary>
        /// Merges a default hit shot starting at startTime: a leader hit carrying the final-attack
        /// flag, or a character hit using this data's hit settings. For leaders, a battle-line hit
        /// message is also queued at the same time.
        /// </summary>
        protected void CreateHitMessage(float startTime)
        {
            PresentationShotBase shot;
            if (Defender.IsLeader)
            {
                shot = new DefaultLeaderHitCombatShot(Defender, IsFinalAttack);
            }
            else
            {
                shot = new DefaultCharacterHitCombatShot(Data, Defender);
            }
            Merge(shot, startTime);

            if (Defender.IsLeader)
            {
                messages.Add(startTime, new BattlelineAttackHitMessage
                {
                    IsFinalAttack = IsFinalAttack,
                });
            }
        }

        /// <summary>
        /// 攻撃時の要塞演出を作成
        /// 他の演出依存
        /// </summary>
        protected void CreateStartBlinkMessage()
        {
            // Queued at time 0, so the blink starts with the shot regardless of any
            // AttackStartTime offset.
            messages.Add(0, new CombatStartEffect
            {
                From = Attacker.GetSlot(),
                Data = Data,
            });
        }

        /// <summary>
        /// ダメージ通知の開始タイミングを出す
        /// 扱う演出の種類によって、開始タイミングの演出内容が変わる
        /// このメソッドを呼ぶ前に演出を作成しておく
        /// </summary>
        public virtual float GetHitTiming()
        {
            return OnHitStart;
        }

        /// <summary>
        /// Adds the attack log at time 0. When the defender's remaining HP is zero or below, a
        /// knock-out log is added at the same time.
        /// </summary>
        public CombatShotBase SetBattleLog()
        {
            var attackerName = Attacker.Name;
            var defenderName = Defender.Name;

            var message = BattleLogFactory.AttackAlone(attackerName, defenderName);
            messages.Add(0, new ShowBattleLog(message));

            var defenderHp = Defender.Hp;
            if (defenderHp <= 0)
            {
                var message2 = BattleLogFactory.KnockOut(Defender.Name);
                messages.Add(0, new ShowBattleLog(message2));
            }

            return this;
        }

        public CombatShotBase SetFinalAttackFlag(bool flag)
        {
            IsFinalAttack = flag;
            return this;
        }
    }
}

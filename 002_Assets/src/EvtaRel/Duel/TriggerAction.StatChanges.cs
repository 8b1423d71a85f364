/*
 * Builds the lists of IExecution that each trigger effect produces, without changing the duel it
 * reads. Most effects read their numbers from the parameter dictionary by ParamType name and hand
 * the real work to TriggerHelper or DuelCalculator. Effects that need a state reached partway
 * through (DisappearCharacterAndRecruit, DeathAction, RemoveChargeConditionAndReduceAttack) clone
 * the duel and run their intermediate executions on the clone, so later steps see the updated
 * values. DeathAction, GrandMasterAction, MandarinActionDiscard and MassiveEarthquake also rewrite
 * the targets list they are given, so the caller sees the targets the effect finally used.
 */
using System;
using System.Collections.Generic;
using EvtaRel.Data;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel {
    /// <summary>
    /// トリガーの効果を表現するクラスです。
    /// </summary>
    public static partial class TriggerAction {
        /// <summary>
        /// Grows the source character's attack and HP by amounts scaled by the number of slots that
        /// hold no character.
        /// </summary>
        public static List<IExecution> OblivionAction(
            Duel duel,
            int sourceId,
            List<TargetInfo> targets,
            Dictionary<string, string> parameters
        ) {
            var executions = new List<IExecution>();
            int emptySlotCount = duel.Battlefield.GetCharacterNotExistSlots().Count;
            // Both amounts are per-empty-slot rates; for example AttackEnhance "2" and HpEnhance
            // "1" with 3 empty slots give +6 attack and +3 HP, and with no empty slots both come
            // out 0.
            int attackEnhanceValue = int.Parse( parameters[ ParamType.AttackEnhance.ToString() ] ) * emptySlotCount;
            int hpEnhanceValue = int.Parse( parameters[ ParamType.HpEnhance.ToString() ] ) * emptySlotCount;
            // The two calculator calls and the EnhanceAttackAndHpExecution that follows all
            // receive the same scaled values, so they describe the same growth.
            executions.AddRange( DuelCalculator.CreateAttackEnhanceExecutions( duel, sourceId, attackEnhanceValue, false ) );
            executions.AddRange( DuelCalculator.CreateHpEnhanceExecutions( duel, sourceId, hpEnhanceValue, false ) );
            executions.Add( new EnhanceAttackAndHpExecution( sourceId, attackEnhanceValue, hpEnhanceValue ) );
            return executions;
        }

        /// <summary>
        ///     リクルート無制限フラグと移動不可フラグを設定します。
        /// </summary>
        public static List<IExecution> RecruitUnlimited(
            Duel duel,
            PlayerNo  pno,
            int sourceId,
            List<TargetInfo> targets,
            Dictionary<string, string> parameters
        ) {
            var executions = new List<IExecution>();
            // Both flags go to the same player and are appended in this order.
            executions.Add( new SetPlayerFlag( pno, PlayerFlag.RecruitUnlimited, -1 ) );
            executions.Add( new SetPlayerFlag( pno, PlayerFlag.CanNotMove,       -1 ) );
            return executions;
        }

        /// <summary>
        ///     コズミックキューブをドロップし、隣接キャラクターの攻撃力を強化する以下の効果を実行します。
        ///     1 cosmic-cubeをドロップする。
        ///     2 隣接キャラクターの攻撃力を強化する。
        /// </summary>
        public static List<IExecution> DropCosmicCubeAndNeighborAttackEnhance(
            Duel                     duel,
            int                      sourceId,
            List<TargetInfo>         targets,
            Dictionary<string, string> parameters
        ) {
            var executions = new List<IExecution>();

            // 0番目のキャラクターにコズミックキューブをドロップする
            var dropCosmicCubeTargets = targets.GetRange( 0, 1 );
            // GetRange(0, 1) throws when targets is empty, so at least one target is required;
            // with 3 targets the first one gets the drop and the second and third are enhanced.
            executions.AddRange( DropCosmicCubeAction( duel, dropCosmicCubeTargets, sourceId, parameters ) );

            // 1番目以降のキャラクターの攻撃力を強化する
            if ( targets.Count > 1 ) {
                var neighborCharacters = targets.GetRange( 1, targets.Count - 1 );
                executions.AddRange( EnhanceAttack( duel, neighborCharacters, sourceId, parameters ) );
            }

            return executions;
        }

        /// <summary>
        ///     対象のキャラクターを消去し、同じスロットに同じキャラクターをリクルートして、
        ///     基礎攻撃力・基礎ＨＰと移し替え可能な状態を引き継ぐ効果を実行します。
        /// </summary>
        public static List<IExecution> DisappearCharacterAndRecruit(
            Duel          duel,
            List<TargetInfo> targets,
            int           sourceId
        ) {
            var executions = new List<IExecution>();

            // Steps that must see earlier removals are run on this clone; the real duel is changed
            // only through the returned executions.
            var simulatedDuel = duel.Clone() as Duel;

            foreach ( var target in targets ) {
                var characterId = target.CharacterId.Value;
                // This object is fetched once and its base attack and HP are read from it further
                // down, after the disappear step has been built.
                var character = simulatedDuel.Battlefield.FindCharacter( characterId );

                // 移し替えの可能なConditionはここで退避させておく
                var tranferableConditionList = new List<Condition>();
                var conditionList = character.GetConditionList();
                // Walking from the end keeps the unvisited indexes valid should running the
                // removal below shrink this list, and it means the saved conditions are later
                // re-set in reverse list order.
                for ( int i = conditionList.Count - 1; i >= 0; i-- ) {
                    var condition = conditionList[ i ];
                    if ( condition is TransformCondition ) {
                        var transformCondition = condition as TransformCondition;
                        // A transform condition is removed both in the returned list and on the
                        // clone, so the disappear step built on the clone no longer sees it.
                        var removeCond = new RemoveCondition( characterId, transformCondition.ConditionId );
                        executions.Add( removeCond );
                        removeCond.Execute( simulatedDuel );
                        tranferableConditionList.Add( condition );
                    }

                    // Split conditions are saved for transfer too, but they are not removed
                    // beforehand.
                    if ( condition is SplitCondition ) {
                        tranferableConditionList.Add( condition );
                    }
                }

                executions.AddRange( TriggerHelper.ProcessCharacterDisappear( simulatedDuel, sourceId, target ) );
                // The same character id is recruited back into the slot it was removed from.
                executions.Add( new RecruitCharacterScript( target.SlotEnum.Value, characterId, null, false ) );

                // 基礎値
                var baseAtk = character.BaseAttack;
                var baseHp  = character.BaseHp;
                // The saved base values are set after the recruit so that they apply to the new
                // character.
                executions.Add( new SetCharacterBaseAtk( characterId, baseAtk ) );
                executions.Add( new SetCharacterBaseHp( characterId, baseHp, true ) );

                // 移し替え
                foreach ( var condition in tranferableConditionList ) {
                    // The condition objects saved above are handed back as they are, not rebuilt.
                    executions.Add( new SetCondition( characterId, condition ) );
                }
            }

            return executions;
        }

        /// <summary>
        ///     味方プレイヤー戦闘エリアの対象のキャラクターの現在の別名が指定のものなら、変形先の指定したキャラクターに変形させる。
        ///     そうでなければ、そのキャラクターの攻撃とＨＰを強化する組み合わせ(EnhanceAttackAndHP)を実行する
        /// </summary>
        public static List<IExecution> CallHulkbusterArmor(
            Duel                     duel,
            List<TargetInfo>         targets,
            PlayerNo                 pno,
            int                      sourceId,
            Dictionary<string, string> parameters
        ) {
            var executions = new List<IExecution>();
            // The alias is read once for all targets; TransformTargetName is looked up only when a
            // target matches, and the enhance amounts only when one does not, so each key is
            // needed only if its branch is reached.
            var checkAlias = parameters[ ParamType.TargetCurrentAlias.ToString() ];

            foreach ( var target in targets ) {
                var characterId = target.CharacterId.Value;
                var character   = duel.Battlefield.FindCharacter( characterId );
                if ( character.CardData.currentAlias.Contains( checkAlias ) ) {
                    var transformTargetName = parameters[ ParamType.TransformTargetName.ToString() ];
                    executions.AddRange( TriggerHelper.ProcessTransformCharacter( duel, pno, sourceId, characterId,
                                                                                  transformTargetName ) );
                } else {
                    var atk = int.Parse( parameters[ ParamType.AttackEnhance.ToString() ] );
                    var hp  = int.Parse( parameters[ ParamType.HpEnhance.ToString() ] );
                    executions.AddRange( TriggerHelper.ProcessEnhanceAttackAndHp( duel, target, atk, hp ) );
                }
            }

            return executions;
        }

        /// <summary>
        /// バトルエリアの縦と横のレーンにキャラクターが2体以上並んでいる場合に、
        /// 横のレーンのキャラクターと縦のレーンのキャラクターにそれぞれトークンイベントを発生させる。
        /// </summary>
        public static List<IExecution> JointAerialStrike(
            Duel                     duel,
            List<TargetInfo>         targets,
            PlayerNo                 pno,
            int                      sourceId,
            Dictionary<string, string> parameters
        ) {
            // 2体以上並んでいる行と列のSlotEnumを求める
            Func<List<TargetInfo>, SlotEnum> selectLaneFunction = ( targetList ) => {
                // 行の集計
                var rowCounter = new Dictionary<int, int>();
                // Every row and column index starts at 0 so the increments below always find their
                // key; a target outside the battlefield size would miss its key and throw.
                for ( int i = 0; i < duel.Battlefield.BattlefieldRow; ++i ) {
                    rowCounter.Add( i, 0 );
                }

                // 列の集計
                var columnCounter = new Dictionary<int, int>();
                for ( int i = 0; i < duel.Battlefield.BattlefieldColumn; ++i ) {
                    columnCounter.Add( i, 0 );
                }

                // 2体以上並んでいる行・列を探す
                int? lane = null;
                int? row  = null;
                foreach ( var target in targetList ) {
                    var targetSlotEnum = target.SlotEnum.Value;
                    var r        = targetSlotEnum.GetLine();
                    var l = targetSlotEnum.GetLane();
                    // 行の集計
                    rowCounter[ r ] = rowCounter[ r ] + 1;

                    // 列の集計
                    columnCounter[ l ] = columnCounter[ l ] + 1;

                    // For example targets at (row 0, lane 0), (0, 1) and (1, 0): the second sets
                    // row 0, the third sets lane 0, and the loop stops there with slot (0, 0).
                    if ( rowCounter[ r ] >= 2 ) {
                        row = r;
                    }

                    if ( columnCounter[ l ] >= 2 ) {
                        lane = l;
                    }

                    if ( row != null && lane != null ) break;
                }

                // Both a doubled row and a doubled lane are required; if either is still null,
                // .Value throws.
                return Slot.GetSlotEnum( row.Value, lane.Value );
            };

            // 選択関数で求めた値から行・列を再度求める
            var slotEnum = selectLaneFunction( targets );
            // The chosen slot is only a carrier: its row and lane are read back here to filter the
            // targets.
            var lineId   = slotEnum.GetLine();
            var laneId   = slotEnum.GetLane();

            // 同じ行・列にいるターゲットを求める。
            var attackTargetsHorizontal = new List<TargetInfo>();
            var attackTargetsVertical   = new List<TargetInfo>();

            // A target at the crossing goes into both lists; in the example above the horizontal
            // list holds (0, 0) and (0, 1), the vertical one (0, 0) and (1, 0).
            foreach ( var target in targets ) {
                var slot = target.SlotEnum.Value;
                if ( slot.GetLine() == lineId ) {
                    attackTargetsHorizontal.Add( target );
                }

                if ( slot.GetLane() == laneId ) {
                    attackTargetsVertical.Add( target );
                }
            }

            // 横の動作を行うトークンを出す
            var executions = new List<IExecution>();
            {
                var card      = duel.FindCardDesc( sourceId );
                // The two token events share the parameter's base name and differ by the suffix
                // and by the last argument, 0 for the horizontal hit and 1 for the vertical one.
                var eventName = parameters[ ParamType.TriggerEventCardName.ToString() ] + "FirstHit";
                executions.AddRange( TriggerHelper.RegisterTokenEventCard( duel, pno, card, eventName,
                                                                          attackTargetsHorizontal, 0 ) );
                {
                    // 縦の動作を行うトークンを出す
                    var eventName2 = parameters[ ParamType.TriggerEventCardName.ToString() ] + "SecondHit";
                    executions.AddRange( TriggerHelper.RegisterTokenEventCard( duel, pno, card, eventName2,
                                                                              attackTargetsVertical, 1 ) );
                    return executions;
                }
            }
        }

        /// <summary>
        ///     味方プレイヤー戦闘エリア内のキャラクターの
        ///     ＨＰが指定値以下なら、そのキャラクターを消去する。
        /// </summary>
        public static List<IExecution> DeathAction(
            Duel                     duel,
            ref List<TargetInfo>     targets,
            int                      sourceId,
            Dictionary<string, string> parameters
        ) {
            var executions = new List<IExecution>();

            // The comparison below is inclusive; with threshold 0 a character at 0 HP or less is
            // chosen.
            int threshold =  int.Parse( parameters[ ParamType.LowerThanTargetHP.ToString() ] );

            // ターゲットが存在するかどうかを探らなければならないのでコスト処理してデュエルを更新しておく
            var simulatedDuel = duel.Clone() as Duel;
            var costExecutions = new List<IExecution>();
            // The charge executions are built from the real duel but run only on the clone and are
            // not added to the returned list; they exist to read the HP after charging.
            costExecutions.AddRange( ChargeCharacters( duel, targets ) );
            foreach ( var execution in costExecutions ) {
                execution.Execute( simulatedDuel );
            }

            // チャージ後の最新の値を参照する
            var checkedTargets = new List<TargetInfo>();
            foreach ( var target in targets ) {
                var character = simulatedDuel.Battlefield.FindCharacter( target.CharacterId.Value );
                // Uses the post-charge HP from the clone, not the HP in the real duel.
                if ( character.GetHp() <= threshold ) {
                    checkedTargets.Add( target );
                }
            }

            // targetsを消去対象に更新し、ディスアピアを発動する
            targets.Clear();
            targets.AddRange( checkedTargets );

            if ( checkedTargets.Count > 0 ) {
                // The disappear step is built on the charged clone, so it matches the state the
                // check was made on.
                executions.AddRange( DisappearCharacter( simulatedDuel, sourceId, checkedTargets ) );
            }

            return executions;
        }

        /// <summary>
        ///     候補のうち攻撃力が最も高く、隣接するスロットに相手キャラクターがいるキャラクターから一体を選び、
        ///     隣接する相手キャラクター一体を対象に攻撃させる
        /// </summary>
        public static List<IExecution> GrandMasterAction(
            Duel         duel,
            PlayerNo     pno,
            int          sourceId,
            ref List<TargetInfo> candidates
        ) {
            var executions = new List<IExecution>();

            // 攻撃力＝＞対象の集計
            var attackResult = 0;
            var availableTargets = new List<TargetInfo>();
            // Keeps candidates that have an adjacent enemy while their attack is at least the
            // highest seen so far, and stops at the first lower one; for example attacks 4, 4, 2
            // keep both 4s and stop at 2.
            foreach ( var target in candidates ) {
                var characterId = target.CharacterId.Value;
                var character   = duel.Battlefield.FindCharacter( characterId );
                var enemyTargets = duel.Battlefield.FindSurroundEnemyCharacter( characterId );
                // Candidates with no adjacent enemy are skipped and do not count toward the
                // running maximum.
                if ( enemyTargets.Count <= 0 ) continue;
                if ( character.GetAttack() >= attackResult ) {
                    attackResult = character.GetAttack();
                    availableTargets.Add( target );
                } else {
                    break;
                }
            }

            // 行動できないなら終了
            if ( availableTargets.Count <= 0 ) {
                // When no candidate can attack, candidates is left unchanged and nothing is
                // returned.
                return executions;
            }

            // 行動可能なターゲットが存在しているなら攻撃させる
            var target1   = availableTargets[ RANDOM.Next( 0, availableTargets.Count ) ];
            var battlefield = duel.Battlefield;
            var enemyCandidates = battlefield.FindSurroundEnemyCharacter( target1.CharacterId.Value );

            var targetSlot = enemyCandidates[ RANDOM.Next( 0, enemyCandidates.Count ) ];

            var target2 = new TargetInfo( targetSlot );
            executions.AddRange( AttackCharacter( duel, pno,
                                                 new List<TargetInfo>() { target2 },
                                                 target1.CharacterId.Value ) );
            // candidates is rewritten to exactly two entries, the attacker first and the attacked
            // target second.
            candidates.Clear();
            candidates.Add( target1 );
            candidates.Add( target2 );
            return executions;
        }

        /// <summary>
        /// 何もしない実行を返す効果
        /// </summary>
        public static List<IExecution> SendAreaToPresentation() {
            var executions = new List<IExecution>();
            // The list holds a single NoFunction, so it is never empty.
            executions.Add( new NoFunction() );
            return executions;
        }

        /// <summary>
        /// Deals the Damage parameter to one randomly chosen opponent character and replaces the
        /// contents of targets with that character.
        /// </summary>
        public static List<IExecution> MandarinActionDiscard(
            Duel               duel,
            PlayerNo           pno,
            int                sourceId,
            List<TargetInfo>   targets,
            Dictionary<string, string> parameters
        ) {
            var executions = new List<IExecution>();
            var opponentSlots = duel.Battlefield.GetCharacterSlots( pno.GetOppositePlayerNo() );
            // With no opponent character the list is empty, targets is left untouched and Damage
            // is never parsed.
            if ( opponentSlots.Count > 0 ) {
                var rnd    = RANDOM.Next( 0, opponentSlots.Count );
                var slot   = opponentSlots[ rnd ];
                var target = slot.GetCharacter();
                // The target is built from the chosen slot's character, so its controller, slot,
                // card id and name match the board.
                var info   = new TargetInfo( target.Controller, slot.SlotEnum, target.CardId, target.Name );
                targets.Clear();
                targets.Add( info );
                var damage = int.Parse( parameters[ ParamType.Damage.ToString() ] );
                executions.AddRange( TriggerHelper.ProcessDamage( duel, sourceId, targets, damage ) );
            }

            return executions;
        }

        /// <summary>
        ///     味方プレイヤー戦闘エリアの選択したキャラクターの攻撃とＨＰを強化するEnhanceAttackAndHpを実行する。
        /// </summary>
        public static List<IExecution> EnhanceAttackAndHp(
            Duel                     duel,
            int                      sourceId,
            List<TargetInfo>         targets,
            Dictionary<string, string> parameters
        ) {
            var executions = new List<IExecution>();

            // Parsed once and applied unchanged to every target.
            var atk          = int.Parse( parameters[ ParamType.AttackEnhance.ToString() ] );
            var hp           = int.Parse( parameters[ ParamType.HpEnhance.ToString() ] );

            foreach ( var target in targets ) {
                executions.AddRange( TriggerHelper.ProcessEnhanceAttackAndHp( duel, target, atk, hp ) );
            }

            return executions;
        }

        /// <summary>
        /// 味方プレイヤー戦闘エリアの選択したキャラクターの攻撃+その時点での攻撃の指定割合分、
        /// HP+その時点でのHPの指定割合分のEnhanceAttackAndHpを実行する。
        /// </summary>
        public static List<IExecution> EnhanceAttackAndHpByRatio(
            Duel                     duel,
            int                      sourceId,
            List<TargetInfo>         targets,
            Dictionary<string, string> parameters
        ) {
            var executions = new List<IExecution>();

            var atkPercent   = int.Parse( parameters[ ParamType.AttackEnhance.ToString() ] );
            var hpPercent    = int.Parse( parameters[ ParamType.HpEnhance.ToString() ] );

            foreach ( var target in targets ) {
                var character    = duel.Battlefield.FindCharacter( target.CharacterId.Value );
                var characterAtk = character.GetAttack();
                // The amounts are percentages of the current values, multiplied first and then
                // scaled by 0.01; for example attack 30 with AttackEnhance "50" gives 1500 × 0.01
                // = 15, with whatever rounding MultiplyDecimal applies.
                var atk = DuelCalculator.MultiplyDecimal( characterAtk * atkPercent,
                                                          new decimal( 0.01 ) );
                var characterHp = character.GetHp();
                // HP uses the same rule; HP 40 with HpEnhance "25" gives 10.
                var hp = DuelCalculator.MultiplyDecimal( characterHp * hpPercent, new decimal( 0.01 ) );

                executions.AddRange( TriggerHelper.ProcessEnhanceAttackAndHp( duel, target, atk, hp ) );
            }

            return executions;
        }

        /// <summary>
        /// 味方プレイヤー戦闘エリアの選択したキャラクターの攻撃を強化し、ＨＰを減らすEnhanceAttackAndHpを実行する。
        /// </summary>
        public static List<IExecution> EnhanceAttackAndReduceHp(
            Duel                     duel,
            int                      sourceId,
            List<TargetInfo>         targets,
            Dictionary<string, string> parameters
        ) {
            var executions = new List<IExecution>();

            int atk = int.Parse( parameters[ ParamType.AttackEnhance.ToString() ] );
            // The parameter holds a positive amount that is negated here; HpEnhance "3" becomes −3
            // HP, while attack still rises.
            int hp  = int.Parse( parameters[ ParamType.HpEnhance.ToString() ] ) * -1;

            foreach ( var target in targets ) {
                executions.AddRange( TriggerHelper.ProcessEnhanceAttackAndHp( duel, target, atk, hp ) );
            }

            return executions;
        }
        /// <summary>
        /// 味方プレイヤー戦闘エリアの選択したキャラクターの攻撃とHPを減らすEnhanceAttackAndHpを実行する。
        /// </summary>
        public static List<IExecution> ReduceAttackAndHp(
            Duel                     duel,
            List<TargetInfo>         targets,
            Dictionary<string, string> parameters
        ) {
            var executions = new List<IExecution>();

            // The same keys as the enhance effects are used, with both amounts negated, so
            // AttackEnhance "2" and HpEnhance "3" give −2 attack and −3 HP.
            int atk = int.Parse( parameters[ ParamType.AttackEnhance.ToString() ] ) * -1;
            int hp  = int.Parse( parameters[ ParamType.HpEnhance.ToString() ] ) * -1;

            foreach ( var target in targets ) {
                executions.AddRange( TriggerHelper.ProcessEnhanceAttackAndHp( duel, target, atk, hp ) );
            }

            return executions;
        }
                
        
        /// <summary>
        /// 味方プレイヤー戦闘エリアの選択したキャラクターの現在の別名が指定のものならカードを変形させ、
        /// そうでなければHPを減らし(最低1残す)、減らした分だけ攻撃を強化する。
        /// </summary>
        public static List<IExecution> InfinityGauntletAction(
            Duel                     duel,
            List<TargetInfo>         targets,
            PlayerNo                 pno,
            int                      sourceId,
            Dictionary<string, string> parameters
        ) {
            var executions     = new List<IExecution>();
            var checkAlias     = parameters[ ParamType.TargetCurrentAlias.ToString() ];

            foreach ( var target in targets ) {
                var characterId = target.CharacterId.Value;
                var character   = duel.Battlefield.FindCharacter( characterId );
                if ( character.CardData.currentAlias.Contains( checkAlias ) ) {
                    var transformTargetName = parameters[ ParamType.TransformTargetName.ToString() ];
                    executions.AddRange(
                        TriggerHelper.ProcessTransformCharacter( duel, pno, sourceId, characterId, transformTargetName ) );
                } else {
                    var hp = int.Parse( parameters[ ParamType.HpEnhance.ToString() ] );
                    // HP moves into attack, capped so that 1 HP remains; HP 5 with an amount of 8
                    // or 5 moves 4 and ends at 1 HP, while HP 10 with an amount of 3 moves 3.
                    hp = character.GetHp() <= hp ? character.GetHp() - 1 : hp;
                    executions.AddRange( TriggerHelper.ProcessEnhanceAttackAndHp( duel, target, hp, -hp ) );
                }
            }

            return executions;
        }

        public static List<IExecution> AttackCharacter(
            Duel         duel,
            PlayerNo     pno,
            List<TargetInfo> targets,
            int          sourceId
        ) {
            var executions = new List<IExecution>();
            // Only a single target is accepted; any other count produces nothing.
            if ( targets.Count != 1 ) return executions;
            var target = targets[ 0 ];
            var sourceSlot = duel.Battlefield.FindSlot( sourceId );
            // The attacker must be on the battlefield; if no slot holds sourceId, nothing is
            // produced.
            if ( sourceSlot == null ) return executions;
            var targetId = target.CharacterId.Value;
            var targetSlot = target.SlotEnum.Value;
            executions.AddRange(
                DuelCalculator.CreateAttackCharacterExecutions( duel, pno, sourceId, targetId, sourceSlot.SlotEnum,
                                                               targetSlot, true ) );
            return executions;
        }

        /// <summary>
        ///     自分のＨＰが相手プレイヤーのＨＰより少なければ、
        ///     アクションの種類に応じて対象のキャラクターの攻撃とＨＰの強化、またはダメージを行う。
        /// </summary>
        public static List<IExecution> CompareLeaderHpAndAction(
            Duel   duel,
            ActionType        type,
            PlayerNo pno,
            int      id,
            List<TargetInfo> targets,
            Dictionary<string, string> parameters
        ) {
            var executions = new List<IExecution>();
            var player = duel.GetPlayer( pno );
            var opponentPlayer = duel.GetPlayer( pno.GetOppositePlayerNo() );
            // Acts only while the player's HP is strictly lower than the opponent's; equal HP
            // produces nothing.
            if ( player.HP >= opponentPlayer.HP ) return executions;

            // The action type decides the effect: the first type enhances, and the two listed
            // after it deal damage; any other type gets an empty list.
            if ( type == ActionType.AngelaAction ) {
                executions.AddRange( EnhanceAttackAndHp( duel, id, targets, parameters ) );
                return executions;
            }

            if ( type == ActionType.IronManEndGame || type == ActionType.RocketRaccoonEndGame) {
                executions.AddRange( Damage( duel, parameters, targets, id ) );
                return executions;
            }

            return executions;
        }

        public static List<IExecution> RemoveChargeCondition(
            Duel                     duel,
            List<TargetInfo>         targets
        ) {
            // 対象のキャラクターのチャージ状態を解除する
            var executions      = new List<IExecution>();

            foreach ( var target in targets ) {
                var characterId = target.CharacterId.Value;
                var character   = duel.Battlefield.FindCharacter( characterId );

                // チャージ状態でなければ何もしない
                var chargeCondition = character.GetCondition<ExhaustCondition>();
                if ( chargeCondition == null ) continue;

                executions.AddRange( ConditionFactory.CreateRemoveConditionExecution( duel, characterId, chargeCondition ) );
            }
                
            return executions;
        }

        /// <summary>
        /// チャージ状態のキャラクターのチャージ状態が解除され、攻撃を減算する。
        /// </summary>
        public static List<IExecution> RemoveChargeConditionAndReduceAttack(
            Duel                     duel,
            List<TargetInfo>         targets,
            Dictionary<string, string> parameters
        ) {
            // The removals are run on a clone so that ReduceAttack, built afterwards on the same
            // clone, sees the targets after the removal.
            var simulatedDuel = duel.Clone() as Duel;
            var executions      = new List<IExecution>();

            // 対象のキャラクターのチャージ状態を解除する
            var releaseChargeExe = RemoveChargeCondition( simulatedDuel, targets );
            // The removals are added before the reduction and run in the same order on the clone.
            executions.AddRange( releaseChargeExe );
            foreach ( var execution in releaseChargeExe ) {
                execution.Execute( simulatedDuel );
            }
            
            executions.AddRange( ReduceAttack( simulatedDuel, targets, parameters ) );
            return executions;
        }
        
        /// <summary>
        /// キャラクターを対象のスロットに移動させる
        /// それが不可能ならなにもしない
        ///     ターゲットが複数ある
        ///     移動先にキャラクターがいる
        /// </summary>
        public static List<IExecution> MoveToEmptySlot(
            Duel                         duel,
            int                          id,
            List<TargetInfo>             targets
        ) {
            var executions = new List<IExecution>();
            // More than one target produces nothing, and an empty list throws at targets[0], so
            // exactly one target is expected.
            if ( targets.Count > 1 ) return executions;
            var target     = targets[ 0 ];
            var targetSlot = duel.Battlefield.GetSlot( target.SlotEnum.Value );
            // Moves only into an empty slot; an occupied target slot produces nothing.
            if ( targetSlot.GetCharacter() == null ) {
                // The moving character is found by id, so id must be on the battlefield.
                var sourceSlot = duel.Battlefield.FindSlot( id );
                // The move flag records the source and destination indexes, the Moved flag is set
                // to false, and then the move itself follows, in that order.
                executions.Add( new SetCharacterMoveFlag( id, sourceSlot.SlotEnum.GetIndex(),
                                                          targetSlot.SlotEnum.GetIndex() ) );
                executions.Add( new SetCharacterFlag( id, CharacterFlag.Moved, false ) );
                executions.AddRange( DuelCalculator.CreateMoveExecutions( duel, sourceSlot.SlotEnum,
                                                                          targetSlot.SlotEnum ) );
            }

            return executions;
        }
        
        /// <summary>
        /// 大地震
        /// </summary>
        public static List<IExecution> MassiveEarthquake(
            Duel                     duel,
            PlayerNo                 pno,
            int                      id,
            List<TargetInfo>         targets,
            Dictionary<string, string> parameters
        ) {
            var executions = new List<IExecution>();
            var sourceData = duel.FindCardDesc( id );
            // Walking backwards lets RemoveAt drop entries without shifting any that have not been
            // visited yet.
            for ( int i = targets.Count - 1; i >= 0; --i ) {
                var target = targets[ i ];

                // ターゲットが戦闘不能ならトリガーしない
                var checkCharacter = duel.Battlefield.FindCharacter( target.CharacterId.Value );
                // A character at 0 HP or less is removed from the caller's targets and gets no
                // event; a target whose character is not found still gets one.
                if ( checkCharacter != null && checkCharacter.GetHp() <= 0 ) {
                    targets.RemoveAt( i );
                    continue;
                }
                var eventName = parameters[ ParamType.TriggerEventCardName.ToString() ];
                // Each remaining target gets its own token event with a one-entry target list.
                executions.AddRange( TriggerHelper.RegisterTokenEventCard( duel, pno, sourceData, eventName,
                                                                          new List<TargetInfo>() { target } ) );
            }

            // NoFunction is always appended, so the result is never empty, even when every target
            // was dropped.
            executions.Add( new NoFunction() );

            return executions;
        }
        
        /// <summary>
        /// プレイヤー戦闘エリアの対象のキャラクターをランダムな空きスロットへ移動する
        /// </summary>
        public static List<IExecution> FindEmptySlotAndMove(
            Duel                     duel,
            PlayerNo                 pno,
            int                      id,
            List<TargetInfo>         targets,
            Dictionary<string, string> parameters
        ) {
            var executions = new List<IExecution>();
            
            // 対象の戦闘不能のキャラクターは移動できない
            var checkId = targets[ 0 ].CharacterId.Value;
            var checkCharacter = duel.Battlefield.FindCharacter( checkId );
            if ( checkCharacter != null && checkCharacter.GetHp() <= 0 ) {
                return executions;
            }

            // 空きスロットを抽出する
            var emptySlots = duel.Battlefield.GetEmptySlots();
            // With no empty slot the character stays where it is.
            if ( emptySlots.Count == 0 ) return executions;

            int rnd     = RANDOM.Next( 0, emptySlots.Count );
            var slot    = emptySlots[ rnd ];
            var checkId2 = targets[ 0 ].CharacterId.Value;

            // The source index comes from the target's own slot value, not from a lookup by id.
            executions.Add( new SetCharacterMoveFlag( checkId2,
                                                     targets[ 0 ].SlotEnum.Value.GetIndex(),
                                                     slot.SlotEnum.GetIndex() ) );
            executions.Add( new SetCharacterFlag( checkId2, CharacterFlag.Moved, false ) );
            executions.AddRange( DuelCalculator.CreateMoveExecutions( duel, targets[ 0 ].SlotEnum.Value,
                                                                      slot.SlotEnum ) );

            return executions;
        }
    }
}

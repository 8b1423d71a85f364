/*
 * Builds a presentation shot object for each triggered card effect in the duel scene. Each
 * [Shot]-tagged method receives the execution that describes one trigger, condition change or
 * hand-card UI event. It returns a shot built from it, or null when the data it needs is absent or
 * the status or action type calls for no shot. The methods share state from the base class
 * (Trigger, From, Targets, LeaderTargets, Duel). They map logic-side card ids, slot enums and
 * player numbers to scene slots, leaders and player HUDs through BattlefieldModule and
 * DuelSceneMainModule. Many fetch specific child executions from execution.Executions with Pop,
 * PopAll, Find or FindAll, sometimes Remove them, and hand them to the shot. Several reorder or
 * edit Targets or LeaderTargets in place before building.
 */
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using Melvezo;
using IxmeZa;
using System.Collections.Generic;
using System.Linq;
using ClientMV.Data;
using ClientMV.Presentation;
using ClientMV.UI;
using UnityEngine;

namespace ClientMV.DuelScene
{
    using static ClientMV.Data.DB;
    /// <summary>
    /// Every method here follows one contract: take one execution object, read or reshape the
    /// inherited Trigger, From, Targets and LeaderTargets, and return a TriggerShotBase or
    /// UnrolledShotBase, or null. Methods that sort, clear or remove from Targets or LeaderTargets
    /// change the inherited list itself, not a copy. Any later reader of that list sees the new
    /// order or contents.
    /// </summary>
    public class TriggerShotFactory : TriggerShotFactoryBase
    {
        /// <summary>
        /// Ignores the execution entirely and builds the shot only from the inherited origin slot
        /// and target slots.
        /// </summary>
        [Shot]
        TriggerShotBase LowQualityDefault(TriggerExecution execution)
        {
            return new LowQualityDefaultShot(From, Targets);
        }

        /// <summary>
        /// Always returns null, so a trigger routed here yields no shot object at all.
        /// </summary>
        [Shot]
        TriggerShotBase None(TriggerExecution execution)
        {
            return null;
        }

        /// <summary>
        /// Takes nothing from the execution or the inherited fields; the shot is built with no
        /// arguments.
        /// </summary>
        [Shot]
        TriggerShotBase ShowBattleLog(TriggerExecution execution)
        {
            return new ShowBattleLogTriggerShot();
        }

        [Shot]
        TriggerShotBase IronManMissile(TriggerExecution execution)
        {
            // The flag is true only on an exact, case-sensitive match of the source card name. Any
            // other card routed to this method, for example one with a different spelling, gets
            // false.
            bool isIronMan = execution.SourceCardName == "IronManModel38TonyStark";
            return new IronManTriggerShot(Trigger, From, Targets, isIronMan);
        }

        /// <summary>
        /// Passes the source card's name and id through unchanged, after Trigger, From and Targets.
        /// </summary>
        [Shot]
        TriggerShotBase SimpleSlash(TriggerExecution execution)
        {
            int sourceCardId = execution.SourceCardId;
            string sourceCardName = execution.SourceCardName;
            return new SimpleSlashTriggerShot(Trigger, From, Targets, sourceCardName, sourceCardId);
        }

        [Shot]
        TriggerShotBase FireDragon(TriggerExecution execution)
        {
            // Sorting mutates Targets in place, ordering slots by nearness to From. The shot
            // constructed next then receives the targets nearest-first.
            Targets.Sort(From, SlotSortType.NearFromOrigin);
            return new FireDragonTriggerShot(Trigger, From, Targets);
        }

        /// <summary>
        /// The trigger type is forwarded so the same shot class can vary by how it was triggered.
        /// CrystalWhenCharacterDiscarded reuses this shot class with a different origin slot.
        /// </summary>
        [Shot]
        TriggerShotBase TyphoidMaryFireball(TriggerExecution execution)
        {
            return new TyphoidMaryTriggerShot(Trigger, From, Targets, execution.TriggerType);
        }

        /// <summary>
        /// Plain pass-through of the inherited trigger data, origin slot and targets.
        /// </summary>
        [Shot]
        TriggerShotBase HawkeyeArrow(TriggerExecution execution)
        {
            return new HawkeyeTriggerShot(Trigger, From, Targets);
        }

        /// <summary>
        /// Unlike most methods, the origin is not the inherited From. It is the scene slot that
        /// currently holds the card behind the trigger event.
        /// </summary>
        [Shot]
        TriggerShotBase HawkeyeArrowTriggerCard(TriggerExecution execution)
        {
            // Looks up the original card id of the card that raised the trigger event. That id is
            // needed because From is not used as the origin here.
            int originalCardId = TriggerShotHelper.FindTriggerEventCardOriginalCardId(execution);
            // The logic battlefield is searched for the slot holding that card. This is the
            // duel-model slot, not the scene object.
            EvtaRel.Duel.Slot commonSlot = Duel.Battlefield.FindSlot(originalCardId);
            // Converts the duel-model slot to the scene Slot via its SlotEnum, because the shot
            // works on scene slots. A null result from FindSlot would make the SlotEnum access
            // throw.
            Slot from = BattlefieldModule.GetSlot(commonSlot.SlotEnum);
            // Reuses the generic leader-combat-to-character shot with the recomputed origin
            // instead of a dedicated shot class.
            return new LeaderCombatToCharacterTriggerShot(Trigger, from, Targets);
        }

        [Shot]
        TriggerShotBase DiamondbackKnife(TriggerExecution execution)
        {
            // Reads both the source card id and the trigger type, so the shot can tell which card
            // fired and on which kind of trigger.
            int sourceCardId = execution.SourceCardId;
            TriggerType type = execution.TriggerType;
            return new DiamondbackTriggerShot(Trigger, From, Targets, sourceCardId, type);
        }

        [Shot]
        TriggerShotBase YellowjacketBeam(TriggerExecution execution)
        {
            // The local player's number is passed so the shot can tell which side of the board is
            // the viewer's.
            PlayerNo myPlayerNo = Duel.MyPlayerNo;
            return new YellowjacketTriggerShot(Trigger, From, Targets, myPlayerNo);
        }

        [Shot]
        TriggerShotBase HelicarrerStrike(TriggerExecution execution)
        {
            // Targets must hold at least one slot; Targets[0] throws on an empty list. The centre
            // slot of that first target's line becomes the strike point.
            Slot line = TriggerShotHelper.GetCenterSlotOfLine(Targets[0]);
            // Argument order differs from most shots here: targets first, then the centre slot,
            // then Trigger.
            return new HelicarrierStrikeTriggerShot(Targets, line, Trigger);
        }

        [Shot]
        TriggerShotBase ThrownCar(TriggerExecution execution)
        {
            // Needs only the targets and trigger data; From is not passed.
            return new ThrownCarTriggerShot(Targets, Trigger);
        }

        [Shot]
        TriggerShotBase BaronsStrikeFirst(TriggerExecution execution)
        {
            // BaronsStrikeFirst and BaronsStrikeSecond build the same shot class; only this
            // boolean differs, true here for the first strike.
            return new BaronsStrikeTriggerShot(Targets, Trigger, true);
        }

        [Shot]
        TriggerShotBase BaronsStrikeSecond(TriggerExecution execution)
        {
            // Same shot as BaronsStrikeFirst with the flag false, marking the second strike.
            return new BaronsStrikeTriggerShot(Targets, Trigger, false);
        }

        [Shot]
        TriggerShotBase Frenzy(TriggerExecution execution)
        {
            // Frenzy passes only the origin slot; the targeted variant is FrenzyTargets just
            // below.
            return new DraxArtherTriggerShot(Trigger, From);
        }

        [Shot]
        TriggerShotBase FrenzyTargets(TriggerExecution execution)
        {
            // Same trigger family as Frenzy but with the target list, building a different shot
            // class.
            return new FrenzyTargetsTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase UltronBuff(TriggerExecution execution)
        {
            // Fetches the SetPlayerResourceCount child execution that the shot needs. If none is
            // present, there is nothing to show and null is returned.
            var executionGetResource = execution.Executions.Pop<SetPlayerResourceCount>();
            if (executionGetResource == null)
                return null;
            
            // The whole Duel is passed along with the resource execution, so the shot can read
            // duel state itself.
            return new UltronTriggerShot(Duel, Trigger, From, executionGetResource);
        }

        [Shot]
        TriggerShotBase SpiderGwenWeb(TriggerExecution execution)
        {
            // Without a resource-count execution no shot is made. The rest of the method reads all
            // its values from this object.
            var setPlayerResourceCount = execution.Executions.Pop<SetPlayerResourceCount>();
            if (setPlayerResourceCount == null)
                return null;

            // The resulting total, the signed change and the mute flag are copied out before the
            // execution is removed below.
            var commonResultResourceCount = setPlayerResourceCount.ResultResourceCount;
            // Decides whose resource changed by comparing the execution's player with the local
            // player; this also selects the HUD below.
            var isMyPlayerNo = setPlayerResourceCount.PlayerNo == Duel.MyPlayerNo;
            var isMuteGetResourceVoice = setPlayerResourceCount.IsMuteGetResourceVoice;
            var commonChangeResourceCount = setPlayerResourceCount.ChangeResourceCount;

            // The execution is removed from execution.Executions after its values are read. The
            // list later handed to the shot together with execution no longer contains it.
            execution.Executions.Remove(setPlayerResourceCount);


            // The resource animation targets the local player's HUD when the changed resources are
            // the local player's, otherwise the opponent's HUD.
            var playerHUD = isMyPlayerNo ? DuelSceneMainModule.MyPlayerHUD : DuelSceneMainModule.OpponentPlayerHUD;

            // Both the extracted resource values and the full execution plus Duel reach the shot,
            // so it can play the remaining child executions itself.
            return new SpiderGwenTriggerShot(Trigger, From, Targets, playerHUD, commonResultResourceCount, commonChangeResourceCount, isMuteGetResourceVoice, Duel, execution);
        }

        [Shot]
        UnrolledShotBase RocketRaccoonAntigravity(TriggerExecution execution)
        {
            // Passes the execution's child list itself, not a filtered copy, into an unrolled shot
            // along with Duel.
            var executions = execution.Executions;
            return new RocketRaccoonShot(Duel, Trigger, From, Targets, executions);
        }

        [Shot]
        TriggerShotBase LivingFlame(TriggerExecution execution)
        {
            return new LivingFlameShot(); // 아무 연출 없음
        }

        [Shot]
        TriggerShotBase OdinForce(TriggerExecution execution)
        {
            return new OdinForceShot(); // 아무 연출 없음
        }

        [Shot]
        UnrolledShotBase OdinBorsonThunder(TriggerExecution execution)
        {
            // Returns an unrolled shot that receives the full execution and Duel rather than
            // pre-extracted children.
            return new OdinTriggerShot(Trigger, From, Targets, execution, Duel);
        }

        [Shot]
        TriggerShotBase HeimdallsClairvoyance(TriggerExecution execution)
        {
            // Builds the shot with no inputs at all.
            return new HeimdallsClairvoyanceShot();
        }

        [Shot]
        TriggerShotBase ShroudDisappear(TriggerExecution execution)
        {
            // All RemoveCharacter child executions are gathered. The shot needs them to show the
            // removal.
            var removeCharacters = execution.Executions.PopAll<RemoveCharacter>();

            // An empty result means no character was removed, so no shot is produced.
            if (removeCharacters.Count == 0)
                return null;

            return new ShroudTriggerShot(Trigger, From, Targets, removeCharacters);
        }

        [Shot]
        TriggerShotBase CloakDisppear(TriggerExecution execution)
        {
            // Same pattern as ShroudDisappear: gather the RemoveCharacter children, return null
            // when there are none, else build the shot with them.
            var removeCharacters = execution.Executions.PopAll<RemoveCharacter>();

            if (removeCharacters.Count == 0)
                return null;

            return new CloakTriggerShot(Trigger, From, Targets, removeCharacters);
        }

        [Shot]
        TriggerShotBase FirstAidHeal(TriggerExecution execution)
        {
            // Argument order puts Targets before Trigger here. The trigger type is forwarded to
            // distinguish how the heal was triggered.
            return new FirstAidTriggerShot(Targets, Trigger, From, execution.TriggerType);
        }

        [Shot]
        TriggerShotBase CleaBuff(TriggerExecution execution)
        {
            // Straight pass-through of trigger data, origin and targets.
            return new CleaTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase SurturRegeneration(TriggerExecution execution)
        {
            // Only the origin slot is used; targets are ignored.
            return new SurturTriggerShot(Trigger, From);
        }

        /// <summary>
        /// Chooses which target slot the scream is aimed at. The choice depends on who owns the
        /// source card and on how the board is laid out on screen. The chosen slot is passed
        /// alongside the full target list.
        /// </summary>
        [Shot]
        TriggerShotBase SonicScream(TriggerExecution execution)
        {
            // The owner of the source card, not the execution's player, decides the branch below.
            var sourcePlayerNo = Duel.GetCardOwner(execution.SourceCardId);

            SlotEnum targetSlotEnum;
            // The branch for the local player's source card. The opposite branch mirrors the
            // Max/Min choice.
            if (sourcePlayerNo == Duel.MyPlayerNo)
            {
                // The vertical order of Slot3 and Slot12 in local space shows whether the board is
                // drawn flipped. The branch then picks the end of the target range that faces away
                // from the source. For example, if the source is the local player's and Slot3 sits
                // higher than Slot12, the target with the largest SlotEnum value is chosen.
                if (BattlefieldModule.GetSlot(SlotEnum.Slot3).transform.localPosition.y > BattlefieldModule.GetSlot(SlotEnum.Slot12).transform.localPosition.y)
                {
                    targetSlotEnum = Targets.Max(s => s.SlotEnum);
                }
                else
                {
                    targetSlotEnum = Targets.Min(s => s.SlotEnum);
                }
            }
            else
            {
                // For the opponent's card the Max and Min choices are swapped relative to the
                // local-player branch, with the same board-orientation test.
                if (BattlefieldModule.GetSlot(SlotEnum.Slot3).transform.localPosition.y > BattlefieldModule.GetSlot(SlotEnum.Slot12).transform.localPosition.y)
                {
                    targetSlotEnum = Targets.Min(s => s.SlotEnum);
                }
                else
                {
                    targetSlotEnum = Targets.Max(s => s.SlotEnum);
                }
            }

            // Min and Max return a SlotEnum, so the scene slot is fetched again from
            // BattlefieldModule. Targets must be non-empty, since Min and Max throw on an empty
            // sequence.
            Slot targetSlot = BattlefieldModule.GetSlot(targetSlotEnum);
            return new SonicScreamTriggerShot(targetSlot, Targets, Trigger);
        }

        [Shot]
        UnrolledShotBase FearOfDeath(TriggerExecution execution)
        {
            // The source card's name and the child executions are handed to an unrolled message
            // shot together with Duel.
            var sourceCardName = execution.SourceCardName;
            var executions = execution.Executions;
            return new FearOfDeathMessageShot(Duel, Trigger, sourceCardName, Targets, executions);
        }

        [Shot]
        TriggerShotBase DarkElfSorcererMagic(TriggerExecution execution)
        {
            // Pass-through of trigger data, origin slot and targets.
            return new DarkElfSorcererTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase FrostGiantBerserkerSwing(TriggerExecution execution)
        {
            // The source card id is forwarded, letting the shot identify which card swung.
            return new FrostGiantBerserkerTriggerShot(Trigger, From, Targets, execution.SourceCardId);
        }

        [Shot]
        TriggerShotBase TacticalRetrieval(TriggerExecution execution)
        {
            // A resource-count execution is required; without one nothing is built.
            var setPlayerResourceCount = execution.Executions.Pop<SetPlayerResourceCount>();
            if (setPlayerResourceCount == null)
                return null;

            // The result total, signed change, owner and mute flag are taken from the same
            // execution.
            var commonResultResourceCount = setPlayerResourceCount.ResultResourceCount;
            var commonChangeResourceCount = setPlayerResourceCount.ChangeResourceCount;
            var isMyPlayerNo = setPlayerResourceCount.PlayerNo == Duel.MyPlayerNo;
            var isMuteGetResourceVoice = setPlayerResourceCount.IsMuteGetResourceVoice;

            // HUD selection follows the resource owner: the local HUD when it is the local player,
            // the opponent HUD otherwise.
            var playerHUD = isMyPlayerNo ? DuelSceneMainModule.MyPlayerHUD : DuelSceneMainModule.OpponentPlayerHUD;

            // Only the first target slot is passed, so Targets must be non-empty here. From is not
            // used by this shot.
            return new TacticalRetrievalTriggerShot(Trigger, Targets[0], commonResultResourceCount, commonChangeResourceCount, isMuteGetResourceVoice, playerHUD);
        }

        [Shot]
        TriggerShotBase ThorThunder(TriggerExecution execution)
        {
            // Pass-through of trigger data, origin and targets.
            return new ThorTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase FalconDisppear(TriggerExecution execution)
        {
            // Builds the shot directly from Trigger, From and Targets.
            return new FalconTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase CaptainShieldThrow(TriggerExecution execution)
        {
            // Builds the shield-throw shot from the inherited trigger, origin and targets only.
            return new CaptainAmericaShot(Trigger, From, Targets);
        }


        [Shot]
        TriggerShotBase NightmareMagic(TriggerExecution execution)
        {
            // Pass-through of trigger data, origin and targets.
            return new NightmareTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase NovaRichardRiderBeam(TriggerExecution execution)
        {
            // Null is returned when no target slot holds a character. Because All is true on an
            // empty sequence, an empty Targets list also yields null.
            if (Targets.All(slot => slot.Character == null))
                return null;

            return new NovaRichardTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase ShockerHermanSchultzLightning(TriggerExecution execution)
        {
            // Pass-through of trigger data, origin and targets.
            return new ShockerTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase ElectroLightning(TriggerExecution execution)
        {
            // Builds the shot directly from Trigger, From and Targets.
            return new ElectroTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase RhinoDash(TriggerExecution execution)
        {
            // Targets are sorted nearest-first from From, in place, before the column search. The
            // first match found below is therefore the nearest one.
            Targets.Sort(From, SlotSortType.NearFromOrigin);

            // Picks the nearest target in From's own column as the slot the dash acts on. If none
            // shares the column, the result is null and that null is what the shot gets.
            var actionTarget = Targets.Find(slot => slot.Column == From.Column);

            // Receives both the sorted full list and the single column target, plus the source
            // card id.
            return new RhinoTriggerShot(Trigger, From, execution.SourceCardId, Targets, actionTarget);
        }

        [Shot]
        TriggerShotBase BladeEricBrooksAbsorb(TriggerExecution execution)
        {
            // Pass-through of trigger data, origin and targets.
            return new BladeEricBrooksTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase SkurgeSwipe(TriggerExecution execution)
        {
            // Targets are reordered clockwise around From in place, so the swipe shot visits them
            // in that order.
            Targets.Sort(From, SlotSortType.ClockwiseAroundOrigin);

            return new SkurgeExecutionerTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase LokiMagic(TriggerExecution execution)
        {
            // Builds the shot from the inherited trigger, origin and targets.
            return new LokiTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase SquirrelGirlBuff(TriggerExecution execution)
        {
            // Only the origin slot is used for this buff.
            return new SquirrelGirlTriggerShot(Trigger, From);
        }

        [Shot]
        UnrolledShotBase PublicEnemy(TriggerExecution execution)
        {
            // Find looks up the PincerAttack child. Unlike Pop elsewhere, the name gives no sign
            // of taking it out of the list.
            var pincerAttack = execution.Executions.Find<PincerAttack>();
            // Null when there is no pincer attack or it has no attack results, because the
            // defender of the first result is needed next.
            if (pincerAttack == null || pincerAttack.AttackResults.Count == 0)
                return null;

            // The defender slot of the first attack result becomes the main target of the shot.
            var commonSlot = pincerAttack.AttackResults[0].Defender.SlotEnum;
            // The first target with that slot enum is removed, and the loop stops there. Targets
            // then holds only the other slots, and the defender is passed separately. For example,
            // targets [Slot5, Slot8] with defender Slot8 leave [Slot5].
            for (int i = 0; i < Targets.Count; i++)
            {
                var target = Targets[i];
                if (target.SlotEnum == commonSlot)
                {
                    Targets.RemoveAt(i);
                    break;
                }
            }

            // The defender's scene slot is fetched by enum, so it is passed even if it was never
            // in Targets.
            var triggerTarget = BattlefieldModule.GetSlot(commonSlot);
            return new PublicEnemyTriggerShot(Trigger, Targets, triggerTarget, execution, Duel);
        }


        [Shot]
        TriggerShotBase ShadowStrike(TriggerExecution execution)
        {
            // This method's name and the shot class it builds differ; only Trigger and Targets are
            // passed.
            return new SignOfWeaknessTriggerShot(Trigger, Targets);
        }

        [Shot]
        TriggerShotBase PurpleManDebuff(TriggerExecution execution)
        {
            // Pass-through of trigger data, origin and targets.
            return new PurpleManTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase MoonDragonBeam(TriggerExecution execution)
        {
            // When From sits in the first or last column (0 or Column minus 1), targets are sorted
            // by nearness within rows. Any other column sorts them plainly by row. Both sorts
            // change Targets in place.
            if (From.Column == EvtaRel.Duel.Battlefield.Column - 1 || From.Column == 0)
                Targets.Sort(From, SlotSortType.NearFromOriginRow);
            else
                Targets.Sort(From, SlotSortType.Row);

            // The shot receives the targets in whichever order the branch above chose.
            return new MoonDragonTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase SandmanDebuff(TriggerExecution execution)
        {
            // Pass-through of trigger data, origin and targets.
            return new SandmanTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase BlackWidowSteal(TriggerExecution execution)
        {
            // Without the resource-count execution no shot is made.
            var setPlayerResourceCount = execution.Executions.Pop<SetPlayerResourceCount>();
            if (setPlayerResourceCount == null)
                return null;

            // The resulting total and signed change are copied out for the HUD animation.
            var commonResultResourceCount = setPlayerResourceCount.ResultResourceCount;
            var commonChangeResourceCount = setPlayerResourceCount.ChangeResourceCount;
            // The owner flag is needed twice: to pick the HUD and to pass to the shot itself.
            var isMyPlayerNo = setPlayerResourceCount.PlayerNo == Duel.MyPlayerNo;
            var isMuteGetResourceVoice = setPlayerResourceCount.IsMuteGetResourceVoice;

            // The local HUD is used when the resource owner is the local player, the opponent HUD
            // otherwise.
            var playerHUD = isMyPlayerNo ? DuelSceneMainModule.MyPlayerHUD : DuelSceneMainModule.OpponentPlayerHUD;

            // Targets are not passed; the shot works from the origin, the owner flag and the
            // resource numbers.
            return new BlackWidowTriggerShot(Trigger, From, isMyPlayerNo, playerHUD, commonResultResourceCount, commonChangeResourceCount, isMuteGetResourceVoice);
        }

        [Shot]
        UnrolledShotBase JessicaJonesGetResource(TriggerExecution execution)
        {
            // An unrolled shot is still returned as null when the resource-count execution is
            // missing.
            var setPlayerResourceCount = execution.Executions.Pop<SetPlayerResourceCount>();
            if (setPlayerResourceCount == null)
                return null;

            // Same extraction as BlackWidowSteal: result total, signed change, owner and mute
            // flag.
            var commonResultResourceCount = setPlayerResourceCount.ResultResourceCount;
            var commonChangeResourceCount = setPlayerResourceCount.ChangeResourceCount;
            var isMyPlayerNo = setPlayerResourceCount.PlayerNo == Duel.MyPlayerNo;
            var isMuteGetResourceVoice = setPlayerResourceCount.IsMuteGetResourceVoice;

            // HUD selection follows the resource owner, as in the other resource methods.
            var playerHUD = isMyPlayerNo ? DuelSceneMainModule.MyPlayerHUD : DuelSceneMainModule.OpponentPlayerHUD;

            // Besides the resource values, the full execution and Duel are passed so the shot can
            // play remaining children.
            return new JessicaJonesTriggerShot(Trigger, From, Targets, isMyPlayerNo, playerHUD, commonResultResourceCount, commonChangeResourceCount, isMuteGetResourceVoice, execution, Duel);
        }

        [Shot]
        TriggerShotBase ThanosMagic(TriggerExecution execution)
        {
            // Pass-through of trigger data, origin and targets.
            return new ThanosTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase YmirMagic(TriggerExecution execution)
        {
            // Builds the shot from the inherited trigger, origin and targets.
            return new YmirTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase AgamottoMagic(TriggerExecution execution)
        {
            // Pop runs before the target check, so it is called even when Targets turns out to be
            // empty.
            SetPlayerResourceCount resourceCount = execution.Executions.Pop<SetPlayerResourceCount>();
            // Both at least one target and a resource-count execution are required. Missing either
            // yields null.
            if (Targets.Count == 0 || resourceCount == null)
                return null;
            
            // The resource execution and Duel go to the shot together with the targets.
            return new AgamottoTriggerShot(Trigger, From, Targets, resourceCount, Duel);
        }

        [Shot]
        TriggerShotBase DoctorOctopusRobotArms(TriggerExecution execution)
        {
            // Collects the slots the arms reach, built here from board geometry rather than taken
            // from Targets.
            var tenatcles = new List<Slot>();

            // Offsets -1 and 1 on both axes give four combinations: (-1,-1), (-1,1), (1,-1) and
            // (1,1) relative to From.
            var offsets = new List<int>();
            offsets.Add(-1);
            offsets.Add(1);

            // The nested loops try every pair from the offset list, four relative positions in
            // total.
            foreach (var x in offsets)
            {
                foreach (var y in offsets)
                {
                    // Positions that fall off the board come back null, and the null check on the
                    // next line skips them.
                    var consideredSlot = BattlefieldModule.GetRelativeSlot(From, x, y, false);
                    // Only slots belonging to a different player than From are kept. For example,
                    // if two of the four positions exist and one is the source's own side, one
                    // slot is kept.
                    if (consideredSlot != null && consideredSlot.PlayerNo != From.PlayerNo) // 적 진영만 공격함
                        tenatcles.Add(consideredSlot);
                }
            }

            // The computed slot list replaces Targets as the shot's target set.
            return new DoctorOctopusTriggerShot(Trigger, From, tenatcles);
        }

        [Shot]
        TriggerShotBase VenomEdwardBrock(TriggerExecution execution)
        {
            var sourceCardId = execution.SourceCardId;
            // Forwards the execution, Duel and source card id, so the shot can read the rest of
            // the trigger itself.
            return new VenomEdwardBrockTriggerShot(Trigger, From, Targets, execution, Duel, sourceCardId);
        }

        [Shot]
        TriggerShotBase DormammuMagic(TriggerExecution execution)
        {
            // The inherited target list is cleared and rebuilt from locked slots. Whatever targets
            // arrived with the trigger are discarded.
            Targets.Clear();

            // Iterates every slot of the logic battlefield, not just the original targets.
            var slots = Duel.Battlefield.GetSlots().Values;
            foreach (EvtaRel.Duel.Slot slot in slots)
            {
                // Only locked slots become targets, each mapped to its scene slot by SlotEnum.
                if (slot.IsLocked())
                    Targets.Add(BattlefieldModule.GetSlot(slot.SlotEnum));
            }

            // If no slot is locked there is nothing to show, so null is returned.
            if (Targets.Count == 0)
                return null;

            return new DormammuTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase PunisherFrankCastleShoot(TriggerExecution execution)
        {
            // Pass-through of trigger data, origin and targets.
            return new PunisherTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase KickedOut(TriggerExecution execution)
        {
            // No origin slot is used, only Trigger and Targets.
            return new KickedOutTriggerShot(Trigger, Targets);
        }

        [Shot]
        TriggerShotBase StormAndEradicate(TriggerExecution execution)
        {
            execution.Executions.Pop<DropCosmicCube>();
            // The shot class differs from the method name; it receives only Trigger and Targets.
            return new RaidandCaptureTriggerShot(Trigger, Targets);
        }

        [Shot]
        TriggerShotBase SharpshootersArrow(TriggerExecution execution)
        {
            // The source card name is forwarded so the shot can vary by which card played it.
            return new SharpshootersArrowTriggerShot(Trigger, Targets, execution.SourceCardName);
        }

        [Shot]
        TriggerShotBase TargetLocked(TriggerExecution execution)
        {
            // Same inputs as SharpshootersArrow: Trigger, Targets and the source card name.
            return new TargetLockedTriggerShot(Trigger, Targets, execution.SourceCardName);
        }

        [Shot]
        TriggerShotBase CombinedWillpower(TriggerExecution execution)
        {
            // Built from Trigger and Targets only. InfinityThanosTransform also falls back to this
            // shot.
            return new CombinedWillpowerTriggerShot(Trigger, Targets);
        }

        [Shot]
        UnrolledShotBase DoctorStrangeMagic(TriggerExecution execution)
        {
            // 우주 정육면체 관련 연출은 등장 연출 후에 재생되어야 함 
            // 그렇기 때문에 카드 등장, 정육면체 생성, 정육면체 회수가 일어날 경우 그 이펙트를 정육면체 연출로 다시 만들어서 사용함
            List<IExecution> cubeExecutions = new List<IExecution>();

            // 우주 정육면체 이펙트는 등장 연출 이전에 실행되어야 하기 때문에 
            // 연출을 먼저 생성하고 결과를 실행함
            var executions = new List<IExecution>();
            
            // Splits the children into two lists in a single pass and keeps each list in its
            // original order. For example, [SetSlotCondition, DropCosmicCube (Moved),
            // RemoveSlotCondition, X] gives cube list [DropCosmicCube, RemoveSlotCondition] and
            // main list [SetSlotCondition, X]. execution.Executions itself is not modified.
            foreach (var exec in execution.Executions)
            {
                if (exec is RemoveSlotCondition)
                {
                    // 자물쇠 효과 해제는 따로 뺌
                    cubeExecutions.Add(exec);
                    continue;
                }

                // SetSlotCondition is sent to the main list and its continue skips the cube check
                // below.
                if (exec is SetSlotCondition)
                {
                    executions.Add(exec);
                    continue;
                }
                
                // Every DropCosmicCube is kept out of the main list, whatever its state.
                if (exec is DropCosmicCube cube) // 정육면체 관련은 따로 뺌
                {
                    // Only cubes in the Moved state join the cube list. Cubes in any other state
                    // end up in neither list.
                    if(cube.State == DropCosmicCube.CubeState.Moved)
                        cubeExecutions.Add(exec);

                    continue;
                }
                
                // Every child not matched above goes to the main list unchanged.
                executions.Add(exec);
            }
            
            // Both lists go to the shot, with Duel, so it can play the two groups at separate
            // times.
            return new DoctorStrangeTriggerShot(Trigger, From, Targets, cubeExecutions, executions, Duel);
        }

        [Shot]
        TriggerShotBase AsgardianHealingChalice(TriggerExecution execution)
        {
            return new AsgardianHerbsTriggerShot(Trigger, Targets);
        }

        [Shot]
        UnrolledShotBase PhalanxVirus(TriggerExecution execution)
        {
            // dead, targetSlot and setHp stay false or null when no SetCharacterHp child is
            // present, and the shot is still built with those values.
            bool dead = false;
            Slot targetSlot = null;
            SetCharacterHp setHp = null;

            // 사망 연출이 필요하지 않아도 캐릭터 HP change는 무조건 찾아와야한다.
            foreach (var exec in execution.Executions)
            {
                // Only the first SetCharacterHp found is used; the break ends the search.
                if (exec is SetCharacterHp setCharacterHp)
                {
                    setHp = setCharacterHp;
                    // The hit character's slot is located by the card id inside the HP execution,
                    // not taken from Targets.
                    targetSlot = BattlefieldModule.GetSlot(setCharacterHp.CardId);
                    // Zero or below counts as death. For example, a ResultHp of 0 marks dead and 3
                    // does not.
                    dead = setCharacterHp.ResultHp <= 0;
                    break;
                }
            }

            // The HP execution is removed from the child list and passed to the shot separately,
            // so it is not left among the remaining children.
            if (setHp != null)
                execution.Executions.Remove(setHp);

            // Remove on the target list drops that slot, leaving only the other targets in
            // Targets.
            if (targetSlot != null)
                Targets.Remove(targetSlot); // 대상 목록에서는 제외

           // The main target slot, the remaining targets, the death flag and the HP execution all
           // go to the shot, together with the execution and Duel.
           return new PhalanxVirusTriggerShot(Trigger, targetSlot, Targets, dead, setHp, execution, Duel);
        }

        [Shot]
        TriggerShotBase GammaRayWarning(TriggerExecution execution)
        {
            // Argument order here is Trigger, Targets, From.
            return new GammaRayWarningTriggerShot(Trigger, Targets, From);
        }

        [Shot]
        TriggerShotBase GuideToTheAfterlife(TriggerExecution execution)
        {
            // Built from Trigger and Targets only.
            return new GuideToTheAfterlifeTriggerShot(Trigger, Targets);
        }

        [Shot]
        TriggerShotBase StormSummoning(TriggerExecution execution)
        {
            // Built from Trigger and Targets only; no origin slot.
            return new StormSummoningTriggerShot(Trigger, Targets);
        }

        [Shot]
        TriggerShotBase PumpkinBombDelivery(TriggerExecution execution)
        {
            // Built from Trigger and Targets only.
            return new PumpkinBombDeliveryTriggerShot(Trigger, Targets);
        }

        [Shot]
        TriggerShotBase LightningStorm(TriggerExecution execution)
        {
            // 거리 구함
            Vector3 originSlotPosition = BattlefieldModule.GetSlot(SlotEnum.Slot1).transform.position;
            // The distance between the scene positions of Slot1 and Slot2 is taken as one slot
            // step, the unit for grouping targets below.
            Vector3 otherSlotPosition = BattlefieldModule.GetSlot(SlotEnum.Slot2).transform.position;
            Vector3 offset = originSlotPosition - otherSlotPosition;
            float distance = offset.magnitude;

            // 캔버스 기준으로 슬롯이 KeyValue임
            var distanceToSlotEnum = new Dictionary<int, List<Slot>>();

            // The first target is the centre of the storm. Targets must be non-empty or this index
            // throws.
            var fromSlot = Targets[0];
            // Each target is grouped by its distance from the first target, measured in slot steps
            // and rounded to the nearest whole number. For example, with a step of 2 units, a
            // target 4.2 units away gives 2.1, rounded to ring 2. The first target itself is ring
            // 0.
            foreach (var slot in Targets)
            {
                Vector3 fromSlotPosition = fromSlot.transform.position;
                Vector3 slotPosition = slot.transform.position;
                
                Vector3 forOffset = slotPosition - fromSlotPosition;
                int baseOfDistance = Mathf.RoundToInt(forOffset.magnitude / distance);
                // A new list is created the first time a ring number appears. Later targets at the
                // same ring are appended in Targets order.
                if (!distanceToSlotEnum.ContainsKey(baseOfDistance))
                    distanceToSlotEnum[baseOfDistance] = new List<Slot>();

                distanceToSlotEnum[baseOfDistance].Add(slot);
            }

            // The shot receives both the flat target list and the ring map, so it can strike ring
            // by ring.
            return new LightningStormTriggerShot(Trigger, Targets, distanceToSlotEnum);
        }

        [Shot]
        TriggerShotBase MeteorStrike(TriggerExecution execution)
        {
            // Built from Trigger and Targets only.
            return new MeteorStrikeTriggerShot(Trigger, Targets);
        }

        [Shot]
        TriggerShotBase HydrasElectromagneticExplosive(TriggerExecution execution)
        {
            // Built from Trigger and Targets only.
            return new HydrasElectromagneticExplosiveTriggerShot(Trigger, Targets);
        }

        [Shot]
        TriggerShotBase ChainLightning(TriggerExecution execution)
        {
            // Built from Trigger and Targets only.
            return new ChainLightningTriggerShot(Trigger, Targets);
        }

        [Shot]
        TriggerShotBase RegenerativeSpore(TriggerExecution execution)
        {
            // Built from Trigger and Targets only.
            return new RegenerativeSporeTriggerShot(Trigger, Targets);
        }

        [Shot]
        TriggerShotBase FiendishFire(TriggerExecution execution)
        {
            // The shot class name differs from the method. It also receives the execution and
            // Duel.
            return new FlamesOfTheFaltineTriggerShot(Trigger, Targets, execution, Duel);
        }

        [Shot]
        TriggerShotBase WaspAttack(TriggerExecution execution)
        {
            // Pass-through of trigger data, origin and targets.
            return new WaspTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase StickAttack(TriggerExecution execution)
        {
            int sourceCardId = execution.SourceCardId;
            string sourceCardName = execution.SourceCardName;
            // Note the argument order: card id before name, unlike SimpleSlash.
            return new StickTriggerShot(Trigger, From, Targets, sourceCardId, sourceCardName);
        }

        [Shot]
        TriggerShotBase SimpleMeleeAttack(TriggerExecution execution)
        {
            var sourceCardId = execution.SourceCardId;
            var sourceCardName = execution.SourceCardName;
            // Uses the default melee motion data from the presentation repository. SimpleClaw
            // builds the same shot class with different motion data.
            var meleeData = PresentationDataRepository.Data.DefaultCombatMotionData.MeleeAttackData;
            return new SimpleMeleeAttackTriggerShot(Trigger, From, Targets, sourceCardId, sourceCardName, meleeData);
        }

        [Shot]
        TriggerShotBase SimpleFirearm(TriggerExecution execution)
        {
            // The trigger type is forwarded to the fire shot.
            return new SimpleFireTriggerShot(Trigger, From, Targets, execution.TriggerType);
        }

        [Shot]
        TriggerShotBase SimpleClaw(TriggerExecution execution)
        {
            var sourceCardId = execution.SourceCardId;
            var sourceCardName = execution.SourceCardName;
            // Same shot class as SimpleMeleeAttack, but the melee data comes from the combat
            // presentation entry looked up by this fixed key. HulkMeleeAttack, ManApeMeleeAttack
            // and MsMarvelAttackSide use the same key.
            var meleeData = CardDataRepository.GetCombatPresentationData("Trigger_MeleeSwordLegacy").MeleeAttackData;
            return new SimpleMeleeAttackTriggerShot(Trigger, From, Targets, sourceCardId, sourceCardName, meleeData);
        }

        [Shot]
        TriggerShotBase GwenPoolBoom(TriggerExecution execution)
        {
            // Uses Find rather than Pop. The execution is only inspected for its owner, and no
            // resource numbers are passed on.
            var setPlayerResourceCount = execution.Executions.Find<SetPlayerResourceCount>();
            if (setPlayerResourceCount == null)
                return null;

            var isMyPlayerNo = setPlayerResourceCount.PlayerNo == Duel.MyPlayerNo;
            // The HUD follows the player in the resource execution: the local HUD for the local
            // player, else the opponent's.
            var playerHUD = isMyPlayerNo ? DuelSceneMainModule.MyPlayerHUD : DuelSceneMainModule.OpponentPlayerHUD;
            return new GwenPoolTriggerShot(Trigger, From, Targets, isMyPlayerNo, playerHUD);
        }

        [Shot]
        TriggerShotBase AbsorbingManBuff(TriggerExecution execution)
        {
            var sourceCardId = execution.SourceCardId;
            var sourceCardName = execution.SourceCardName;
            // Forwards the source card's name and id with the usual trigger, origin and targets.
            return new AbsorbingManCarlCreelTriggerShot(Trigger, From, Targets, sourceCardName, sourceCardId);
        }

        [Shot]
        TriggerShotBase DoctorVoodooJerichoDrumm(TriggerExecution execution)
        {
            // Pass-through of trigger data, origin and targets.
            return new DoctorVoodooJerichoDrummTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase GreenGoblinNormanOsborn(TriggerExecution execution)
        {
            // Builds the shot from the inherited trigger, origin and targets.
            return new GreenGoblinNormanOsbornTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase DevilDinosaurJump(TriggerExecution execution)
        {
            // Pass-through of trigger data, origin and targets.
            return new DevilDinosaurTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase BlackBoltAttack(TriggerExecution execution)
        {
            // Builds the shot from the inherited trigger, origin and targets.
            return new BlackBoltTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase Umar(TriggerExecution execution)
        {
            // Pass-through of trigger data, origin and targets.
            return new UmarTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase EnchantressAmoraDiscard(TriggerExecution execution)
        {
            // Null unless a DiscardCard child exists, since its card id list is what the shot
            // shows.
            var discardCard = execution.Executions.Find<DiscardCard>();
            if (discardCard == null)
                return null;

            // Only the list of discarded card ids is passed; Targets is not used.
            return new EnchantressAmoraTriggerShot(Trigger, From, discardCard.CardIdList);
        }

        [Shot]
        TriggerShotBase FandralBuff(TriggerExecution execution)
        {
            // Pass-through of trigger data, origin and targets.
            return new FandralTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase HeimdallGetResources(TriggerExecution execution)
        {
            // A resource-count execution is required for this shot.
            var setPlayerResourceCount = execution.Executions.Pop<SetPlayerResourceCount>();
            if (setPlayerResourceCount == null)
                return null;

            // The resulting total, signed change, owner and mute flag are copied out as in the
            // other resource methods.
            var commonResultResourceCount = setPlayerResourceCount.ResultResourceCount;
            var commonChangeResourceCount = setPlayerResourceCount.ChangeResourceCount;
            var isMyPlayerNo = setPlayerResourceCount.PlayerNo == Duel.MyPlayerNo;
            var isMuteGetResourceVoice = setPlayerResourceCount.IsMuteGetResourceVoice;

            var setCosmicCubeConditionCount = execution.Executions.Pop<DropCosmicCube>();

            // HUD selection follows the resource owner.
            var playerHUD = isMyPlayerNo ? DuelSceneMainModule.MyPlayerHUD : DuelSceneMainModule.OpponentPlayerHUD;
            return new HeimdallTriggerShot(Trigger, From, Targets, commonResultResourceCount, commonChangeResourceCount, isMuteGetResourceVoice, playerHUD);
        }

        [Shot]
        TriggerShotBase SifAttack(TriggerExecution execution)
        {
            // Targets are sorted clockwise around From in place before the attack shot is made.
            Targets.Sort(From, SlotSortType.ClockwiseAroundOrigin);

            return new SifTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase HellstormDaimonHellstrom(TriggerExecution execution)
        {
            // Pass-through of trigger data, origin and targets.
            return new HellstormTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase TheCollectorGetResource(TriggerExecution execution)
        {
            // Without the resource-count execution no shot is made.
            var setPlayerResourceCount = execution.Executions.Pop<SetPlayerResourceCount>();
            if (setPlayerResourceCount == null)
                return null;

            var commonResultResourceCount = setPlayerResourceCount.ResultResourceCount;
            var commonChangeResourceCount = setPlayerResourceCount.ChangeResourceCount;
            var isMyPlayerNo = setPlayerResourceCount.PlayerNo == Duel.MyPlayerNo;
            var isMuteGetResourceVoice = setPlayerResourceCount.IsMuteGetResourceVoice;

            // The HUD follows the resource owner, the same rule as the other resource methods.
            var playerHUD = isMyPlayerNo ? DuelSceneMainModule.MyPlayerHUD : DuelSceneMainModule.OpponentPlayerHUD;
            // A change of zero or more counts as a draw. For example, a change of 0 gives true and
            // -2 gives false.
            var isDraw = setPlayerResourceCount.ChangeResourceCount >= 0;
            return new TheCollectorTriggerShot(Trigger, From, isDraw, isMyPlayerNo, playerHUD, commonResultResourceCount, commonChangeResourceCount, isMuteGetResourceVoice);
        }

        [Shot]
        TriggerShotBase DestroyerBeam(TriggerExecution execution)
        {
            // Null unless at least one SetCharacterHp child exists, so a beam that changes no HP
            // gets no shot.
            if (!execution.Executions.Any(exec => exec is SetCharacterHp))
                return null;

            return new DestroyerTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase AncientOneYaoMagic(TriggerExecution execution)
        {
            // Pass-through of trigger data, origin and targets.
            return new AncientOneYaoTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase HeladCurseLeaders(TriggerExecution execution)
        {
            // Uses LeaderTargets instead of Targets, so the shot acts on leaders rather than
            // slots.
            return new HelaTriggerShot(Trigger, From, LeaderTargets);
        }

        [Shot]
        TriggerShotBase GhostRiderAttack(TriggerExecution execution)
        {
            // The first target's column sets the landing slot. Targets must be non-empty here.
            int column = Targets[0].Column;
            // The slot index is 9 plus that column. For example, column 2 gives index 11.
            int slotIndex = 9 + column;

            // A fresh list is built so Targets itself is left unchanged.
            var targetSlots = new List<Slot>();
            foreach (var target in Targets)
            {
                // Keeps only occupied slots that do not belong to the player who owns the
                // execution.
                if(target.Character != null && target.PlayerNo != execution.PlayerNo)
                    targetSlots.Add(target);
            }

            Slot targetSlot =  BattlefieldModule.GetSlotBySlotIndex(slotIndex);
            // The filtered list is sorted nearest-first from From.
            targetSlots.Sort(From, SlotSortType.NearFromOrigin);

            // The landing slot and the filtered, sorted targets go to the shot. The final flag is
            // always false from this method.
            return new GhostRiderTriggerShot(Trigger, From, targetSlots, targetSlot, false);
        }

        [Shot]
        TriggerShotBase AntManAttack(TriggerExecution execution)
        {
            // Pass-through of trigger data, origin and targets.
            return new AntManTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase HelaStageLeaderSkill(TriggerExecution execution)
        {
            // Only Duel and the child executions are passed; neither Trigger nor any slot is used.
            return new HelaStageLeaderSkillShot(Duel, execution.Executions);
        }

        [Shot]
        TriggerShotBase SurturLeaderSkill(TriggerExecution execution)
        {
            // The executing player's number comes first, so the shot knows whose leader skill it
            // is.
            return new SurturLeaderSkillShot(execution.PlayerNo, Trigger, Targets);
        }

        [Shot]
        TriggerShotBase YmirLeaderSkill(TriggerExecution execution)
        {
            // Trigger data for this leader skill is fetched separately, by the LeaderSkill trigger
            // type and source card name, and passed alongside the inherited Trigger.
            return new YmirLeaderSkillShot(execution.PlayerNo, GetTriggerData(TriggerType.LeaderSkill, execution.SourceCardName), Trigger, Targets);
        }

        [Shot]
        TriggerShotBase RhinoDash_Remake(TriggerExecution execution)
        {
            // Every SetSlotCondition child is found. Their slot enums, not Targets, define the
            // slots the shot covers.
            var setSlotCondition = execution.Executions.FindAll<SetSlotCondition>();
            if(setSlotCondition == null)
                return null;

            // Each condition's SlotEnum is mapped to its scene slot, keeping the order of the
            // conditions.
            var slotList = new List<Slot>();
            foreach(var set in setSlotCondition)
            {
                var slot = BattlefieldModule.GetSlot(set.SlotEnum);
                slotList.Add(slot);
            }

            // Targets is not passed; the remade shot uses only the slots computed above.
            return new RhinoTriggerShot_Remake(Trigger, From, slotList);
        }

        [Shot]
        TriggerShotBase CleaShield(TriggerExecution execution)
        {
            // All ConditionTriggerExecution children are taken for the shield start. An empty
            // result returns null.
            var conditionTriggerExecutions = execution.Executions.PopAll<ConditionTriggerExecution>();
            if (conditionTriggerExecutions.Count == 0)
                return null;

            // The conditions and Duel go to the shot, so it can apply them as part of its start.
            return new CleaShieldStartTriggerShot(Trigger, From, Targets, conditionTriggerExecutions, Duel);
        }

        /// <summary>
        /// Takes a ConditionTriggerExecution directly, not a general trigger execution.
        /// </summary>
        [Shot]
        TriggerShotBase CleaShieldRecover(ConditionTriggerExecution execution)
        {
            // Only a condition being added gets a shot. Remove, Activate and other statuses return
            // null.
            if(execution.ConditionStatus != ConditionStatus.Add)
                return null;

            // The condition id is passed so the shot can attach to that specific condition.
            return new CleaShieldShot(Trigger, From, Targets, execution.ConditionId);
        }

        [Shot]
        TriggerShotBase ValkyrieActionCardTaunt(TriggerExecution execution)
        {
            // The taunt execution must be present, since its defence target id is the slot the
            // shot aims at.
            var actionCardTauntExecution = execution.Executions.Find<ActionCardTauntExecution>();
            if(actionCardTauntExecution == null)
                return null;

            // The defence target id is resolved to a scene slot through BattlefieldModule.GetSlot.
            var actionTarget = BattlefieldModule.GetSlot(actionCardTauntExecution.DefenceTargetId);
            // That single slot is wrapped in a new one-element list; Targets is not used.
            return new ValkyrieTriggerShot(Trigger, From, new List<Slot>() { actionTarget });
        }


        [Shot]
        TriggerShotBase BaronMordoLeaderDamage(TriggerExecution execution)
        {
            // A remade shot class that acts on LeaderTargets rather than slots.
            return new BaronMordoTriggerShot_Remake(Trigger, From, LeaderTargets);
        }

        [Shot]
        TriggerShotBase SimpleWhiteBlink(TriggerExecution execution)
        {
            // Only the origin slot is used.
            return new SimpleWhiteBlinkTriggerShot(Trigger, From);
        }

        [Shot]
        TriggerShotBase SimpleSelfHeal(TriggerExecution execution)
        {
            // Only the origin slot is used for the self heal.
            return new SimpleHealTriggerShot(Trigger, From);
        }

        [Shot]
        TriggerShotBase FoggyNelsonGatherResource(TriggerExecution execution)
        {
            // A resource-count execution is required; it is passed whole to the shot rather than
            // split into fields.
            var setPlayerResourceCount = execution.Executions.Pop<SetPlayerResourceCount>();
            if (setPlayerResourceCount == null)
                return null;

            return new FoggyNelsonGatherResourceTriggerShot(Trigger, From, setPlayerResourceCount);
        }

        [Shot]
        TriggerShotBase BaronZemoBreakSlots(TriggerExecution execution)
        {
            // Pass-through of trigger data, origin and targets.
            return new BaronZemoBreakSlotTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase NightNurseHealNearby(TriggerExecution execution)
        {
            // Pass-through of trigger data, origin and targets.
            return new NightNurseHealNearbyTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase BlackPantherReflectAttack(TriggerExecution execution)
        {
            var sourceCardId = execution.SourceCardId;
            var sourceCardName = execution.SourceCardName;

            // Null only when both the slot targets and the leader targets are empty. Either one
            // alone is enough to build the shot.
            if (Targets.Count == 0 && LeaderTargets.Count == 0)
                return null;

            // Both target lists go to the shot, so it can reflect at characters and leaders alike.
            return new BlackPantherReflectAttackTriggerShot(
                Trigger, From, Targets, LeaderTargets, sourceCardId, sourceCardName);
        }

        [Shot]
        TriggerShotBase MariaHillBuffTargets(TriggerExecution execution)
        {
            // Uses the generic buff-targets shot, which CallHulkbusterArmor also uses as its
            // fallback.
            return new BuffTargetsTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase DoctorStrangeShield(TriggerExecution execution)
        {
            // All condition children are taken for the shield start. None means null.
            var conditionTriggerExecutions = execution.Executions.PopAll<ConditionTriggerExecution>();
            if (conditionTriggerExecutions.Count == 0)
                return null;

            // Same shape as CleaShield: the conditions and Duel are handed to the start shot.
            return new DoctorStrangeShieldStartTriggerShot(Trigger, From, Targets, conditionTriggerExecutions, Duel);
        }

        /// <summary>
        /// Receives a ConditionTriggerExecution directly.
        /// </summary>
        [Shot]
        TriggerShotBase DoctorStrangeShieldRecover(ConditionTriggerExecution execution)
        {
            // Only an added condition gets a shot; any other status returns null.
            if (execution.ConditionStatus != ConditionStatus.Add)
                return null;

            // The condition id ties the shield shot to that condition.
            return new DoctorStarngeShieldShot(Trigger, From, Targets, execution.ConditionId);
        }

        [Shot]
        TriggerShotBase RonanSelfBlueBuff(TriggerExecution execution)
        {
            // One of several self-buff triggers that all build the same SelfBuffTriggerShot from
            // Trigger and From.
            return new SelfBuffTriggerShot(Trigger, From);
        }

        [Shot]
        TriggerShotBase CaptainMarvelSelfOrangeBuff(TriggerExecution execution)
        {
            // Same shot and inputs as RonanSelfBlueBuff.
            return new SelfBuffTriggerShot(Trigger, From);
        }

        [Shot]
        TriggerShotBase LukeCageSelfOrangeBuff(TriggerExecution execution)
        {
            // Same shot and inputs as RonanSelfBlueBuff.
            return new SelfBuffTriggerShot(Trigger, From);
        }

        [Shot]
        TriggerShotBase WhiteTigerAttackTwice(TriggerExecution execution)
        {
            // Only the origin slot is used.
            return new WhiteTigerAttackTwiceTriggerShot(Trigger, From);
        }

        [Shot]
        TriggerShotBase NightmareDebuff(TriggerExecution execution)
        {
            // Pass-through of trigger data, origin and targets.
            return new NightmareDebuffTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase EnchantressLeaderHeal(TriggerExecution execution)
        {
            // Acts on LeaderTargets rather than slot targets.
            return new EnchantressLeaderHealTriggerShot(Trigger, From, LeaderTargets);
        }

        [Shot]
        TriggerShotBase RadioactiveWarningStart(TriggerExecution execution)
        {
            // Built from Trigger and Targets only.
            return new RadioactiveWarningStartTriggerShot(Trigger, Targets);
        }

        [Shot]
        TriggerShotBase RadioactiveWarningEachTurn(ConditionTriggerExecution execution)
        {
            // Only condition additions get a damage shot; other statuses return null.
            if(execution.ConditionStatus != ConditionStatus.Add)
                return null;

            var shot = new RadioactiveWarningEachTurnTriggerShot(Trigger, Targets);
            // Every shot from this method carries the same group name with the PlayParallel type,
            // so several can be grouped together.
            shot.ShotGroupName = "RadioactiveWarningDamage";
            shot.ShotGroupType = ShotGroupType.PlayParallel;
            return shot;
        }

        [Shot]
        TriggerShotBase MistyNightGatherResource(TriggerExecution execution)
        {
            // A resource-count execution is required and is passed whole to the shot.
            var setPlayerResourceCount = execution.Executions.Pop<SetPlayerResourceCount>();
            if (setPlayerResourceCount == null)
                return null;

            return new MistyNightGatherResourceTriggerShot(Trigger, From, Targets, setPlayerResourceCount);
        }

        [Shot]
        TriggerShotBase SandManDebuff_Remake(TriggerExecution execution)
        {
            // Pass-through of trigger data, origin and targets.
            return new SandManDebuffTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase SmartMissile_Remake(TriggerExecution execution)
        {
            // Built from Trigger and Targets only.
            return new SmartMissileTriggerShot_Remake(Trigger, Targets);
        }

        [Shot]
        TriggerShotBase BlackCatGatherResource(TriggerExecution execution)
        {
            // A resource-count execution is required and is passed whole to the shot.
            var setPlayerResourceCount = execution.Executions.Pop<SetPlayerResourceCount>();
            if (setPlayerResourceCount == null)
                return null;

            return new BlackCatGatherResourceTriggerShot(Trigger, From, Targets, setPlayerResourceCount);
        }

        [Shot]
        TriggerShotBase SupressiveFire_Remake(TriggerExecution execution)
        {
            // Unlike CleaShield, an empty condition list still produces a shot.
            var conditionTriggerExecutions = execution.Executions.PopAll<ConditionTriggerExecution>();
            return new SupressiveFireTriggerShot(Trigger, Targets, conditionTriggerExecutions, Duel);
        }

        [Shot]
        TriggerShotBase SupressiveFireConditionHandler(ConditionTriggerExecution execution)
        {
            // Only an added condition yields a shot; other statuses return null.
            if (execution.ConditionStatus != ConditionStatus.Add)
                return null;

            // Built from Trigger and Targets; the condition id is not passed.
            return new SupressiveFireConditionHandlerShot(Trigger, Targets);
        }

        [Shot]
        TriggerShotBase NoxSelfNavyBuff(TriggerExecution execution)
        {
            // Same SelfBuffTriggerShot as the other self-buff methods.
            return new SelfBuffTriggerShot(Trigger, From);
        }

        [Shot]
        TriggerShotBase TonyStarkTransform(TriggerExecution execution)
        {
            // The transform execution and all DropCosmicCube children are both fetched before the
            // branch, so the cube list is ready on either path.
            TransformCharacter transformCharacter = execution.Executions.Pop<TransformCharacter>();
            var dropCubeExecution = execution.Executions.PopAll<DropCosmicCube>();

            // Without a transform, the overload without a transform execution is used, still with
            // the cube list.
            if (transformCharacter == null)
                return new TonyStarkTransformTriggerShot(Duel, Trigger, From, Targets, dropCubeExecution);

            // With a transform present, it is passed as the extra last argument.
            return new TonyStarkTransformTriggerShot(Duel, Trigger, From, Targets, dropCubeExecution, transformCharacter);
        }

        [Shot]
        TriggerShotBase WinterSoldierBoom_Remake(TriggerExecution execution)
        {
            // Pass-through of trigger data, origin and targets.
            return new WinterSoldierBoomTriggerShot_Remake(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase MeteorStrike_Remake(TriggerExecution execution)
        {
            // Built from Trigger and Targets only.
            return new MeteorStrikeTriggerShot_Remake(Trigger, Targets);
        }

        [Shot]
        TriggerShotBase TacticalRetrieval_Remake(TriggerExecution execution)
        {
            // The resource execution is checked first; if it is missing, the cube lookup below
            // never runs.
            var setPlayerResourceCount = execution.Executions.Pop<SetPlayerResourceCount>();
            if (setPlayerResourceCount == null)
                return null;

            // A DropCosmicCube is also required. Without one the method returns null even though a
            // resource execution was found.
            var dropCosmicCube = execution.Executions.Pop<DropCosmicCube>();
            if (dropCosmicCube == null)
                return null;

            // The scene slot the cube is removed from comes from the cube execution's SlotEnum.
            Slot removedSlot = BattlefieldModule.GetSlot(dropCosmicCube.SlotEnum);

            // Receives both executions, that slot and Duel, so the resource and cube parts play as
            // one shot.
            return new TacticalRetrievalTriggerShot_Remake(Trigger, Targets, setPlayerResourceCount, removedSlot, dropCosmicCube, Duel);
        }

        [Shot]
        TriggerShotBase BlackWidowDiscardCard(TriggerExecution execution)
        {
            // Null unless a DiscardCard child exists, since its card id list drives the shot.
            var discardCard = execution.Executions.Find<DiscardCard>();
            if (discardCard == null)
                return null;

            return new BlackWidowDiscardTriggerShot(Trigger, From, discardCard.CardIdList);
        }

        [Shot]
        TriggerShotBase SquirrelGirlBattleLineAttack(TriggerExecution execution)
        {
            var myPlayerNo = Duel.MyPlayerNo;
            // The attacked leader belongs to the player opposite the one who owns the execution.
            var targetPlayerNo = execution.PlayerNo.GetOppositePlayerNo();
            // That player is mapped to the local or opponent leader by comparing it with the local
            // player.
            Leader targetLeader = targetPlayerNo == myPlayerNo ? BattlefieldModule.MyLeader : BattlefieldModule.OpponentLeader;
            return new SquirrelGirlBattleLineAttackTriggerShot(Trigger, From, targetLeader, execution); 
        }

        [Shot]
        TriggerShotBase SilenceCharacter(ConditionTriggerExecution execution)
        {
            // Only an added silence gets a shot.
            if (execution.ConditionStatus != ConditionStatus.Add)
                return null;

            var shot = new SilenceCharacterTriggerShot(Trigger, Targets, execution.ConditionId);
            // Every silence shot shares this group name and the PlayParallel type, so several can
            // be grouped together.
            shot.ShotGroupName = "SilenceCharacter";
            shot.ShotGroupType = ShotGroupType.PlayParallel;
            return shot;
        }

        [Shot]
        TriggerShotBase SpiderWomanShootThunder(TriggerExecution execution)
        {
            // Pass-through of trigger data, origin and targets.
            return new SpiderWomanTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase ScorpionPoison(TriggerExecution execution)
        {
            // Pass-through of trigger data, origin and targets.
            return new ScorpionPoisonTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase SpiderManWebShootToCard(TriggerExecution execution)
        {
            // All hand-card UI executions are gathered. With none, there is no card for the web to
            // hit and null is returned.
            var handCardCardAvailableUIExecutions = execution.Executions.PopAll<HandCardCardAvailableUIExecution>();

            if (handCardCardAvailableUIExecutions.Count == 0)
                return null;

            return new SpiderManWebShootToCardTriggerShot(Trigger, From, handCardCardAvailableUIExecutions, Duel);
        }

        /// <summary>
        /// Takes a HandCardUIExecution. Adding and removing a bind take different paths, and only
        /// the add path can produce a shot.
        /// </summary>
        [Shot]
        TriggerShotBase SpiderManBindCard(HandCardUIExecution execution)
        {
            int sourceCardId = execution.SourceCardId;
            int targetCardId = execution.TargetCardId;

            // The add path binds a target card in the hand.
            if (execution.IsAdd)
            {
                // Null unless the target card is found by HasCardInHands, so a bind on a card
                // outside it shows nothing.
                bool isMyCardInHands = TriggerShotHelper.HasCardInHands(targetCardId);
                if (!isMyCardInHands)
                    return null;

                return new SpiderManBindCardTriggerShot(Trigger, sourceCardId, targetCardId);
            }
            else
            {
                // The removal path dispatches a RemoveUiConditionMessage with the source and
                // target card ids immediately, while the factory runs. No shot carries it.
                RemoveUiConditionMessage message = new RemoveUiConditionMessage();
                message.SourceCardId = sourceCardId;
                message.TargetCardId = targetCardId;
                message.Dispatch();
            }

            // The removal path, and any add that returned earlier, end with null.
            return null;
        }

        [Shot]
        TriggerShotBase HulkMeleeAttack(TriggerExecution execution)
        {
            // Uses the same fixed melee data key as SimpleClaw, with a dedicated shot that also
            // gets the whole execution.
            var meleeData = CardDataRepository.GetCombatPresentationData("Trigger_MeleeSwordLegacy").MeleeAttackData;
            return new HulkMeleeAttackTriggerShot(Trigger, From, Targets, execution, meleeData);
        }

        [Shot]
        TriggerShotBase CalamitousPortal_Remake(TriggerExecution execution)
        {
            // RemoveCharacter children are required; with none, null is returned before recruits
            // are checked.
            var removeCharacters = execution.Executions.PopAll<RemoveCharacter>();
            if (removeCharacters.Count == 0)
                return null;

            // Recruit children are also required. The method needs both removals and recruits to
            // build the shot.
            var recruitExecutions = execution.Executions.PopAll<RecruitCharacterScript>();
            if (recruitExecutions.Count == 0)
                return null;

            // Maps each recruit's SlotEnum to its scene slot, keyed by slot enum, so the shot can
            // look up where each recruit appears.
            EnumDictionary<SlotEnum, Slot> recruitAreas = new EnumDictionary<SlotEnum, Slot>();
            foreach(var item in recruitExecutions.Select((item) => new { Value = item, Index = recruitExecutions.IndexOf(item) }))
            {
                recruitAreas.Add(item.Value.SlotEnum, BattlefieldModule.GetSlot(item.Value.SlotEnum));
            }

            // The shot receives the targets, the recruit executions, the slot map, Duel and the
            // removals.
            return new CalamitousPortalTriggerShot_Remake(Trigger, Targets, recruitExecutions, recruitAreas, Duel, removeCharacters);
        }

        [Shot]
        TriggerShotBase ShadowStrike_Remake(TriggerExecution execution)
        {
            // A RemoveLibraryCard child is required; its card id is looked up next.
            var removeLibraryCard = execution.Executions.Pop<RemoveLibraryCard>();
            if (removeLibraryCard == null)
                return null;

            // Card details for the removed library card come from Duel by id.
            var cardDesc = Duel.FindCardDesc(removeLibraryCard.CardId);

            var leaders = new List<Leader>();
            // Whether the leader is the local one depends on the execution's player, not on the
            // removed card's owner.
            var isMyLeader = execution.PlayerNo == Duel.MyPlayerNo;
            // Only one leader is added: the local leader for the local player, otherwise the
            // opponent's.
            leaders.Add(isMyLeader ? BattlefieldModule.MyLeader : BattlefieldModule.OpponentLeader);

            // The shot gets the removed card's owner from the library execution itself, and the
            // leader side from the execution's player.
            return new ShadowStrikeTriggerShot(Trigger, removeLibraryCard.PlayerNo, cardDesc, leaders, isMyLeader);
        }

        [Shot]
        TriggerShotBase PhalanxVirus_Remake(TriggerExecution execution)
        {
            // All condition children are taken and passed even if the list is empty.
            var conditionList = execution.Executions.PopAll<ConditionTriggerExecution>();
            return new PhalanxVirusTriggerShot_Remake(Trigger, Targets, conditionList, Duel);
        }

        [Shot]
        TriggerShotBase YmirLeaderSkillConditionChanged(ConditionTriggerExecution execution)
        {
            // Only an added condition gets a shot.
            if (execution.ConditionStatus != ConditionStatus.Add)
                return null;

            int conditionId = execution.ConditionId;

            var shot = new YmirLeaderSkillConditionChangedShot(Trigger, Targets, conditionId);
            // Every shot from this method shares the YmirLeaderSkill group name with the
            // PlayParallel type.
            shot.ShotGroupName = "YmirLeaderSkill";
            shot.ShotGroupType = ShotGroupType.PlayParallel;
            return shot;
        }

        [Shot]
        TriggerShotBase ShouLaoFireRow(TriggerExecution execution)
        {
            // Targets are sorted by row, in place, before the fire shot is built.
            Targets.Sort(From, SlotSortType.Row);

            return new ShouLaoTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase BruceBannerTransform(TriggerExecution execution)
        {
            // The resource execution is fetched first; if it is missing, null is returned before
            // the transform is checked.
            var setGetResourceCount = execution.Executions.Pop<SetPlayerResourceCount>();
            if (setGetResourceCount == null)
                return null;

            // A transform execution is also required. Both must exist for the transform shot.
            var transformCharacter = execution.Executions.Pop<TransformCharacter>();
            if (transformCharacter == null)
                return null;

            return new BruceBannerTransformTriggerShot(Trigger, From, setGetResourceCount, Duel, transformCharacter);
        }

        [Shot]
        TriggerShotBase FlamesOfTheFaltin(TriggerExecution execution)
        {
            // A remade shot class that receives the execution and Duel along with the targets.
            return new FlamesOfTheFaltineTriggerShot_Remake(Trigger, Targets, execution, Duel);
        }

        [Shot]
        TriggerShotBase ManApeMeleeAttack(TriggerExecution execution)
        {
            // Uses the same fixed melee data key as SimpleClaw and HulkMeleeAttack.
            var meleeData = CardDataRepository.GetCombatPresentationData("Trigger_MeleeSwordLegacy").MeleeAttackData;
            return new ManApeMeleeAttackTriggerShot(Trigger, From, Targets, execution, meleeData);
        }

        [Shot]
        TriggerShotBase NovaBreakBattleLine(TriggerExecution execution)
        {
            // A SwapCharacter child is required; null means no shot.
            var swapCharacter = execution.Executions.Pop<SwapCharacter>();
            if (swapCharacter == null)
                return null;

            // The swap and the whole execution go to the shot together.
            return new NovaBreakBattleLineTriggershot(Trigger, From, Targets, swapCharacter, execution);
        }

        [Shot]
        TriggerShotBase DormammuSilenceTargets(TriggerExecution execution)
        {
            // Condition children are taken and passed even when there are none.
            var conditionExecutions = execution.Executions.PopAll<ConditionTriggerExecution>();

            return new DormammuSilenceTargetsTriggerShot(Trigger, From, Targets, conditionExecutions, Duel);
        }

        [Shot]
        TriggerShotBase UltronSummonBotOnHit(TriggerExecution execution)
        {
            List<IExecution> selectedExecutions = new List<IExecution>();
            // Picks every RegisterTokenCard and RecruitCharacterScript child, in order. The rest
            // are left alone.
            foreach (var exec in execution.Executions)
            {
                if (exec is RegisterTokenCard || exec is RecruitCharacterScript)
                {
                    selectedExecutions.Add(exec);
                    continue;
                }
            }

            // Removal happens in a second loop. Removing inside the first loop would change the
            // collection being enumerated.
            foreach (var exec in selectedExecutions)
            {
                execution.Executions.Remove(exec);
            }

            // The selected token and recruit executions go to the shot, with Duel. What remains
            // stays in execution.Executions.
            return new UltronSummonBotOnHitTriggerShot(Trigger, From, Targets, selectedExecutions, Duel);
        }

        [Shot]
        TriggerShotBase OdinBattleLineTaunt(TriggerExecution execution)
        {
            // Needs at least one leader target, because only the first leader is used.
            if(LeaderTargets.Count == 0)
                return null;

            // Only LeaderTargets[0] is passed, even if there are more.
            return new OdinBattleLineTauntTriggerShot(Trigger, From, LeaderTargets[0]);
        }

        [Shot]
        TriggerShotBase OdinBattleLineTauntResolve(TriggerExecution execution)
        {
            // When no leader target arrived, one is supplied, so LeaderTargets[0] below always
            // exists.
            if (LeaderTargets.Count == 0)
            {
                // 제거 당하는게 캐릭터 였거나 서로 공격 대상의 리더일 경우
                LeaderTargets.Add(execution.PlayerNo != BattlefieldModule.MyPlayerNo ? BattlefieldModule.MyLeader : BattlefieldModule.OpponentLeader);
            }

            // The first leader target, whether given or added above, goes to the resolve shot with
            // the execution and Duel.
            return new OdinBattleLineTauntResolveTriggerShot(Trigger, From, LeaderTargets[0], execution, Duel);
        }
      
        [Shot]
        TriggerShotBase AgamottoSummonToken(TriggerExecution execution)
        {
            // All recruit children are found. With none, there is no token to show.
            var recruitExecutions = execution.Executions.FindAll<RecruitCharacterScript>();
            if (recruitExecutions.Count == 0)
                return null;

            // Each recruit's scene slot is collected in recruit order.
            var recruitSlots = new List<Slot>();
            foreach (var recruit in recruitExecutions)
            {
                recruitSlots.Add(BattlefieldModule.GetSlot(recruit.SlotEnum));
            }

            // 이펙트는 recruit 연출까지가 끝일 테지만 추후 다른 실행체가 붙지 않을 것이라는 보장이 없기 때문에
            // recruit 연출까지 실행하고 자동으로 제거
            var recruitExecutionResult = new List<IExecution>();
            // Collects the leading children up to and including the first RecruitCharacterScript.
            // For example, [A, Recruit1, B, Recruit2] gives [A, Recruit1], and B and Recruit2 stay
            // in the list.
            foreach (var exec in execution.Executions)
            {
                recruitExecutionResult.Add(exec);
                if(exec is RecruitCharacterScript)
                    break;
            }

            // The collected prefix is removed from execution.Executions after the loop, so it is
            // not modified while being read.
            foreach (var exec in recruitExecutionResult)
            {
                execution.Executions.Remove(exec);
            }

            // Gets the recruit slots and that prefix of executions, with Duel.
            return new AgamottoSummonTokenTriggerShot(Trigger, From, recruitSlots, recruitExecutionResult, Duel);
        }

        [Shot]
        TriggerShotBase AgamottoCloneCombine(TriggerExecution execution)
        {            
            // A single RemoveCharacter child is required for the combine shot.
            var removeCharacter = execution.Executions.Pop<RemoveCharacter>();
            if (removeCharacter == null)
                return null;

            return new AgamottoCloneCombineTriggerShot(Trigger, From, Targets, removeCharacter, Duel);
        }

        [Shot]
        TriggerShotBase ShuriBeamFirstHit(TriggerExecution execution)
        {
            // Delegates to ShuriBeamInner with isFirst set to true.
            return ShuriBeamInner(execution, true);
        }

        [Shot]
        TriggerShotBase ShuriBeamSecondHit(TriggerExecution execution)
        {
            // Same helper as ShuriBeamFirstHit with isFirst set to false.
            return ShuriBeamInner(execution, false);
        }

        /// <summary>
        /// Shared by both beam hits. The origin comes from the event card info, not the inherited
        /// From.
        /// </summary>
        TriggerShotBase ShuriBeamInner(TriggerExecution execution, bool isFirst)
        {
            // The SendTriggerEventCardInfo child carries the original card id needed to find the
            // origin; without it, null is returned.
            var eventCardInfoExecution = execution.Executions.Pop<SendTriggerEventCardInfo>();
            if (eventCardInfoExecution == null)
                return null;

            // The origin slot is resolved from that card id and the execution's last recorded
            // position.
            Slot from = GetFromSlot(eventCardInfoExecution.eventCardInfo.OriginalCardId, execution.LastPosition);
            return new ShuriBeamTriggerShot(Trigger, from, Targets, isFirst, execution, Duel);
        }

        [Shot]
        TriggerShotBase CarnageDrainHps(TriggerExecution execution)
        {
            // Pass-through of trigger data, origin and targets.
            return new CarnageDrainHpsTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase MsMarvelAttackSide(TriggerExecution execution)
        {
            // Uses the same fixed melee data key as SimpleClaw and passes the whole execution.
            var meleeData = CardDataRepository.GetCombatPresentationData("Trigger_MeleeSwordLegacy").MeleeAttackData;
            return new MsMarvelAttackSideTriggerShot(Trigger, From, Targets, execution, meleeData);
        }

        [Shot]
        TriggerShotBase DailyStageDroneSuicideBombing(TriggerExecution execution)
        {
            // Acts on LeaderTargets rather than slot targets.
            return new DailyStageDroneSuicideBombingShot(Trigger, From, LeaderTargets);
        }

        [Shot]
        TriggerShotBase CaptainMarvelLeaderSkill(TriggerExecution execution)
        {
            // Like the other leader-skill methods, this takes the leader of the player who owns
            // the execution.
            var leader = GetLeader(execution.PlayerNo);
            return new CaptainMarvelLeaderSkillTriggerShot(Trigger, Targets, leader);
        }

        [Shot]
        TriggerShotBase NickFuryLeaderSkill(TriggerExecution execution)
        {
            // The executing player's leader, plus Trigger and Targets.
            var leader = GetLeader(execution.PlayerNo);
            return new NickFuryLeaderSkillTriggerShot(Trigger, Targets, leader);
        }

        [Shot]
        TriggerShotBase ShuriLeaderSkill(TriggerExecution execution)
        {
            // The executing player's leader, plus Trigger and Targets.
            var leader = GetLeader(execution.PlayerNo);
            return new ShuriLeaderSkillTriggerShot(Trigger, Targets, leader);
        }

        [Shot]
        TriggerShotBase ThorLeaderSkill(TriggerExecution execution)
        {
            // The executing player's leader, plus Trigger and Targets.
            var leader = GetLeader(execution.PlayerNo);
            return new ThorLeaderSkillTriggerShot(Trigger, Targets, leader);
        }

        [Shot]
        TriggerShotBase ThanosLeaderSkill(TriggerExecution execution)
        {
            // The executing player's leader, plus Trigger and Targets.
            var leader = GetLeader(execution.PlayerNo);
            return new ThanosLeaderSkillTriggerShot(Trigger, Targets, leader);
        }

        [Shot]
        TriggerShotBase WaspLeaderSkill(TriggerExecution execution)
        {
            // This leader-skill shot gets only the leader and Trigger, not Targets.
            var leader = GetLeader(execution.PlayerNo);
            return new WaspLeaderSkillTriggerShot(Trigger, leader);
        }

        [Shot]
        TriggerShotBase IronManLeaderSkill(TriggerExecution execution)
        {
            // Here the leader comes before Targets in the argument list.
            var leader = GetLeader(execution.PlayerNo);
            return new IronManLeaderSkillShot(Trigger, leader, Targets);
        }

        [Shot]
        TriggerShotBase VenomLeaderSkill(TriggerExecution execution)
        {
            // The executing player's leader, plus Trigger and Targets.
            var leader = GetLeader(execution.PlayerNo);
            return new VenomLeaderSkillTriggerShot(Trigger, leader, Targets);
        }

        [Shot]
        TriggerShotBase SpiderManLeaderSkill(TriggerExecution execution)
        {
            // Every resource-count child is gathered. Null is returned only when none exist.
            var setPlayerResourceCount = execution.Executions.PopAll<SetPlayerResourceCount>();
            if (setPlayerResourceCount.Count == 0)
                return null;

            // Splits the list by owner: one execution for the executing player and one for the
            // opponent. Either lookup can come back null if that side has no entry.
            var myLeaderExecution = setPlayerResourceCount.Find(t => t.PlayerNo == execution.PlayerNo);
            var opponentLeaderExecution = setPlayerResourceCount.Find(t => t.PlayerNo == execution.PlayerNo.GetOppositePlayerNo());

            // The leader is the executing player's, matching the first of the two executions.
            var leader = GetLeader(execution.PlayerNo);

            // Both per-player executions go to the shot, so each side's change can be shown.
            return new SpiderManLeaderSkillTriggerShot(Trigger, leader, myLeaderExecution, opponentLeaderExecution, Duel);
        }

        [Shot]
        TriggerShotBase BlackPantherLeaderSkill(TriggerExecution execution)
        {
            var leader = GetLeader(execution.PlayerNo);
            // The executing player's leader, plus Trigger and Targets.
            return new BlackPantherLeaderSkillTriggerShot(Trigger, leader, Targets);
        }

        [Shot]
        TriggerShotBase ArmadilloImmuneMeleeAttack(TriggerExecution execution)
        {
            // The condition child drives the branch. The method reads its status without a null
            // check.
            var condition = execution.Executions.Pop<ConditionTriggerExecution>();

            // Only an added condition builds a shot. Every other status falls through to null.
            switch (condition.ConditionStatus)
            {
                case ConditionStatus.Add:
                    return new ArmadilloTriggerShot(Trigger, From, execution.SourceCardId, condition.ConditionId);
                default:
                    break;
            }

            return null;
        }

        [Shot]
        TriggerShotBase ThunderBallBreakSlot(TriggerExecution execution)
        {
            // Passes the execution and Duel along with trigger, origin and targets.
            return new ThunderBallTriggerShot(Trigger, From, Targets, execution, Duel);
        }

        [Shot]
        TriggerShotBase EbonyMawSlience(TriggerExecution execution)
        {
            // Condition children are required; none means null.
            var eventCard = execution.Executions.PopAll<ConditionTriggerExecution>();

            if (eventCard.Count == 0)
                return null;

            // Argument order here begins with From and Targets, then Trigger.
            return new EbonyMawSlienceTriggerShot(From, Targets, Trigger, eventCard, Duel);
        }

        [Shot]
        TriggerShotBase CorvusSwipeTargets(TriggerExecution execution)
        {
            // Pass-through of trigger data, origin and targets.
            return new CorvusTriggerShot(Trigger, From, Targets);
        }
        [Shot]
        TriggerShotBase LeiKungFireProjectile(TriggerExecution execution)
        {
            // Pass-through of trigger data, origin and targets.
            return new LeiKungTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase BlackDwarfSelfHeal(TriggerExecution execution)
        {
            // Pass-through of trigger data, origin and targets.
            return new BlackDwarfTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase BlackMambaDebuff(TriggerExecution execution)
        {
            // Pass-through of trigger data, origin and targets.
            return new BlackMambaTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase BlackoutDisappear(TriggerExecution execution)
        {
            // Same pattern as ShroudDisappear: RemoveCharacter children are required.
            var removeCharacters = execution.Executions.PopAll<RemoveCharacter>();

            if (removeCharacters.Count == 0)
                return null;

            return new BlackoutTriggerShot(Trigger, From, Targets, removeCharacters);
        }

        [Shot]
        TriggerShotBase ProximaSpearAttack(TriggerExecution exectution)
        {
            // Pass-through of trigger data, origin and targets.
            return new ProximaTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase LeaderCombatToCharacter(TriggerExecution execution)
        {
            // The generic leader-to-character combat shot. HawkeyeArrowTriggerCard and
            // VisionUncannyLeaderCombatToCharacter reuse it.
            return new LeaderCombatToCharacterTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase UlyssesKlawLeaderCombatToCharacter(TriggerExecution execution)
        {
            // This shot takes no Trigger, only origin and targets.
            return new UlyssesKlawTriggerShot(From, Targets);
        }

        [Shot]
        TriggerShotBase OutsideTheBox(TriggerExecution exec)
        {
            // Ownership is judged against DuelSceneMainModule's player number.
            var isMyCard = DuelSceneMainModule.MyPlayerNo == exec.PlayerNo;
            var sourceCardId = exec.SourceCardId;
            // The source card's display name is looked up through Duel.FindCardDesc.
            var sourceCardName = Duel.FindCardDesc(sourceCardId).Name;
            
            // The flag passed is the negation, true when the card is the opponent's.
            return new OutsideTheBoxTriggerShot(Trigger, sourceCardName, !isMyCard);
        }

        [Shot]
        TriggerShotBase OutsideTheBoxTriggerCard(TriggerExecution execution)
        {
            // A RecruitCharacter child is required; its card id is what the shot shows.
            var recruitCharacter = execution.Executions.Find<RecruitCharacter>();
            if (recruitCharacter == null)
                return null;

            var isMyCard = execution.PlayerNo == Duel.MyPlayerNo;
            // Also null unless the recruited card is found by HasCardInHands.
            if (!TriggerShotHelper.HasCardInHands(recruitCharacter.CardId))
                return null;

            return new OutsideTheBoxTriggerCardShot(Trigger, recruitCharacter.CardId, execution, Duel, isMyCard);
        }

        [Shot]
        TriggerShotBase UltronStyleDistributedProcessing(TriggerExecution execution)
        {
            // Built from Trigger and Targets only.
            return new UltronStyleDistributedProcessingTriggerShot(Trigger, Targets);
        }

        [Shot]
        TriggerShotBase BoxofScraps(TriggerExecution execution)
        {
            // The cube execution is passed as Pop returns it, with no null check before the shot
            // is built.
            var dropCosmicCube = execution.Executions.Pop<DropCosmicCube>();
            // Ownership here is compared with BattlefieldModule's player number. The raw player
            // number is passed too.
            var isMyCard = execution.PlayerNo == BattlefieldModule.MyPlayerNo;
            return new BoxofScrapsTriggerShot(Trigger, Targets, dropCosmicCube, isMyCard, execution.PlayerNo);
        }

        [Shot]
        TriggerShotBase ThunderGodsDescent(TriggerExecution execution)
        {
            // Only the first target is passed as the strike slot, so Targets must be non-empty.
            return new ThunderGodsDescentTriggerShot(Trigger, Targets[0], execution, Duel);
        }

        [Shot]
        TriggerShotBase SpiderManPunkBlockAttack(ConditionTriggerExecution execution)
        {
            // This handler reacts to Activate, unlike most condition handlers here, which react to
            // Add.
            if (execution.ConditionStatus != ConditionStatus.Activate)
                return null;
            
            return new SpiderManPunkBlockAttackTriggerShot(Trigger, From);
        }

        [Shot]
        TriggerShotBase MentalSubjugation(TriggerExecution execution)
        {
            // The action type chooses between two shot classes; any other type returns null.
            var actionType = execution.ActionType;

            // SendAreaToPresentation gets the shot that changes attack and HP.
            if (actionType == ActionType.SendAreaToPresentation)
                return new MentalSubjugationChangeAttackHpTriggerShot(Trigger, Targets);
            
            // Damage gets the damage shot.
            if(actionType == ActionType.Damage)
                return new MentalSubjugationDamageTriggerShot(Trigger, Targets);

            return null;
        }

        [Shot]
        TriggerShotBase RewindTime(TriggerExecution execution)
        {
            // Passes the execution and Duel along with Trigger and Targets.
            return new RewindTimeTriggerShot(Trigger, Targets, execution, Duel);
        }

        [Shot]
        TriggerShotBase BackInCryostasis(TriggerExecution execution)
        {
            // All resource-count children go to the shot as a list, even if it is empty.
            var setResourceCount = execution.Executions.PopAll<SetPlayerResourceCount>();
            return new BackInCryostasisTriggerShot(Trigger, Targets, setResourceCount, execution, Duel);
        }

        [Shot]
        TriggerShotBase StunningVisualEffects(TriggerExecution execution)
        {
            // Passes the execution and Duel along with Trigger and Targets.
            return new StunningVisualEffectsTriggerShot(Trigger, Targets, execution, Duel);
        }

        [Shot]
        TriggerShotBase StunningVisualEffectsSlotBomb(ConditionTriggerExecution execution)
        {
            // Only an added condition yields a shot.
            if (execution.ConditionStatus != ConditionStatus.Add)
                return null;

            var sourceCardId = execution.SourceCardId;
            // SourceCardId is nullable here. A missing id returns null before .Value is read.
            if(sourceCardId == null)
                return null;

            // Uses the card's current controller, not its owner, to decide whether it is the local
            // player's card.
            var controller = Duel.GetController(execution.SourceCardId.Value);
            bool isMyCard = controller == Duel.MyPlayerNo;

            return new StunningVisualEffectsSlotBombShot(Trigger, Targets, isMyCard, execution);
        }

        [Shot]
        TriggerShotBase LostPowerSource(TriggerExecution execution)
        {
            // The action type picks one of three shot classes; unmatched types return null.
            var type = execution.ActionType;
            switch (type)
            {
                case ActionType.SendAreaToPresentation:
                    return new LostPowerSourceTriggerShot_Start(Trigger, Targets);
                case ActionType.RemoveCharacterTrigger:
                    // The RemoveCharacterTrigger case takes all condition children and passes them
                    // to the removal shot.
                    var conditionsToRemove = execution.Executions.PopAll<ConditionTriggerExecution>();
                    return new LostPowerSourceTriggerShot_RemoveTrigger(Trigger, Targets, conditionsToRemove, Duel);
                case ActionType.Condition:
                    // In the Condition case, PopAll is called on the conditions and its result is
                    // not used; the buff shot gets only Trigger and Targets.
                    execution.Executions.PopAll<ConditionTriggerExecution>();
                    return new LostPowerSourceTriggerShot_Buff(Trigger, Targets);
                default:
                    break;
            }
            return null;
        }

        [Shot]
        TriggerShotBase QuakeDebuff(TriggerExecution execution)
        {
            // All condition children are passed to the debuff shot, even if none exist.
            var addConditions = execution.Executions.PopAll<ConditionTriggerExecution>();

            return new QuakeTriggerShot(Trigger, From, Targets, addConditions, Duel);
        }

        [Shot]
        TriggerShotBase AbominationBuffAndAttack(TriggerExecution execution)
        {
            // AbominationAttackEnhance builds the buff shot from the origin only.
            // AbominationAction builds the attack shot on LeaderTargets. Other types give null.
            switch (execution.ActionType)
            {
                case ActionType.AbominationAttackEnhance:
                    return new AbominationBuffTriggerShot(Trigger, From);
                case ActionType.AbominationAction:
                    return new AbominationAttackTriggerShot(Trigger, From, LeaderTargets);
                default:
                    break;
            }

            return null;
        }

        [Shot]
        TriggerShotBase IronManBlackGoldConditionChange(ConditionTriggerExecution exec)
        {
            // Only Activate builds a shot; Add, Remove and any other status return null.
            if (exec.ConditionStatus == ConditionStatus.Activate)
            {
                return new IronManBlackGoldTriggerShot(Trigger, From, Targets);
            }
            else
                return null;
        }

        [Shot]
        TriggerShotBase HulkMaestroAttackAround(TriggerExecution exec)
        {
            // Pass-through of trigger data, origin and targets.
            return new HulkMaestroAttackAroundTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase CallHulkbusterArmor(TriggerExecution exec)
        {
            // With no transform execution, the generic buff shot is built instead, with a null
            // origin.
            var transformCharacter = exec.Executions.Pop<TransformCharacter>();
            if (transformCharacter == null)
                return new BuffTargetsTriggerShot(Trigger, null, Targets);

            // Finds the target whose character id equals the transform's target id. The HasValue
            // check stops a target with no id from matching id 0, since GetValueOrDefault turns a
            // missing id into 0.
            var target = exec.Targets.Find((t) => t.CharacterId.GetValueOrDefault() == transformCharacter.TargetCharacterId && t.CharacterId.HasValue);
            // Null when no target matched or the matched target has no slot enum.
            if (target?.SlotEnum == null)
                return null;

            // The matched target's slot enum is resolved to the scene slot that transforms.
            Slot targetSlot = BattlefieldModule.GetSlot(target.SlotEnum.Value);

            // Only that one slot and the transform execution go to the shot, with Duel and
            // Trigger.
            return new CallHulkbusterArmorTriggerShot(Duel, Trigger, targetSlot, transformCharacter);
        }

        [Shot]
        TriggerShotBase DeathExhaustCharacter(TriggerExecution exec)
        {
            // ChargeCharacter builds a charge shot; DeathAction below builds a removal shot; any
            // other action type returns null.
            if (exec.ActionType == ActionType.ChargeCharacter)
            {
                // Groups child executions by target character id. Each entry holds a scene slot
                // and the executions that belong to that character.
                var targetDict = new Dictionary<int, DeathTriggerTargetInfo>();
                foreach (var target in exec.Targets)
                {
                    // Targets without a character id are skipped and get no entry.
                    if (!target.CharacterId.HasValue)
                        continue;

                    int key = target.CharacterId.Value;
                    // Duplicate character ids share one entry.
                    if (!targetDict.ContainsKey(key))
                        targetDict[key] = new DeathTriggerTargetInfo(null, new List<IExecution>());
                }

                // Every gradient child is filed under its CardID. Each such CardID must match a
                // target's character id, or the dictionary indexer throws KeyNotFoundException.
                foreach (var exe in exec.Executions)
                {
                    if (exe is SetCharacterGradient transExec)
                        targetDict[transExec.CardID].Executions.Add(transExec);

                    // 에퀼리브리움 트리거는 이펙트가 다음 이벤트룰 GradientCompositeEx 같은 명칭으로 오기 때문에 따로 처리해줘야함.
                    if (exe is SetCharacterGradientParallel transExecPar)
                        targetDict[transExecPar.CardID].Executions.Add(transExecPar);
                }

                // For each character, its scene slot is resolved from the id. Its grouped
                // executions are then removed from the shared child list, so they leave the list
                // and travel only with their character's entry.
                foreach (var key in targetDict.Keys)
                {
                    var targetInfo = targetDict[key];
                    targetInfo.Slot = BattlefieldModule.GetSlot(key);

                    foreach (var exe in targetInfo.Executions)
                    {
                        exec.Executions.Remove(exe);
                    }
                }

                // One entry per distinct target character goes to the charge shot, in dictionary
                // enumeration order.
                var targetList = targetDict.Values.ToList();
                return new DeathChargeTriggerShot(Trigger, From, Targets, targetList, Duel);
            }
            else if (exec.ActionType == ActionType.DeathAction)
            {
                // Same grouping as the charge branch, but also files RemoveCharacter children by
                // their CardId.
                var targetDict = new Dictionary<int, DeathTriggerTargetInfo>();
                foreach (var target in exec.Targets)
                {
                    if (!target.CharacterId.HasValue)
                        continue;

                    int key = target.CharacterId.Value;
                    if (!targetDict.ContainsKey(key))
                        targetDict[key] = new DeathTriggerTargetInfo(null, new List<IExecution>());
                }

                foreach (var exe in exec.Executions)
                {
                    if (exe is SetCharacterGradient transExec)
                        targetDict[transExec.CardID].Executions.Add(transExec);

                    // 에퀼리브리움 트리거는 이펙트가 다음 이벤트룰 GradientCompositeEx 같은 명칭으로 오기 때문에 따로 처리해줘야함.
                    if (exe is SetCharacterGradientParallel transExecPar)
                        targetDict[transExecPar.CardID].Executions.Add(transExecPar);

                    // Removal children need a matching target id too, or the indexer throws.
                    if (exe is RemoveCharacter removeExec)
                        targetDict[removeExec.CardId].Executions.Add(removeExec);
                }

                // As in the charge branch, each entry's slot is resolved and its executions are
                // removed from the shared list.
                foreach (var key in targetDict.Keys)
                {
                    var targetInfo = targetDict[key];
                    targetInfo.Slot = BattlefieldModule.GetSlot(key);

                    foreach (var exe in targetInfo.Executions)
                    {
                        exec.Executions.Remove(exe);
                    }
                }

                var targetList = targetDict.Values.ToList();
                // The removal shot gets the per-character entries but not Duel.
                return new DeathRemoveTriggerShot(Trigger, From, Targets, targetList);
            }

            return null;
        }

        [Shot]
        TriggerShotBase CharacterCombatToCharacter(TriggerExecution exec)
        {
            var triggerType = exec.TriggerType;
            // The trigger type is forwarded to the combat shot.
            return new CharacterCombatToCharacterTriggerShot(Trigger, From, Targets, triggerType);
        }

        [Shot]
        TriggerShotBase YourFriendlyNeighbor(TriggerExecution exec)
        {
            // Passes the execution and Duel along with Trigger and Targets.
            return new YourFriendlyNeighborTriggerShot(Trigger, Targets, exec, Duel);
        }

        [Shot]
        TriggerShotBase InfinityThanosTransform(TriggerExecution execution)
        {
            // Without a transform execution, the CombinedWillpower shot is returned instead.
            TransformCharacter targetFieldInfinity = execution.Executions.Pop<TransformCharacter>();
            if (targetFieldInfinity == null)
                return new CombinedWillpowerTriggerShot(Trigger, Targets);

            // The logic slot holding the card being transformed is found by the transform's card
            // id.
            EvtaRel.Duel.Slot infinityTargetSlot = Duel.Battlefield.FindSlot(targetFieldInfinity.TransformCardId);
            // That slot is converted to its scene slot via its SlotEnum.
            Slot transformTargetSlot = BattlefieldModule.GetSlot(infinityTargetSlot.SlotEnum);

            // The shot receives that single slot, Duel and the transform execution.
            return new InfinityGauntletTransformTriggerShot(Trigger, transformTargetSlot, Duel, targetFieldInfinity);
        }

        [Shot]
        TriggerShotBase ThanosWithInfinityGauntlet(TriggerExecution exec)
        {
            // SetCharacterHpByRatio reuses the plain Thanos shot. DisapearCharacter builds the
            // gauntlet shot with the execution and Duel. Other types return null.
            switch (exec.ActionType)
            {
                case ActionType.SetCharacterHpByRatio:
                    return new ThanosTriggerShot(Trigger, From, Targets);
                case ActionType.DisapearCharacter:
                    return new ThanosWithInfinityGauntletTriggerShot(Trigger, From, Targets, exec, Duel);
                default:
                    break;
            }

            return null;
        }

        [Shot]
        TriggerShotBase BuckyBarnesImmortalWhileCharge(ConditionTriggerExecution exec)
        {
            // Only Activate builds a shot, reusing the shared self-buff shot.
            if (exec.ConditionStatus == ConditionStatus.Activate)
            {
                return new SelfBuffTriggerShot(Trigger, From);
            }
            else
                return null;
        }

        [Shot]
        TriggerShotBase BlackPantherManWithoutFear(TriggerExecution exec)
        {
            // Targets are sorted clockwise around From in place.
            Targets.Sort(From, SlotSortType.ClockwiseAroundOrigin);

            return new BlackPantherManWithoutFearTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase BlackPantherModern(TriggerExecution exec)
        {
            // The first target is singled out but stays in Targets, so the shot sees it in both
            // arguments. Targets must be non-empty.
            var targetSlot = Targets[0];

            return new BlackPantherModernTriggerShot(Trigger, From, targetSlot, Targets);
        }

        [Shot]
        TriggerShotBase KineticEnergy(TriggerExecution exec)
        {
            // The first target is taken out of Targets and passed separately, so the list the shot
            // receives no longer contains it. Targets must be non-empty.
            var excludeSlot = Targets[0];
            Targets.Remove(excludeSlot);

            return new KineticEnergyTriggerShot(Trigger, excludeSlot, Targets);
        }

        [Shot]
        TriggerShotBase BlackPantherMWFLeaderSkill(TriggerExecution exec)
        {
            // The executing player's leader, plus Trigger and Targets.
            var leader = GetLeader(exec.PlayerNo);

            return new BlackPantherMWFLeaderSkillTriggerShot(Trigger, leader, Targets);
        }

        [Shot]
        TriggerShotBase StarForceLeaderBuffTargets(TriggerExecution exec)
        {               
            // Pass-through of trigger data, origin and targets.
            return new StarForceLeaderBuffTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase CaptainMarvelMCUBuffTargets(TriggerExecution exec)
        {               
            // Pass-through of trigger data, origin and targets.
            return new CaptainMarvelMCUBuffTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase EnergizedStrike(TriggerExecution exec)
        {
            // Built from Trigger and Targets only.
            return new EnergizedStrikeTriggerShot(Trigger, Targets);
        }

        [Shot]
        TriggerShotBase GooseGatherResource(TriggerExecution exec)
        {
            // The resource execution is passed as Pop returns it, with no null check before the
            // shot is built.
            var setGetResourceCount = exec.Executions.Pop<SetPlayerResourceCount>();

            return new GooseGatherResourceTriggerShot(Trigger, From, Targets, setGetResourceCount);
        }

        [Shot]
        TriggerShotBase AdorableDeadliness(TriggerExecution exec)
        {
            // As in KineticEnergy, the first target is removed from Targets and passed on its own,
            // here as the last argument.
            var excludeSlot = Targets[0];
            Targets.Remove(excludeSlot);

            return new AdorableDeadlinessTriggerShot(Trigger, Targets, excludeSlot);
        }

        [Shot]
        TriggerShotBase TalosTransform(TriggerExecution exec)
        {
            // A transform execution is required; none means null.
            TransformCharacter transformCharacter = exec.Executions.Pop<TransformCharacter>();
            if (transformCharacter == null)
                return null;

            return new TalosTransformTriggerShot(Trigger, From, Targets, transformCharacter, Duel);
        }

        [Shot]
        TriggerShotBase SeraphimsShield(TriggerExecution exec)
        {
            // Only the Condition action type can produce a shot.
            switch (exec.ActionType)
            {
                case ActionType.Condition:
                    {
                        // Added conditions are taken; an empty list returns null.
                        var conditionToAdd = exec.Executions.PopAll<ConditionTriggerExecution>();
                        if (conditionToAdd.Count == 0)
                            return null;

                        return new SeraphimsShieldTriggerShot(Trigger, Targets, Duel, conditionToAdd);
                    }
                // EnhanceAttack shares the default path: conditions are popped and not used, and
                // the method returns null.
                case ActionType.EnhanceAttack:
                default:
                    exec.Executions.PopAll<ConditionTriggerExecution>();
                    break;
            }

            return null;
        }

        [Shot]
        TriggerShotBase SwiftDisarmingMove(TriggerExecution exec)
        {
            var conditionToAdd = exec.Executions.PopAll<ConditionTriggerExecution>();
            if (conditionToAdd.Count == 0)
                return null;

            return new SwiftDisarmingMoveTriggerShot(Trigger, Targets, conditionToAdd, Duel);
        }

        [Shot]
        TriggerShotBase KneelActionCard(TriggerExecution exec)
        {
            // ReduceAttack builds a shot with the whole child list. RemoveCharacterTrigger takes
            // the condition children for the silence shot. Other types return null.
            switch (exec.ActionType)
            {
                case ActionType.ReduceAttack:
                    {
                        // 원스킬에서는 이미 연출 재생되어있음
                        return new KneelTriggerShot(Trigger, Targets, Duel, exec.Executions);
                    };
                case ActionType.RemoveCharacterTrigger:
                    {
                        // All conditions to remove go to the silence shot with Duel.
                        var conditionToRemove = exec.Executions.PopAll<ConditionTriggerExecution>();

                        return new KneelSilenceTriggerShot(Trigger, Duel, conditionToRemove);
                    };
            }
            
            return null;
        }

        [Shot]
        TriggerShotBase ReleasePymParticle(TriggerExecution exec)
        {
            // The first target is split off and handled as the particle's own slot.
            var excludeSlot = Targets[0];
            Targets.Remove(excludeSlot);

            // Finds the HP change for that slot's character. If several match, the last one wins,
            // because the loop does not break.
            SetCharacterHp setCharacterHpBefore = null;
            var setCharacterHpExecutions = exec.Executions.FindAll<SetCharacterHp>();
            foreach (var setHp in setCharacterHpExecutions)
            {
                // Each HP execution's card id is resolved to its scene slot for comparison with
                // the split-off slot.
                var slot = BattlefieldModule.GetSlot(setHp.CardId);
                if(slot.SlotEnum == excludeSlot.SlotEnum)
                    setCharacterHpBefore = setHp;
            }
            // The matching HP execution is removed from the child list and passed separately.
            exec.Executions.Remove(setCharacterHpBefore);

            // The shot gets the split-off slot, the other targets, that HP execution and Duel.
            return new ReleasePymParticleTriggerShot(Trigger, excludeSlot, Targets, setCharacterHpBefore, Duel);
        }

        [Shot]
        TriggerShotBase OddBallThrowBall(TriggerExecution exec)
        {
            // Pass-through of trigger data, origin and targets.
            return new OddBallThrowBallTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase TrialByFire(TriggerExecution exec)
        {
            // Collects every scene slot on the board, so the shot can cover the whole field
            // besides the targets.
            var slots = new List<Slot>();
            BattlefieldModule.ForEachSlot(slot =>
            {
                slots.Add(slot);
            });

            return new TrialByFireTriggerShot(Trigger, Targets, slots);
        }

        [Shot]
        TriggerShotBase CrossbonesFireColumn(TriggerExecution exec)
        {
            // Keeps only targets that do not belong to the executing player, in a new list;
            // Targets itself is untouched.
            var targets = Targets.Where(s => s.PlayerNo != exec.PlayerNo).ToList();
            
            return new CrossbonesFireColumnTriggerShot(Trigger, From, targets);
        }

        [Shot]
        TriggerShotBase AngelaSelfBuff(TriggerExecution execution)
        {
            // Only the origin slot is used.
            return new AngelaSelfBuffTriggerShot(Trigger, From);
        }

        [Shot]
        TriggerShotBase CatBurglar(TriggerExecution execution)
        {
            // DamageNoKnockOut damages the executing player's leader with the child list.
            // StealResourceAndDropResource targets the opponent's side. Other types return null.
            switch (execution.ActionType)
            {
                case ActionType.DamageNoKnockOut:
                    return new CatBurglarLeaderDamageShot(Trigger, GetLeader(execution.PlayerNo), Duel, execution.Executions);
                case ActionType.StealResourceAndDropResource:
                    // The opponent's player number and the local player number are both passed.
                    return new CatBurglarTriggerShot(Trigger, execution.PlayerNo.GetOppositePlayerNo(), Targets, Duel.MyPlayerNo);
            }

            return null;
        }

        [Shot]
        TriggerShotBase GrandMasterForceAttack(TriggerExecution execution)
        {
            // Pass-through of trigger data, origin and targets.
            return new GrandMasterTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase CrystalWhenCharacterDiscarded(TriggerExecution execution)
        {
            // The origin is the scene slot of the card behind the trigger event, found by its
            // original card id, not From.
            int originalCardId = TriggerShotHelper.FindTriggerEventCardOriginalCardId(execution);
            Slot destSlot = BattlefieldModule.GetSlot(originalCardId);

            // Reuses the TyphoidMary shot class with that slot as the origin.
            return new TyphoidMaryTriggerShot(Trigger, destSlot, Targets, execution.TriggerType);
        }

        [Shot]
        TriggerShotBase CrystalWhenActionDiscarded(TriggerExecution execution)
        {
            // The origin is again the event card's slot, found by its original card id.
            int originalCardId = TriggerShotHelper.FindTriggerEventCardOriginalCardId(execution);
            Slot destSlot = BattlefieldModule.GetSlot(originalCardId);
            // A DiscardCard child is required; its card ids drive the shot.
            var discard = execution.Executions.Find<DiscardCard>();
            if (discard == null)
                return null;

            // Reuses the EnchantressAmora shot class with the event card's slot as the origin.
            return new EnchantressAmoraTriggerShot(Trigger, destSlot, discard.CardIdList);
        }

        [Shot]
        TriggerShotBase BlackWidowsEspionage(TriggerExecution exec)
        {
            // The DiscardCard is read without a null check, and its card id list and the execution
            // itself go to the shot.
            var discard = exec.Executions.Pop<DiscardCard>();

            // The card's released screen point is looked up only for the local player's execution;
            // for the opponent it stays null.
            Vector2? releasedPoint = null;
            if (exec.PlayerNo == Duel.MyPlayerNo)
                releasedPoint = TriggerShotHelper.GetCardReleasedPoint(exec.SourceCardId);

            return new BlackWidowsEspionageTriggerShot(Trigger, Targets, discard.CardIdList, releasedPoint, Duel, discard);
        }

        [Shot]
        TriggerShotBase LeaderCombatToLeader(TriggerExecution execution)
        {
            // All leader HP changes go to the shot, along with LeaderTargets and Duel.
            var setLeaderHps = execution.Executions.PopAll<SetLeaderHp>();
            return new LeaderCombatToLeaderTriggerShot(Trigger, From, LeaderTargets, Duel, setLeaderHps);
        }

        [Shot]
        TriggerShotBase MoongirlSimpleBlink(TriggerExecution exec)
        {
            // RemoveChargeCondition gets the blink shot with the child list. MoongirlAction gets
            // the recovery shot. Other types return null.
            switch (exec.ActionType)
            {
                case ActionType.RemoveChargeCondition:
                    return new MoonGirlSimpleBlink(Trigger, From, Duel, exec.Executions);
                case ActionType.MoongirlAction:
                    return new MoonGirlRecoverETBTriggerShot(Trigger, From, Targets);
            }
            return null;
        }

        [Shot]
        TriggerShotBase MarvellRemoveCharge(TriggerExecution execution)
        {
            // Pass-through of trigger data, origin and targets.
            return new MarvellRemoveChargeTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase ProdigyRemoveCharge(TriggerExecution execution)
        {
            // Pass-through of trigger data, origin and targets.
            return new ProdigyTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase GetWhatYouPaidFor(TriggerExecution execution)
        {
            // Start shot for this trigger, built from Trigger and Targets only.
            return new GetWhatYouPaidForStartShot(Trigger, Targets);
        }
        
        [Shot]
        TriggerShotBase GetWhatYouPaidForTriggerCard(TriggerExecution execution)
        {
            // The order position of the trigger event card is looked up, so the shot knows which
            // card in sequence it shows.
            int cardOrder = TriggerShotHelper.FindTriggerEventCardOrder(execution);

            // The resource execution is passed as Pop returns it, with no null check before the
            // shot is built.
            var setGetResourceCount = execution.Executions.Pop<SetPlayerResourceCount>();
            return new GetWhatYouPaidForTriggerShot(Trigger, Targets, cardOrder, setGetResourceCount, Duel);
        }

        [Shot]
        TriggerShotBase VenomSecretWars(TriggerExecution execution)
        {
            // Pass-through of trigger data, origin and targets.
            return new VenomSecretWarsTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase KidLokiLockLibrary(TriggerExecution execution)
        {
            // The library being locked belongs to the player opposite the execution's owner.
            var opponentPlayerNo = execution.PlayerNo.GetOppositePlayerNo();
            return new KidLokiLockLibraryTriggerShot(Trigger, From, opponentPlayerNo);
        }

        [Shot]
        TriggerShotBase AmericaChavezMoveCharacter(TriggerExecution execution)
        {
            // The move execution is passed as Pop returns it, with Duel.
            var moveCharacter = execution.Executions.Pop<MoveCharacter>();
            return new AmericaChavezMoveCharacterTriggerShot(Trigger, From, moveCharacter, Duel);
        }

        [Shot]
        TriggerShotBase MaximusBetrayal(TriggerExecution execution)
        {
            // Needs a condition child whose status is Add; anything else yields null.
            var transExec = execution.Executions.Pop<ConditionTriggerExecution>();
            if (transExec == null || transExec.ConditionStatus != ConditionStatus.Add)
                return null;

            // The condition id goes to the shot with trigger, origin and targets.
            return new MaximusBetrayalTriggerShot(Trigger, From, Targets, transExec.ConditionId);
        }

        [Shot]
        TriggerShotBase DoctorStrangeSheriffActiveETB(TriggerExecution execution)
        {
            // Pass-through of trigger data, origin and targets.
            return new DoctorStrangeSheriffTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase VisionUncannyLeaderCombatToCharacter(TriggerExecution execution)
        {
            // Only DamageNoKnockOut builds a shot; every other action type returns null.
            if (execution.ActionType != ActionType.DamageNoKnockOut)
                return null;

            return new LeaderCombatToCharacterTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase GorgonJumpAttack(TriggerExecution execution)
        {
            // Pass-through of trigger data, origin and targets.
            return new GorgonJumpAttackTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase StarLordAnnihilationConquest(TriggerExecution execution)
        {
            // Forwards the source card's id and name with trigger, origin and targets.
            return new StarLordAnnihilationConquestTriggerShot(Trigger, From, Targets, execution.SourceCardId, execution.SourceCardName);
        }

        [Shot]
        TriggerShotBase NicoMinoruFireball(TriggerExecution execution)
        {
            // Pass-through of trigger data, origin and targets.
            return new NicoMinoruFireballTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase GeneralLukinDebuff(TriggerExecution execution)
        {
            // Pass-through of trigger data, origin and targets.
            return new GeneralLukinDebuffTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase NajaMove(TriggerExecution execution)
        {
            // Only the origin slot is used.
            return new NajaMoveTriggerShot(Trigger, From);
        }

        [Shot]
        TriggerShotBase OneMillionExplodingSuns(TriggerExecution execution)
        {
            // Built from Trigger and Targets only.
            return new OneMillionExplodingSunsTriggerShot(Trigger, Targets);
        }

        [Shot]
        TriggerShotBase RouseTheTroops(TriggerExecution execution)
        {
            // Built from Trigger and Targets only.
            return new RouseTheTroopsTriggerShot(Trigger, Targets);
        }

        [Shot]
        TriggerShotBase VishantisOmnipotence(TriggerExecution execution)
        {
            // Every scene slot is passed instead of Targets.
            var slots = BattlefieldModule.GetSlotAll();

            return new VishantisOmnipotenceTriggerShot(Trigger, slots);
        }

        [Shot]
        TriggerShotBase AresAdjustAttackValue(TriggerExecution execution)
        {
            // The attack change comes from the first EnhanceAttackAndHpExecution child; with none,
            // it defaults to 0.
            var value = execution.Executions.Find<EnhanceAttackAndHpExecution>();
            int changedValue = value == null ? 0 : value.AttackEnhance;

            return new AresAdjustAttackTriggerShot(Trigger, From, changedValue);
        }
        
        [Shot]
        TriggerShotBase MassiveEarthquake(TriggerExecution execution)
        {
            // Damage hits every scene slot; MassiveEarthquake moves the target slots; any other
            // type returns null.
            switch (execution.ActionType)
            {
                case ActionType.Damage:
                    var slots = BattlefieldModule.GetSlotAll();
                    return new MassiveEarthquakeDamageTriggerShot(Trigger, slots);
                case ActionType.MassiveEarthquake:
                    return new MassiveEarthquakeMoveTriggerShot(Trigger, Targets);
            }
            
            return null;
        }

        [Shot]
        TriggerShotBase CosmicExplosionDestroyResource(TriggerExecution execution)
        {
            // Passes Duel and the whole child list along with Trigger and Targets.
            return new CosmicExplosionDestroyResourceTriggerShot(Trigger, Targets, Duel, execution.Executions);
        }

        [Shot]
        TriggerShotBase CosmicExplosionLeaderDamage(TriggerExecution execution)
        {
            // The stack value read from the SetStackCosmicExplosionValue child is passed with
            // LeaderTargets.
            var setCosmicExplosionValue = execution.Executions.Find<SetStackCosmicExplosionValue>();
            int stackValue = setCosmicExplosionValue.Value;
            return new CosmicExplosionLeaderDamageTriggerShot(Trigger, LeaderTargets, stackValue);
        }

        [Shot]
        TriggerShotBase JointAerialStrike(TriggerExecution execution)
        {
            var isMyCard = execution.PlayerNo == Duel.MyPlayerNo;

            // The source card name decides which hit this is. An exact match on the first-hit name
            // gives true; any other name is treated as the second hit.
            var isFirstHit = execution.SourceCardName == "JointAerialStrikeFirstHit";
            // The shot is told which card's presentation to use: one fixed card name for the first
            // hit, another for the second.
            var sourceCardName = isFirstHit ? "IronManModel38TonyStark" : "WarMachineJamesRhodes";

            return new JointAerialStrikeTriggerShot(Trigger, Targets, isMyCard, isFirstHit, sourceCardName);
        }

        [Shot]
        TriggerShotBase RonanUltimateCrossDamage(TriggerExecution execution)
        {
            return new RonanUltimateCrossDamageTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase GridMoveCharacter(TriggerExecution execution)
        {
            var moveCharacter = execution.Executions.Pop<MoveCharacter>();
            // The move execution is passed as Pop returns it, with Duel and the targets.
            return new GridMoveCharacterTriggerShot(Trigger, From, Targets, moveCharacter, Duel);
        }

        [Shot]
        TriggerShotBase OblivionBuffTargets(TriggerExecution execution)
        {
            // The trigger type is forwarded to the buff shot.
            var triggerType = execution.TriggerType;
            return new OblivionBuffTargetsTriggerShot(Trigger, From, Targets, triggerType);
        }

        [Shot]
        TriggerShotBase MephistoSelfBuff(TriggerExecution execution)
        {
            // Only the origin slot is used.
            return new MephistoSelfBuffTriggerShot(Trigger, From);
        }

        [Shot]
        TriggerShotBase LockjawMoveCharacter(TriggerExecution execution)
        {
            // The move execution is passed as Pop returns it, with Duel.
            var moveCharacter = execution.Executions.Pop<MoveCharacter>();
            return new LockjawMoveCharacterTriggerShot(Trigger, From, moveCharacter, Duel);
        }

        [Shot]
        TriggerShotBase RedHulkMoveCharacter(TriggerExecution execution)
        {
            var moveCharacter = execution.Executions.Pop<MoveCharacter>();
            // The destination scene slot comes from the move execution's TargetSlotEnum, read
            // without a null check.
            var slot = BattlefieldModule.GetSlot(moveCharacter.TargetSlotEnum);
            return new RedHulkMoveCharacterTriggerShot(Trigger, From, Targets, moveCharacter, Duel, slot);
        }

        [Shot]
        TriggerShotBase BlasterSharpshootingEvent(TriggerExecution exec)
        {
            // Built from Trigger and Targets only.
            return new BlasterSharpshootingEventTriggerShot(Trigger, Targets);
        }

        [Shot]
        TriggerShotBase IronManEndGameDamageTargets(TriggerExecution execution)
        {
            // Forwards the source card's id and name with trigger, origin and targets.
            return new IronManEndGameTriggerShot(Trigger, From, Targets, execution.SourceCardId, execution.SourceCardName);
        }

        [Shot]
        TriggerShotBase RocketRaccoonDamageTargets(TriggerExecution execution)
        {
            // Pass-through of trigger data, origin and targets.
            return new RocketRaccoonDamageTargetsTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase RadioActiveManDamageTargets(TriggerExecution execution)
        {
            // Pass-through of trigger data, origin and targets.
            return new RadioActiveManDamageTargetsTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase MorganLeFayDrawCard(TriggerExecution execution)
        {
            // True only when the trigger type is KnockOut; every other trigger type gives false.
            var isKnockOut = execution.TriggerType == TriggerType.KnockOut;
            return new MorganLeFayDrawCardTriggerShot(Trigger, From, execution.PlayerNo, isKnockOut);
        }

        [Shot]
        TriggerShotBase SentryBlockActionCard(TriggerExecution execution)
        {
            // Needs a condition child whose status is Add; otherwise null.
            var transExec = execution.Executions.Pop<ConditionTriggerExecution>();
            if (transExec == null || transExec.ConditionStatus != ConditionStatus.Add)
                return null;

            // The condition id is passed to the shot with the source card id.
            int condType = transExec.ConditionId;

            return new SentryBlockActionCard(Trigger, From, execution.SourceCardId, condType);
        }

        [Shot]
        TriggerShotBase BlackWidowGrayDamageTarget(TriggerExecution execution)
        {
            // Pass-through of trigger data, origin and targets.
            return new BlackWidowGrayDamageTarget(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase RoninEndGameDamageTarget(TriggerExecution execution)
        {
            // Always passes true for the final flag.
            return new RoninEndGameTriggerCombatShot(Trigger, From, Targets, true);
        }

        [Shot]
        TriggerShotBase BuckyBarnsImmortalCondition(ConditionTriggerExecution exec)
        {
            // SourceCardId must have a value here, or .Value throws.
            int cardId = exec.SourceCardId.Value;
            // The card's logic slot is found by id and converted to its scene slot.
            var buckyBarnsSlot = Duel.Battlefield.FindSlot(cardId);
            var buckyBarnsClientField = BattlefieldModule.GetSlot(buckyBarnsSlot.SlotEnum);

            // Add and Remove each build a shot carrying the card id and condition id. Activate
            // builds a shot with only the slot. Other statuses return null.
            switch (exec.ConditionStatus)
            {
                case ConditionStatus.Add:
                    {
                        return new BuckyBarnsAddConditionTriggerShot(Trigger, buckyBarnsClientField, cardId, exec.ConditionId);
                    }
                case ConditionStatus.Remove:
                    {
                        return new BuckyBarnsDeactiveConditionTriggerShot(Trigger, buckyBarnsClientField, cardId, exec.ConditionId);
                    }
                case ConditionStatus.Activate:
                    return new BuckyBarnsActiveConditionTriggerShot(Trigger, buckyBarnsClientField);
            }

            return null;
        }

        [Shot]
        TriggerShotBase AntManEndGameScaleUp(TriggerExecution execution)
        {
            // True only when the trigger type is EnterTheBattlefield.
            var isEnterBattlefield = execution.TriggerType == TriggerType.EnterTheBattlefield;
            return new AntManEndGameScaleUpTriggerShot(Trigger, From, execution.SourceCardId, isEnterBattlefield);
        }

        [Shot]
        TriggerShotBase KangRecruitCharacterFromHand(TriggerExecution execution)
        {
            var isMyPlayerNo = execution.PlayerNo == Duel.MyPlayerNo;
            // A RecruitCharacter child is required; its card id is what the shot shows.
            var recruitCharacter = execution.Executions.Find<RecruitCharacter>();
            if (recruitCharacter == null)
                return null;

            var cardId = recruitCharacter.CardId;

            return new KangRecruitCharacterFromHandTriggerShot(Trigger, From, cardId, isMyPlayerNo);
        }

        [Shot]
        TriggerShotBase InfernoDamageTarget(TriggerExecution execution)
        {
            // Pass-through of trigger data, origin and targets.
            return new InfernoDamageTargetTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase MadameMasqueDamageTargets(TriggerExecution execution)
        {
            // Pass-through of trigger data, origin and targets.
            return new ManameMasqueDamageTargetsTriggerShot(Trigger, From, Targets);
        }

        [Shot]
        TriggerShotBase DoctorStarangeLeaderSkill(TriggerExecution execution)
        {
            // The executing player's leader, plus Trigger and Targets.
            var leader = GetLeader(execution.PlayerNo);
            return new DoctorStarangeLeaderSkillTriggerShot(Trigger, leader, Targets);
        }

        [Shot]
        TriggerShotBase AntManLeaderSkill(TriggerExecution execution)
        {
            // Both the resource execution and the SetCosmicCubeConditionCount child are passed as
            // Pop returns them, with no null checks.
            var resourceCount = execution.Executions.Pop<SetPlayerResourceCount>();
            var removeCosmicCube = execution.Executions.Pop<SetCosmicCubeConditionCount>();
            var leader = GetLeader(execution.PlayerNo);
            // Both leaders are passed: the executing player's and the opponent's.
            var oppositeLeader = GetLeader(execution.PlayerNo.GetOppositePlayerNo());
            return new AntManLeaderSkillTriggerShot(Trigger, leader, oppositeLeader, Targets, resourceCount, removeCosmicCube, Duel);
        }

        [Shot]
        TriggerShotBase SpiderGwenLeaderSkill(TriggerExecution execution)
        {
            var leader = GetLeader(execution.PlayerNo);
            // The resource execution and the DropCosmicCube child are passed as Pop returns them,
            // with Duel.
            var resourceCount = execution.Executions.Pop<SetPlayerResourceCount>();
            var removeCosmicCube = execution.Executions.Pop<DropCosmicCube>();
            return new SpiderGwenLeaderSkillTriggerShot(Trigger, leader, Targets, Duel, removeCosmicCube, resourceCount);
        }

        [Shot]
        TriggerShotBase LokiLeaderSkill(TriggerExecution execution)
        {
            var leader = GetLeader(execution.PlayerNo);
            // A DiscardCard child is required; its card ids go to the shot.
            var discardCard = execution.Executions.Find<DiscardCard>();
            if (discardCard == null)
                return null;

            return new LokiLeaderSkillTriggerShot(Trigger, leader, discardCard.CardIdList);
        }

        [Shot]
        TriggerShotBase UltronLeaderSkill(TriggerExecution execution)
        {
            var leader = GetLeader(execution.PlayerNo);
            // The executing player's leader, plus Trigger and Targets.
            return new UltronLeaderSkillTriggerShot(Trigger, leader, Targets);
        }

        [Shot]
        TriggerShotBase RedSkullLeaderSkill(TriggerExecution execution)
        {
            var leader = GetLeader(execution.PlayerNo);
            // The executing player's leader, plus Trigger and Targets.
            return new RedSkullLeaderSkillTriggerShot(Trigger, leader, Targets);
        }

        [Shot]
        TriggerShotBase HelaLeaderSkill(TriggerExecution execution)
        {
            var leader = GetLeader(execution.PlayerNo);
            // Acts on LeaderTargets, with the executing player's leader as the source.
            return new HelaLeaderSkillTriggerShot(Trigger, leader, LeaderTargets);
        }

        [Shot]
        TriggerShotBase SystemConditionPresentation(ConditionTriggerExecution execution)
        {
            // Routes system conditions by source card name. Only the one name listed builds a
            // shot; every other name returns null.
            switch (execution.SourceCardName)
            {
                case "LeaderDamageWhenCharacterLeave":
					return LeaderDamageWhenCharacterLeave(execution);
            }
            
            return null;
        }
        
        /// <summary>
        /// Not a [Shot] method itself; SystemConditionPresentation calls it. It ignores the
        /// inherited Trigger and fetches its own presentation data by a fixed key.
        /// </summary>
        TriggerShotBase LeaderDamageWhenCharacterLeave(ConditionTriggerExecution exec)
        {
            var trigger = CardDataRepository.GetTriggerPresentationData("SaturdayBaronMordoStage");
            // An added condition builds the start shot. Activate builds the damage shot. Other
            // statuses return null.
            if (exec.ConditionStatus == ConditionStatus.Add)
            {
                return new LeaderDamageWhenCharacterLeaveShot_Start(trigger);
            }
            else if (exec.ConditionStatus == ConditionStatus.Activate)
            {
                // The first target holds the character that left. The Targets list must be
                // non-empty, and its SlotEnum must have a value, or .Value throws.
                var target = exec.Targets[0];
                var targetPlayerNo = target.PlayerNo;
                // The damaged leader is the one belonging to that target's player.
                var targetLeader = BattlefieldModule.GetLeader(targetPlayerNo);
                var targetSlot = BattlefieldModule.GetSlot(target.SlotEnum.Value);

                // The leaving character's scene slot and that player's leader go to the damage
                // shot.
                return new LeaderDamageWhenCharacterLeaveShot_OnDamage(trigger, targetSlot, targetLeader);
            }
            
            return null;
        }
    }
}

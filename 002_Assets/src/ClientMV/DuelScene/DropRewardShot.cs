/*
 * Plays reward prefabs on a target slot from the DropRewardPresentation trigger data: experience
 * text, a gold particle burst and a card prefab by rarity, each only when there is something to
 * show. All start at the same moment, and the shot adds no time.
 */
using ClientMV.Presentation;
using ClientMV.Data;
using EvtaRel;

using Melvezo;
using UnityEngine.UI;
using UnityEngine;

namespace ClientMV.DuelScene {
  using static ClientMV.Data.DB;
  class DropRewardShot : PresentationShotBase
  {
    public DropRewardShot(Slot target, DropRewardPresentationData dropReward)
    {
      var exp  = dropReward.Exp;
      var gold = dropReward.Gold;
      var cardRarity = dropReward.DropCardRarity;

      var data = CardDataRepository.GetTriggerPresentationData("DropRewardPresentation");
      var stylePrefabs = data.TriggerPrefab;

      if (exp > 0)
      {
          TriggerMessage.PlayPrefab(messages, duration, target, stylePrefabs["ExpText"], (obj) =>
          {
              var text = obj.FindChild<Text>("Number");
              text.text = "+" + exp;
          });
      }
      
      if (gold > 0)
      {
          TriggerMessage.PlayPrefab(messages, duration, target, stylePrefabs["Gold"], (obj) =>
          {
              // Gold particles: 80% are emitted at once and the rest over 0.4 s. For example, gold
              // 10 gives 8 at once and 2 at 5 per second; gold 3 gives 2 and 1.
              var ps = obj.FindChild<ParticleSystem>("Gold");
              // Stopped first because Unity does not allow changing main.duration while the system
              // is playing.
              ps.Stop();
              var main = ps.main;

              main.duration = 0.4f;
              main.maxParticles = gold;

              int step1_num = (int)(gold * 0.8f);
              int step2_num = gold - step1_num;

              var emission = ps.emission;
              emission.rateOverTime = step2_num / main.duration;

              ps.Emit(step1_num);
              ps.Play();
          });
      }
      
      if (cardRarity != null)
      {
          // Legendary uses CardLegend; every other rarity uses CardCommon.
          TriggerPrefab rarityData = cardRarity != CardRarity.Legendary ? 
              stylePrefabs["CardCommon"] : stylePrefabs["CardLegend"];
          
          TriggerMessage.PlayPrefab(messages, duration, target, rarityData);
      }
    }

  }
}

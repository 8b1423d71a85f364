/*
 * Runs the roguelike mode as a GameSystem module: it owns the player's status, the current event
 * chapter, the power-up pool, and a card pool offered for deck revision. The constructor builds
 * the starting deck, card pool and power-ups before it creates the first chapter and the status.
 * The scene drives page flow through SetupNextEventPage, GetCurrentEventPage and FindLastEventCut.
 * Message handlers change the deck and HP. A switch back to roguelike with a reset rebuilds
 * everything except the card pool, and a popup message opens the deck revision window.
 */
using System;
using System.Collections.Generic;
using Melvezo;
using IxmeZa;
using EvtaRel;
using ClientMV.Data;

namespace ClientMV.Roguelike
{
    using static ClientMV.Data.DB;
    public class RoguelikeModule : Module
    {
        /// <summary>
        /// Starting HP, which RoguelikeUserStatus also uses as MaxHp.
        /// </summary>
        public const int DEFAULT_HP = 3000;
        public const int REST_HP_RECOVERY_AMOUNT = 1000;
        /// <summary>
        /// EventChapter builds this many pages but places cuts at fixed indices up to 7.
        /// </summary>
        public const int CHAPTER_LENGTH = 8;
        public const int MAX_CUT_COUNT = 3;
        /// <summary>
        /// Number of card names that each Dispense call offers.
        /// </summary>
        public const int MAX_REVISABLE_CARD_COUNT = 3;


        /// <summary>
        /// Order matters: the chapter needs the power-up dispensor, and the status needs the
        /// default power-up. The chapter starts before its first page, so GetCurrentEventPage works
        /// only after SetupNextEventPage, which the SwitchToRoguelike handler calls.
        /// </summary>
        public RoguelikeModule()
        {
            DeckInfo deckInfo;
            InitializeDeck(out deckInfo);
            
            InitializeCardDispensor(out cardDispensor);
            
            PowerUpBase defaultPowerUp;
            InitializePowerUp(out powerUpDispensor, out defaultPowerUp);
            
            // The argument is false here and in every chapter this module builds, so page #8
            // always holds a minor boss duel.
            eventChaper = new EventChapter(false, powerUpDispensor);
            UserStatus = new RoguelikeUserStatus(DEFAULT_HP, deckInfo, defaultPowerUp);
        }


        public RoguelikeUserStatus UserStatus { get; private set; }

        private EventChapter eventChaper;
        private CardDispensor cardDispensor;
        /// <summary>
        /// Shared with every chapter, each of which pops three power-ups, so power-ups given to one
        /// chapter are gone from the pool for later ones.
        /// </summary>
        private ShuffledDispensor<PowerUpBase> powerUpDispensor;        


        /// <summary>
        /// Offers cards for deck revision. Names are grouped by rarity, a rarity is rolled for each
        /// offer slot, and a name is drawn from that group.
        /// </summary>
        private class CardDispensor
        {
            private Dictionary<CardRarity, List<string>> cardDict;
            private NonUniformDice<CardRarity> dice;


            public CardDispensor(string[] cardNames)
            {
                cardDict = new Dictionary<CardRarity, List<string>>();
                // One list per rarity value, so any rolled rarity finds a key even if no card has
                // that rarity.
                foreach(var rarity in EnumImpl<CardRarity>.Values) {
                    cardDict.Add(rarity, new List<string>());
                }
                foreach (var cardName in cardNames) {
                    var cardData = CardDataRepository.GetCardData(cardName);
                    // Each name goes into the list for the rarity that its card data gives.
                    cardDict[cardData.rarity].Add(cardName);
                }

                // Default rarity weights are 40/30/20/10, totalling 100; SetRarityDice replaces
                // the whole dice.
                dice = new NonUniformDice<CardRarity>();
                dice.Add(40, CardRarity.Common);
                dice.Add(30, CardRarity.Uncommon);
                dice.Add(20, CardRarity.Rare);
                dice.Add(10, CardRarity.Epic);
            }


            public void SetRarityDice(NonUniformDice<CardRarity> dice_)
            {
                dice = dice_;
            }


            public string[] Dispense(List<CardInfo> exclude)
            {
                List<string> list = new List<string>();
                // One roll and one draw per slot, three slots in all. A fresh shuffled pool is
                // built for each slot, so earlier picks are kept out only by the duplicate check
                // below.
                for (int i = 0; i < RoguelikeModule.MAX_REVISABLE_CARD_COUNT; ++i)
                {
                    var rarity = dice.Roll();
                    var dispensor = new ShuffledDispensor<string>(cardDict[rarity]);

                    string cardName;
                    bool isDuplicated;
                    
                    // Redraws while the name is already offered or already in the exclude deck. If
                    // the rarity's pool runs out first, the last name drawn is added anyway.
                    do
                    {
                        cardName = dispensor.Pop();
                        isDuplicated = false;

                        foreach (var listElement in list)
                        {
                            isDuplicated |= listElement == cardName;
                        }

                        foreach (var cardInfo in exclude)
                        {
                            isDuplicated |= cardInfo.CardName == cardName;
                        }
                    } while (isDuplicated && dispensor.Count > 0);

                    list.Add(cardName); 
                }

                return list.ToArray();
            }
        }

        private void InitializeDeck(out DeckInfo deckInfo)
        {
            List<CardInfo> cardList = new List<CardInfo>();
            // The starting deck is twelve single copies; the second DeckInfo argument repeats the
            // first card's name.
            cardList.Add(new CardInfo("GwenpoolGwenPoole"           , 1));
            cardList.Add(new CardInfo("Badcop"                      , 1));
            cardList.Add(new CardInfo("Gangster"                    , 1));
            cardList.Add(new CardInfo("ColonyOfAnts"                , 1));
            cardList.Add(new CardInfo("SHIELDOperationsAgent"       , 1));
            cardList.Add(new CardInfo("IkariIkari"                  , 1));
            cardList.Add(new CardInfo("PunisherFrankCastle"         , 1));
            cardList.Add(new CardInfo("MindlessOnesBlaster"         , 1));
            cardList.Add(new CardInfo("DevilDinosaurDevilDinosaur"  , 1));
            cardList.Add(new CardInfo("SifSif"                      , 1));
            cardList.Add(new CardInfo("SharpshootersArrow"          , 1));
            cardList.Add(new CardInfo("CommonEnemy"                 , 1));

            deckInfo = new DeckInfo("RoguelikeDeck", "GwenpoolGwenPoole", cardList);
        }

        private void InitializeCardDispensor(out CardDispensor cardDispensor_)
        {
            // Card pool for revision offers; each card's rarity comes from CardDataRepository, not
            // from this list.
            string[] cardNames = {
                "NovaMillennian",
                "HandsMasterNinja",
                "RavagerGunner",
                "NickFuryNicholasFuryJr",
                "NightNurseLindaJaneCarter",
                "FoggyNelsonFranklinPNelson",
                "KarenPageKarenPage",
                "UltronBot",
                "SHIELDTrainingHumanoid",
                "SHIELDAssaultUnit",
                "OwlLelandOwlsley",
                "ShangChiShangChi",
                "Stick",
                "ManThingTheodoreSallis",
                "ColleenWingColleenWing",
                "HawkeyeClintonBarton",
                "AbsorbingManCarlCreel",
                "ArmadilloAntonioRodriguez",
                "WhiplashAntonVanko",
                "WinterSoldierJamesBuchananBarnes",
                "CaptainAmericaStevenSteveRogers",
                "SquirrelGirlDoreenAlleneGreen",
                "ValkyrieBrunnhilde",
                "LokiLaufeyson",
                "WarMachineJamesRhodes",
                "ThorJaneFoster",
                "EnchantressAmora",
                "DormammuDormammu",
                "DoctorStrangeStephenVincentStrange",
                "CombinedWillpower",
                "TacticalRetrieval",
                "RegenerativeSpore",
                "KickedOut",
                "AsgardianHealingChalice",
                "TargetLocked",
                "ChainLightning",
                "YakaArrows",
                "PhalanxVirus",
                "SmartMissile",
                "PumpkinBombDelivery",
            };

            cardDispensor_ = new CardDispensor(cardNames);
        }

        private void InitializePowerUp(out ShuffledDispensor<PowerUpBase> powerUpDispensor_, out PowerUpBase defaultPowerUp)
        {
            var powerUpDataList = RoguelikeDataRepository.GetAllPowerUpDataList();
            var powerUpList = new List<PowerUpBase>();

            foreach (var powerUpData in powerUpDataList)
            {
                // Builds a type name from PowerUpBase's namespace and the data's ID, so an ID of X
                // maps to <namespace>.PowerUp_X. GetType with true throws if no such type exists,
                // and the type needs a constructor that takes the data object.
                string name = string.Format("{0}.PowerUp_{1}", typeof(PowerUpBase).Namespace, powerUpData.PowerUpID);
                var type = Type.GetType(name, true);
                
                var powerUp = (PowerUpBase)Activator.CreateInstance(type, new object[] { powerUpData });
                
                powerUpList.Add(powerUp);
            }

            // PowerUp_0 is removed from the pool and given to the player at the start, so no
            // chapter ever offers it.
            defaultPowerUp = powerUpList.Find(p => p.GetType() == typeof(PowerUp_0));
            powerUpList.Remove(defaultPowerUp);

            powerUpDispensor_ = new ShuffledDispensor<PowerUpBase>(powerUpList);
        }


        public void SetCardRarityDice(NonUniformDice<CardRarity> dice)
        {
            // A dice set here lasts across resets, because the reset does not rebuild
            // cardDispensor.
            cardDispensor.SetRarityDice(dice);
        }


        public void SetupNextEventPage()
        {
            // Once the last page is open, the next call replaces the chapter and opens that
            // chapter's first page.
            if (eventChaper.IsCleared())
            {
                eventChaper = new EventChapter(false, powerUpDispensor);
            }

            eventChaper.SetupNextPage();
        }

        public EventPage GetCurrentEventPage()
        {
            return eventChaper.GetCurrentPage();
        }

        public EventPage FindLastEventPage()
        {
            return eventChaper.FindLastPage();
        }

        public EventCut FindLastEventCut()
        {
            // Returns the cut picked on the previous page. On a chapter's first page there is no
            // previous page, so this returns null even right after the prior chapter's boss duel.
            EventPage last = FindLastEventPage();
            if (last != null)
            {
                return last.SelectedEventCut;
            }
            else
            {
                return null;
            }
        }

        public string[] GetRevisableCardNames()
        {
            // Passes the current deck as the exclusion list, so offers avoid cards already in the
            // deck.
            return cardDispensor.Dispense(UserStatus.DeckInfo.Cards);
        }


        public class SelectDeck : MessageBase
        {
            public DeckInfo DeckInfo;
        }

        public class AddCard : MessageBase
        {
            public CardInfo CardInfo;
        }

        public class TradeCard : MessageBase
        {
            public CardInfo BeforeCardInfo;
            public CardInfo AfterCardInfo;
        }

        public class HealLeaderHp : MessageBase
        {
            public int Heal;
        }

        public class DamageLeaderHp : MessageBase
        {
            public int Damage;
        }

        [Handler]
        private void OnHandle(SelectDeck msg)
        {
            UserStatus.SetDeckInfo(msg.DeckInfo);
        }

        [Handler]
        private void OnHandle(AddCard msg)
        {
            // Appends directly to the deck's card list, with no check for duplicates.
            UserStatus.DeckInfo.Cards.Add(msg.CardInfo);
        }

        [Handler]
        private void OnHandle(TradeCard msg)
        {
            UserStatus.ReplaceCard(msg.BeforeCardInfo, msg.AfterCardInfo);
        }

        [Handler]
        private void OnHandle(HealLeaderHp msg)
        {
            // Healing goes through ProcessPowers, so held power-ups may alter the AddHp power
            // before it applies.
            UserStatus.ProcessPowers(new AddHp(msg.Heal));
        }

        [Handler]
        private void OnHandle(DamageLeaderHp msg)
        {
            // Damage skips the power-up chain, and SetHp only caps at MaxHp, so HP can drop below
            // zero here.
            UserStatus.SetHp(UserStatus.Hp - msg.Damage);
        }

        // 지도로 돌아올 때마다 다음 쪽을 폅니다. 대전에서 졌으면(IsReset) 처음 덱과 체력으로 다시 시작합니다
        [Handler]
        private void OnHandle(MVStateModule.SwitchToRoguelike msg)
        {
            // A reset rebuilds the deck, the power-up pool, the chapter and the status, but keeps
            // cardDispensor and its rarity dice.
            if (msg.IsReset)
            {
                DeckInfo deckInfo;
                InitializeDeck(out deckInfo);
                PowerUpBase defaultPowerUp;
                InitializePowerUp(out powerUpDispensor, out defaultPowerUp);
                eventChaper = new EventChapter(false, powerUpDispensor);
                UserStatus = new RoguelikeUserStatus(DEFAULT_HP, deckInfo, defaultPowerUp);
            }

            // Runs on every switch, so each return to the map opens the next page; after a reset,
            // that is page #1 of a fresh chapter.
            SetupNextEventPage();
        }

        [Handler]
        private void OnHandle(ReviseDeckPopup.OpenMessage msg)
        {
            // The popup is created under the modal module's user layer and receives this module
            // plus whether the revision is a duel reward.
            var prefab = IxmeZa.BundleResources.Load<ReviseDeckPopup>("Prefabs/UI/ReviseDeckPopup");
            var popup = UnityEngine.Object.Instantiate(prefab, GameSystem.FindModule<ClientMV.UI.Modal.ModalModule>().UserCustomLayer.transform);
            popup.Initialize(this, msg.IsDuelReward);
            popup.Open();
        }
    }
}

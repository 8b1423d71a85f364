/*
 * Plays a congratulations popup in one of two layouts. The Medal layout maps a tier name to one of
 * five timeline assets and a color option, then fills the medal, its description and a glow
 * material built from the medal icon. The Text layout picks promotion texts by duel type and plays
 * the arena timeline with the "Gold" color option. In both, the tier string is inserted into the
 * current texts as format argument {0}. The reward button plays a sound and quick-closes, plus an
 * optional extra callback.
 */
using System;
using System.Collections.Generic;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Playables;
using ClientMV.Sound;
using ClientMV.Localization;
using ClientMV.Presentation;
using ClientMV.UI.StateSelector;
using EvtaRel.Duel;

namespace ClientMV.UI.Modal
{
    public class CongratulationsPopup : BasePopup
    {
        public enum CongraturationType
        {
            Medal,
            Text
        }
        
        /// <summary>
        /// The layout selector and the timeline director both sit on the popup's own root object.
        /// </summary>
        [SceneObject( "./" ) ]
        StateSelector_V3 typeSelector;

        [SceneObject( "./" ) ]
        PlayableDirector playableDirector;

        [SceneObject( "./Button_GetRewards" ) ]
        Button rewardButton;
        
        [SceneObject( "./Button_GetRewards/Text" ) ]
        Text rewardButtonText;
        
        [SceneObject( "./TextTypeGroup/DescriptionText" ) ]
        Text t_DescText;

        [SceneObject( "./TextTypeGroup/ArenaText" ) ]
        Text t_ArenaText;

        [SceneObject( "./MedalTypeGroup/DescriptionText" ) ]
        Text m_DescText;

        [SceneObject( "./MedalTypeGroup/Fx_MedalGlow" ) ]
        Renderer m_Fx_MedalGlow;

        [SceneObject( "./MedalTypeGroup/Medal/Medal_V2" ) ]
        StateSelector_V3 m_MedalSelector;

        [SceneObject( "./MedalTypeGroup/Medal/Medal_V2/Icon" ) ]
        Image m_Icon;
        
        [SerializeField] PlayableAsset arenaTier = null;
        /// <summary>
        /// Indexed 0 to 4 by the tierIndexDictionary values, so it needs at least five entries.
        /// </summary>
        [SerializeField] List<PlayableAsset> challengeTier = new List<PlayableAsset>();
        
        /// <summary>
        /// Maps tier names, with or without a numeric suffix, to a tier index: Bronze 0, Silver 1,
        /// Gold 2, Platinum 3, Top 4.
        /// </summary>
        static readonly Dictionary<string, int> tierIndexDictionary = new Dictionary<string, int>(20)
        {
            { "Bronze", 0 },
            { "Bronze1", 0 },
            { "Bronze2", 0 },
            { "Bronze3", 0 },
            { "Silver", 1 },
            { "Silver1", 1 },
            { "Silver2", 1 },
            { "Silver3", 1 },
            { "Gold", 2 },
            { "Gold1", 2 },
            { "Gold2", 2 },
            { "Gold3", 2 },
            { "Platinum", 3 },
            { "Platinum1", 3 },
            { "Platinum2", 3 },
            { "Platinum3", 3 },
            { "Top", 4 },
            { "Top1", 4 },
            { "Top3", 4 },
            { "Top10", 4 }
        };

        protected override void Awake()
        {
            base.Awake();
            rewardButton.onClick.AddListener( () =>
            {
                SoundModule.PlayUISound( UISound.Confirm, gameObject );
                Debug.Log("click");
                QuickClose();
            } );
        }

        public void Initialize( CongraturationType type, DuelType duelType, string tier, Action onClose = null, Action onClickReward = null )
        {
            // A null onClose adds nothing to the event.
            OnClose += onClose;
            if ( onClickReward is not null )
            {
                rewardButtonText.SetTextTranslator( "Text/Button/RewardReceive" );
                // Added after the Awake listener, so on each click it runs after the sound and
                // QuickClose.
                rewardButton.onClick.AddListener( () =>
                {
                    onClickReward();
                } );
            }
            else
            {
                rewardButtonText.SetTextTranslator( "Text/Button/Confirm" );
            }

            switch( type )
            {
                case CongraturationType.Medal:
                    PlayableAsset playableAsset = null;
                    var optionType = string.Empty;
                    // Example: "Silver2" gives index 1, so challengeTier[1] plays with color
                    // option "Silver"; the even indices 0, 2 and 4 use "Gold".
                    if (tier != null &&
                        tierIndexDictionary.TryGetValue(tier, out int index))
                    {
                        switch (index)
                        {
                            case 0:
                                playableAsset = challengeTier[0];
                                optionType = "Gold";
                                break;
                            case 1:
                                playableAsset = challengeTier[1];
                                optionType = "Silver";
                                break;
                            case 2:
                                playableAsset = challengeTier[2];
                                optionType = "Gold";
                                break;
                            case 3:
                                playableAsset = challengeTier[3];
                                optionType = "Silver";
                                break;
                            case 4:
                                playableAsset = challengeTier[4];
                                optionType = "Gold";
                                break;
                        }
                    }
                    else
                    {
                        // An unknown or null tier falls back to the first timeline and keeps
                        // optionType at its initial value.
                        playableAsset = challengeTier[0];
                    }
                    
                    typeSelector.Set( "MedalType" );
                    m_MedalSelector.Set( tier );
                    // The label's current content is used as the format string, with
                    // KoreanFormatter.CurrentInfo as provider and the tier as argument {0}.
                    m_DescText.CheckDefaultFont().text = string.Format( KoreanFormatter.CurrentInfo, m_DescText.text, tier );
                    var renderer = m_Fx_MedalGlow;
                    // A new material copied from the glow renderer's material gets the icon
                    // sprite's texture, read after m_MedalSelector.Set(tier) has run, and then
                    // replaces the renderer's material.
                    var material = new Material( m_Fx_MedalGlow.material );
                    material.mainTexture = m_Icon.sprite.texture;
                    renderer.material = material;
                    playableDirector.Play( playableAsset );
                    ColorSelector.Set( gameObject, optionType );
                break;

                case CongraturationType.Text:
                    typeSelector.Set( "TextType" );
                    // Blitz modes and RankingPVE get their own promotion texts; any other duel
                    // type keeps the texts already on the labels.
                    if ( duelType.IsBlitzMode() )
                    {
                        t_ArenaText.SetTextTranslator( "Text/PromotePopup/5" );
                        t_DescText.SetTextTranslator( "Text/PromotePopup/4" );
                    }
                    else if ( duelType == DuelType.RankingPVE )
                    {
                        t_ArenaText.SetTextTranslator( "Text/PromotePopup/3" );
                        t_DescText.SetTextTranslator( "Text/PromotePopup/2" );
                    }
                    // Both labels are then formatted with the tier as {0}, whichever text they
                    // hold.
                    t_ArenaText.CheckDefaultFont().text = string.Format( KoreanFormatter.CurrentInfo, t_ArenaText.text, tier );
                    t_DescText.CheckDefaultFont().text = string.Format( KoreanFormatter.CurrentInfo, t_DescText.text, tier );
                    playableDirector.Play( arenaTier );
                    ColorSelector.Set( gameObject, "Gold" );
                break;
            }
        }
    }
}

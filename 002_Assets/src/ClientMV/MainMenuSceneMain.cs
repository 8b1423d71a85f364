/*
 * When the main menu scene wakes, fills its background image, area title and description from the
 * stage that campaign progress points to next. The text fields get translation keys, not final
 * strings.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.Data;
using IxmeZa;
using Silvervine.Client;

namespace ClientMV
{
    public class MainMenuSceneMain : MonoBehaviour
    {
        private void Awake()
        {
            InitBG();
        }

        private void InitBG()
        {
            var dataRepo = Data.DB.CampaignStageDataManager;
            // Progress must be loaded first so the succeeding stage ID reflects the saved state.
            dataRepo.LoadProgress();
            // Indexing the table directly requires the returned ID to exist in it.
            var stageData = dataRepo.stageDataTable[dataRepo.GetSucceedingStageID()];

            #region Visual
            //background image
            var backImage = Melvezo.GameObjectEx.Find<Image>("MissionMenuPage/Background/Image");
            var backPath = stageData.MainImagePath;
            // The path comes from the stage data and is loaded from bundled resources.
            var backSprite = BundleResources.Load<Sprite>(backPath);
            backImage.sprite = backSprite;

            //areaText
            var titleText = Melvezo.GameObjectEx.Find<Text>("MissionMenuPage/CampaignModeMenu/AreaText");
            var descText = Melvezo.GameObjectEx.Find<Text>("MissionMenuPage/CampaignModeMenu/DescText");
            //missionArea title
            titleText.SetTextTranslator(stageData.MainTitleKey);
            //missionDesc describtion
            descText.SetTextTranslator(stageData.MainTextKey);
            #endregion
        }
    }
}

/*
 * Creates one synergy filter toggle per synergy sprite. Each toggle is a clone of the ToggleNone
 * template placed under the toggle group, with its Icon_Synergy image set to that sprite. The
 * group reports the Synergy filter type.
 */
using static ClientMV.Data.DB;
using EvtaRel;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.DeckEditor
{
    public class CardFilterSynergyGroup : CardFilterGroup
    {
        [SceneObject("./ToggleGroup")] private Transform toggleGroup;
        [SceneObject("./ToggleNone")] private GameObject toggleNone;

        public override FilterType FilterType
        {
            get { return FilterType.Synergy; }
        }

        protected override void CreateToggles()
        {
            var sprites = SynergyIconDataRepository.GetAllSynergySprite();
            for (var i = 0; i < sprites.Count; i++)
            {
                // The template itself is left untouched; each clone is parented under toggleGroup
                // in sprite order.
                var newSynergyToggle =
                    Instantiate(toggleNone, toggleGroup);
                var newImage = newSynergyToggle.FindChildByName<Image>("Icon_Synergy");
                newImage.sprite = sprites[i];
            }
        }
    }
}

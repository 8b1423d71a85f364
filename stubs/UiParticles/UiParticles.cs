// Stands in for UiParticles (UiParticles.UiParticles): a UI graphic that draws the particle system beside it;
// callers use only what every UI graphic has (material, canvas, raycastTarget).
using UnityEngine.UI;

namespace UiParticles
{
    public class UiParticles : MaskableGraphic
    {
    }
}

/*
 * Queues one floating text effect over the given card at the shot's current duration, with the
 * text passed through unchanged.
 */
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    class ShowCharacterTextShot : PresentationShotBase
    {
        public ShowCharacterTextShot(int cardID, string text)
        {
            messages.Add(duration, new SetCharacterFloatingEffectMessage
            {
                CardID = cardID,
                Text = text
            });
        }
    }
}

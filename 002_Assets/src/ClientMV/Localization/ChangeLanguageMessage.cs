/*
 * Message that carries the newly selected language to its handlers.
 */
namespace ClientMV.Localization {
    using Melvezo;

    public class ChangeLanguageMessage : MessageBase {
        public Language language;
    }
}

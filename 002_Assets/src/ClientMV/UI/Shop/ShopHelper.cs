/*
 * Country checks for the shop. Japan holds when ToyModule reports JP or the InJapan config flag is
 * true. Korea holds when ToyModule reports KR or the code runs in the Unity editor. A missing
 * ToyModule falls through to the second check.
 */
using Melvezo;
using DrasaBex;

namespace ClientMV.UI.Shop
{
    internal static class ShopHelper
    {
        public static bool IsJapan()
        {
            ToyModule toyModule = GameSystem.FindModule<ToyModule>();

            if (toyModule != null && toyModule.Country == WELVIVIK.NPCountry.JP)
            {
                return true;
            }

            if (GameSystem.Config.GetBool("InJapan", false))
            {
                return true;
            }

            return false;
        }

        public static bool IsKorea()
        {
            ToyModule toyModule = GameSystem.FindModule<ToyModule>();

            if (toyModule != null && toyModule.Country == WELVIVIK.NPCountry.KR)
            {
                return true;
            }

            if (UnityPlatform.IsEditor)
            {
                return true;
            }

            return false;
        }
    }
}

/*
 * Maps between DOTween's Ease names, which put the direction first (InOutQuad), and
 * Easing.Equation names, which put it last (QuadInOut). It does this by moving the direction word
 * within the enum's name string and parsing the result; Enum.Parse throws when no member matches.
 */
using Melvezo;
using static Melvezo.Easing;
using System;
using UnityEngine;


namespace IxmeZa
{
    public static class EasingEnumConverter
    {
        private static readonly string IN_OUT = "InOut";
        private static readonly string OUT_IN = "OutIn";
        private static readonly string IN = "In";
        private static readonly string OUT = "Out";

        /// <summary>
        /// InOut is tested before In because every InOut name also starts with In; names with no
        /// direction prefix, such as Linear, reach Enum.Parse unchanged.
        /// </summary>
        public static Equation DOTweenToEasing(DG.Tweening.Ease ease)
        {
            if (ease == DG.Tweening.Ease.Unset 
                || ease.ToString().Contains("Flash")
                || ease.ToString().Contains("Internal"))
            {
                throw new Exception("사용하지 않기로 규약한 easing에 대한 변환을 요청하였습니다. Unset / Flash / Internal은 사용하지 말아주세요");
            }

            var easeString = ease.ToString();
            if (easeString.StartsWith(IN_OUT))
            {
                easeString = easeString.RemovePrefix(IN_OUT);
                easeString = easeString + IN_OUT;
            }
            else if (easeString.StartsWith(IN))
            {
                easeString = easeString.RemovePrefix(IN);
                easeString = easeString + IN;
            }
            else if (easeString.StartsWith(OUT))
            {
                easeString = easeString.RemovePrefix(OUT);
                easeString = easeString + OUT;
            }

            return (Equation)Enum.Parse(typeof(Equation), easeString);
        }

        public static DG.Tweening.Ease EasingToDOTween(Equation ease)
        {
            var easeString = ease.ToString();

            // Suffix order matters: InOut must precede Out, and OutIn must precede In, since those
            // longer suffixes end with the shorter ones. An OutIn name is looked up in
            // DG.Tweening.Ease with OutIn moved to the front.
            if (easeString.EndsWith(IN_OUT))
            {
                easeString = easeString.RemoveSuffix(IN_OUT);
                easeString = IN_OUT + easeString;
            }
            else if (easeString.EndsWith(OUT_IN))
            {
                easeString = easeString.RemoveSuffix(OUT_IN);
                easeString = OUT_IN + easeString;
            }
            else if (easeString.EndsWith(IN))
            {
                easeString = easeString.RemoveSuffix(IN);
                easeString = IN + easeString;
            }
            else if (easeString.EndsWith(OUT))
            {
                easeString = easeString.RemoveSuffix(OUT);
                easeString = OUT + easeString;
            }

            return (DG.Tweening.Ease)Enum.Parse(typeof(DG.Tweening.Ease), easeString);
        }
    }
}

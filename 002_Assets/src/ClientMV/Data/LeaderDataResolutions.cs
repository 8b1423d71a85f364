using System;
using System.Collections.Generic;
using UnityEngine;
using Melvezo;

namespace ClientMV.Data
{

    /// <summary>
    /// Maps a screen aspect ratio (width / height) to one of the fixed ScreenResolution layouts.
    /// </summary>
    public class LeaderDataResolutions
    {
        private enum ResolutionSearchProtocol
        {
            All,
            Wider,
            Narrower
        }
        public enum ScreenResolution
        {
            Res_Properly = 0,
            Res_9X16,
            Res_9X18,
            Res_3X4
        }

        private delegate bool SearchBehaviour(float resolution, float comparetTo, float closest);
        /// <summary>
        /// Indexed by (int)ScreenResolution, so its order and count must match the enum. Entry 0
        /// belongs to Res_Properly and is never searched. 0.5625 = 9/16, 0.5 = 9/18 and 0.75 = 3/4.
        /// </summary>
        private List<float> aspectRatios = new List<float>() { 0.0f, 0.5625f, 0.5f, 0.75f };

        public LeaderDataResolutions()
        {

        }

        /// <summary>
        /// LeaderOffsetData에서 표시하는 해상도의 개수를 반환합니다.
        /// </summary>
        /// <returns>LeaderOffsetData에서 표시하는 해상도의 개수</returns>
        public int GetNumResolutions()
        {
            // Res_Properly is counted, so this returns 4 while only 3 entries are candidates.
            return Enum.GetNames(typeof(ScreenResolution)).Length;
        }

        /// <summary>
        /// 현재 기기의 화면의 종횡비를 반환합니다.
        /// </summary>
        /// <returns>현재 기기 화면의 종횡비</returns>
        public float GetDeviceAspectRatio()
        {
            float deviceRatio = (float)Screen.width / Screen.height;
            // Camera.main.aspect wins when a main camera exists. The screen ratio is used only
            // when there is none.
            return Camera.main == null ? deviceRatio : Camera.main.aspect;
        }

        public float GetAspectRatio(ScreenResolution resolution)
        {
            int resValue = (int)resolution;
            // An enum value without a matching list entry throws ArgumentOutOfRangeException.
            return aspectRatios[resValue];
        }

        private bool GetClosestResolution(float aspectRatio, out ScreenResolution result,
            ResolutionSearchProtocol protocol = ResolutionSearchProtocol.All)
        {
            SearchBehaviour searchBehaviour = GetSearchBehaviour(protocol);
            ScreenResolution res = ScreenResolution.Res_Properly;
            int numResolutions = GetNumResolutions();
            // Starts larger than any real difference, so the first candidate that passes the
            // filter is accepted.
            float closestRes = 100.0f;

            // 1번 반복부터는 Res_9x16을 탐색함
            for (int i = 1; i < numResolutions; i++)
            {
                ScreenResolution currTry = ((ScreenResolution)i);
                float currAspectRatio = GetAspectRatio(currTry);
                // The behaviours compare with strict less-than, so on a tie the earlier enum value
                // is kept.
                if (true == searchBehaviour(currAspectRatio, aspectRatio, closestRes))
                {
                    closestRes = Math.Abs(currAspectRatio - aspectRatio);
                    res = currTry;
                }
            }

            result = res;

            // Res_Properly here means no candidate passed the filter.
            return (result == ScreenResolution.Res_Properly ? false : true);
        }

        private SearchBehaviour GetSearchBehaviour(ResolutionSearchProtocol protocol)
        {
            switch (protocol)
            {
                case ResolutionSearchProtocol.Wider:
                    return (SearchBehaviour)((float res, float compRes, float closest) =>
                    {
                        // Equal ratios pass this check, so an exact match counts as wider with a
                        // difference of 0.
                        if (res < compRes) return false;
                        float aspectDiff = Math.Abs(res - compRes);
                        return (aspectDiff < closest);
                    });
                case ResolutionSearchProtocol.Narrower:
                    return (SearchBehaviour)((float res, float compRes, float closest) =>
                    {
                        if (res > compRes) return false;
                        float aspectDiff = Math.Abs(res - compRes);
                        return (aspectDiff < closest);
                    });
                default:
                    return (SearchBehaviour)((float res, float compRes, float closest) =>
                    {
                        float aspectDiff = Math.Abs(res - compRes);
                        return (aspectDiff < closest);
                    });
            }
        }

        /// <summary>
        /// ScreenResolution enum 중에서 주어진 종횡비보다 가로가 넓은 것 중 종횡비가 가장 비슷한 것을 찾아 반환합니다.
        /// 주어진 종횡비보다 가로가 넓은 것이 없을 경우 종횡비가 가장 비슷한 것을 반환합니다.
        /// </summary>
        /// <param name="aspectRatio">화면의 종횡비</param>
        /// <returns>주어진 화면의 종횡비에 가장 가까운 ScreenResolution Enum 값</returns>
        public ScreenResolution GetClosestWiderResolution(float aspectRatio)
        {
            ScreenResolution res;
            // For 0.6, Wider gives Res_3X4 because only 0.75 is at least 0.6. Narrower gives
            // Res_9X16 because 0.0375 beats 0.1. The All pass fails only when no difference is
            // below 100, for example with a NaN ratio, and then Res_9X16 is returned.
            if (!GetClosestResolution(aspectRatio, out res, ResolutionSearchProtocol.Wider))
                if (!GetClosestResolution(aspectRatio, out res, ResolutionSearchProtocol.All))
                    return ScreenResolution.Res_9X16;
            return res;
        }

        /// <summary>
        /// ScreenResolution enum 중에서 주어진 종횡비보다 가로가 좁은 것 중 종횡비가 가장 비슷한 것을 찾아 반환합니다.
        /// 주어진 종횡비보다 가로가 좁은 것이 없을 경우 종횡비가 가장 비슷한 것을 반환합니다.
        /// </summary>
        /// <param name="aspectRatio">화면의 종횡비</param>
        /// <returns>주어진 화면의 종횡비에 가장 가까운 ScreenResolution Enum 값</returns>
        public ScreenResolution GetClosestNarrowerResolution(float aspectRatio)
        {
            ScreenResolution res;
            if (!GetClosestResolution(aspectRatio, out res, ResolutionSearchProtocol.Narrower))
                if (!GetClosestResolution(aspectRatio, out res, ResolutionSearchProtocol.All))
                        return ScreenResolution.Res_9X16;
            return res;
        }
    }
}

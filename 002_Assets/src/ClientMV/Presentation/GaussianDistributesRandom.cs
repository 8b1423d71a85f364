using System;

namespace ClientMV.Presentation
{
    /// <summary>
    /// 정규분포(가우스)를 따르는 난수
    /// </summary>
    public static class GaussianDistributesRandom
    {
        /// <summary>
        /// 평균 mean, 표준편차 standardDeviation 인 정규분포의 값 하나 (Box-Muller 변환)
        /// </summary>
        public static double NextGaussian(Random random, double mean, double standardDeviation)
        {
            var u1 = 1.0 - random.NextDouble();
            var u2 = random.NextDouble();
            var standardNormal = Math.Sqrt(-2.0 * Math.Log(u1)) * Math.Sin(2.0 * Math.PI * u2);
            return mean + standardDeviation * standardNormal;
        }
    }
}

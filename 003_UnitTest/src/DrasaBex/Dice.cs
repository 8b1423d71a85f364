using System;
using System.Collections.Generic;

namespace DrasaBex
{
    /// <summary>
    /// Throw and ThrowCoin behave the same. NextDouble is in [0, 1), so a prob of 0 or less never
    /// wins and a prob of 1 or more always wins.
    /// </summary>
    public static class NonUniformCoin
    {
        /// <summary>
        /// 불공정한 주사위/동전 던지기
        /// </summary>
        /// <param name="prob">당첨되는 확률. 0.0 ~ 1.0</param>
        static public bool Throw(System.Random rnd, double prob)
        {
            return rnd.NextDouble() < prob;
        }

        /// <summary>
        /// This extension form is what RandomCombination.Pick calls.
        /// </summary>
        static public bool ThrowCoin(this System.Random rnd, double prob)
        {
            return rnd.NextDouble() < prob;
        }
    }

    struct DiceEntry<Prob, T>
    {
        public Prob Probability;
        public T Value;

        public DiceEntry(Prob prob, T value)
        {
            this.Probability = prob;
            this.Value = value;
        }
    }

    /// <summary>
    /// 확률 테이블을 만들어 확률 테이블에 의한 추상 2원 다이스 굴림
    /// </summary>
    public class NonUniformDice<T>
    {
        /// <summary>
        /// This is the sum of the stored weights. Roll needs it above zero, which Valid reports.
        /// </summary>
        int total = 0; // dice
        List<DiceEntry<int, T>> table = new List<DiceEntry<int, T>>();

        /// <summary>
        /// 비정상으로 초기화되면 다이스를 굴릴 수 없다.
        /// </summary>
        public NonUniformDice()
        {
        }

        public bool Valid
        {
            get
            {
                return this.total > 0;
            }
        }
        
        /// <summary>
        /// List내 요소로부터 확률을 도출하는 생성자
        /// </summary>
        /// <param name="getProb">항목의 확률을 구하는 함수</param>
        public NonUniformDice(IList<T> list, Func<T, int> getProb)
        {
            foreach (T item in list)
            {
                this.Add(getProb(item), item);
            }
        }

        public NonUniformDice<T> Add(int relationalProb, T val)
        {
            if (relationalProb < 0)
            {
                throw new ArgumentOutOfRangeException("relationalProb", "확률은 음수가 아니어야 합니다.");
            }

            // A zero weight is not stored at all, so that value can never be rolled. A dice built
            // only from zero weights stays not Valid.
            if (relationalProb > 0)
            {
                this.table.Add(new DiceEntry<int, T>(relationalProb, val));
                this.total += relationalProb;
            }

            // Two positive ints can only wrap to a negative sum, so a total that is not positive
            // here means the sum overflowed.
            if (relationalProb > 0 && this.total <= 0)
            {
                throw new OverflowException("확률의 총합이 양수가 아닙니다.");
            }

            return this;
        }

        /// <summary>
        /// 다이스를 굴린다.
        /// </summary>
        public T Roll(System.Random rnd)
        {
            if (this.total <= 0)
            {
                throw new InvalidOperationException("확률의 총합은 양수여야 합니다.");
            }

            // Next gives 0 to total-1. With weights 2 and 3, a dice of 0-1 picks the first entry
            // and 2-4 picks the second.
            int dice = rnd.Next(0, this.total);

            int probAcc = 0;
            foreach (var e in this.table)
            {
                probAcc += e.Probability;
                if (dice < probAcc)
                {
                    return e.Value;
                }
            }

            throw new NotSupportedException();						// bad code
        }
    }

    /// <summary>
    /// floating ponit 버전
    /// </summary>
    public class NonUniformDiceFP<T>
    {
        double total = 0; // dice
        List<DiceEntry<double, T>> table = new List<DiceEntry<double, T>>();

        /// <summary>
        /// 비정상으로 초기화되면 다이스를 굴릴 수 없다.
        /// </summary>
        public NonUniformDiceFP()
        {
        }

        public bool Valid
        {
            get
            {
                return this.total > 0;
            }
        }
        
        /// <summary>
        /// List내 요소로부터 확률을 도출하는 생성자
        /// </summary>
        /// <param name="getProb">항목의 확률을 구하는 함수</param>
        public NonUniformDiceFP(IList<T> list, Func<T, double> getProb)
        {
            foreach (T item in list)
            {
                this.Add(getProb(item), item);
            }
        }

        public NonUniformDiceFP<T> Add(double relationalProb, T val)
        {
            if (relationalProb < 0)
            {
                throw new ArgumentOutOfRangeException("relationalProb", "확률은 음수가 아니어야 합니다.");
            }

            if (relationalProb > 0)
            {
                this.table.Add(new DiceEntry<double, T>(relationalProb, val));
                this.total += relationalProb;
            }

            // 퍼센트의 합이 항상 0보다 커야한다는 보장은 부동소수점 방식이므로 없다.

            return this;
        }

        /// <summary>
        /// 다이스를 굴린다.
        /// </summary>
        public T Roll(System.Random rnd)
        {
            if (total <= 0.0)
            {
                throw new InvalidOperationException("확률의 총합은 양수여야 합니다.");
            }
            
            // The dice is in [0, total), so each entry wins in proportion to its weight, as in the
            // int version.
            double dice = rnd.NextDouble() * this.total;

            double probAcc = 0;
            foreach (var e in this.table)
            {
                probAcc += e.Probability;
                if (dice < probAcc)
                {
                    return e.Value;
                }
            }

            return this.table[this.table.Count - 1].Value; // 부동소수점 계산 오차로 제일 큰 숫자만큼 dice 안돌리도록 최후의 루틴
        }
    }

    // http://rosettacode.org/wiki/Knuth%27s_algorithm_S#C.23
    public class RandomCombination
    {
        /// <summary>
        /// 소스 리스트에서 m개의 항목을 추첨합니다.
        /// </summary>
        public static IEnumerable<T> Pick<T>(List<T> source, int m, System.Random rnd)
        {
            int n = source.Count;
            // An m of zero or below yields nothing, because the loop breaks at once.
            if (n < m)
            {
                throw new ArgumentException("리스트 개수보다 리스트로부터 추출하고자 하는 항목의 개수가 더 큽니다.");
            }

            // Each item is taken with chance (still needed) / (still left), which gives exactly m
            // items in source order. With n=5 and m=2, the first item is taken with chance 2/5.
            for (int i = 0, numRemainedInPick = m; i < n; ++i)
            {
                int num = n - i;	// sample에 추출될 수 있는 개수
                int remainedNeeded = numRemainedInPick;
                if (remainedNeeded <= 0)
                {
                    break;
                }

                // Every remaining item must be taken here. The coin's chance would be 1 anyway.
                if (remainedNeeded == num)
                {
                    --numRemainedInPick;
                    yield return source[i];
                }
                else
                {
                    // Select the item with proability (meedNeeded / num)
                    if (rnd.ThrowCoin(/* coin */ (double)remainedNeeded / /* die */ (double)num))
                    {
                        --numRemainedInPick;
                        yield return source[i];
                    }
                }
            }
        }
    }
}

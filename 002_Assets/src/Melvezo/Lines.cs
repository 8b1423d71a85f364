using System;
using System.Collections.Generic;

namespace Melvezo
{
    /// <summary>
    /// 연속된 문자열 객체들을 추가, 제거하는 큐. 최대 Capacity 개수를 관리하고, 제거 시 FindNextLineToRemove()로 관리 요청.
    /// </summary>
    public class Lines<T>
    {
        public const int DEFAULT_CAPACITY = 1000;

        #region Properties
        public int Capacity { get; private set; }
        public int Count { get; private set; }
        public bool IsFull { get { return Count == Capacity; } }

        // Enumerables
        public IEnumerable<T> EveryLines
        {
            get
            {
                for (int i = 0; i < Count; i++)
                {
                    // Logical index 0 is always the oldest line. cursorPos stays 0 until the
                    // buffer is full, then marks the oldest slot. With Capacity 3, appending
                    // a,b,c,d stores [d,b,c] with cursorPos 1, so the lines run b,c,d.
                    yield return lines[(cursorPos + i) % Capacity];
                }
            }
        }
        #endregion

        public Lines(int capacity)
        {
            if (capacity <= 0)
                throw new Exception("Lines.Lines(): Capacity shoud be >= 0: " + capacity);

            Capacity = capacity;
            lines = new List<T>(Capacity);
            // Append writes by index, so the list must already hold Capacity slots; Clear refills
            // for the same reason.
            lines.Fill<T>(Capacity);
        }

        public void Append(T line)
        {
            if (Count < Capacity)
            {
                lines[Count] = line;
                ++Count;
            }
            else
            {
                // When full, the oldest line is overwritten and the cursor moves on to the next
                // oldest.
                lines[cursorPos] = line;
                cursorPos = (cursorPos + 1) % Capacity;
            }
        }

        public void Clear()
        {
            lines.Clear();
            lines.Fill<T>(Capacity);
            Count = 0;
            cursorPos = 0;
        }

        public T GetLine(int index)
        {
            return lines[(cursorPos + index) % Capacity];
        }

        public T GetLatestLine(int index)
        {
            // Index 0 gives the newest line.
            return GetLine(Count - 1 - index);
        }

        /// <summary>
        /// 큐의 크기를 리사이즈한다. 량이 증가하면 기본값으로 채워지며, 량이 감소하면, 잘린다.
        /// 데이터는 리사이즈 전/후의 범위 내에서는, 리사이즈 전의 순서로 보장된다.
        /// </summary>
        public void Resize(int newSize)
        {
            if (newSize == Capacity)
                return;

            var newLines = new List<T>(newSize);
            newLines.Fill<T>(newSize);

            // Lines are copied oldest first, so shrinking keeps the oldest newSize lines and drops
            // the newest.
            int newCount = Math.Min(Count, newSize);
            for (int i = 0; i < newCount; i++)
            {
                newLines[i] = GetLine(i);
            }

            lines = newLines;
            Capacity = newSize;
            Count = newCount;
            cursorPos = 0;  // 커서를 맨 앞으로 옮김.
        }

        /// <summary>
        /// 다음 Append가 발생한다면, 삭제가 발생할 원소를 리턴.
        /// </summary>
        /// <returns>default(T), if Count &lt; Capacity</returns>
        public T FindNextLineToRemove()
        {
            if (Count < Capacity)
                return default(T);

            return lines[cursorPos];
        }

        public T this[int index]
        {
            get { return lines[(cursorPos + index) % Capacity]; }
            set { lines[(cursorPos + index) % Capacity] = value; }
        }

        #region privates

        List<T> lines;
     
        int cursorPos = 0;

        #endregion // privates
    }
}

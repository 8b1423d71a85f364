/*
 * Packs several small unsigned values and flags into one int, each addressed by a starting bit
 * index and a width in bits. Get and Set build their mask from MASKS[count] shifted left by index,
 * while GetBit and SetBit work on a single bit.
 */
namespace Melvezo
{
    /// <summary>
    /// 대략 최대 30bit의 정수를 필드로 담아서 쪼개서 쓰는 자료구조.
    /// 값 타입으로 사용할 것이므로, ToString() 같은 건 제공하지 않음.
    /// </summary>
    public struct PackedInt
    {
        public PackedInt(int field)
        {
            Field = field;
        }

        public int Get(int index, int count)
        {
            // count must be 0 to 32 to index MASKS. Example: Field=176 (binary 10110000),
            // Get(4,4): mask is 15<<4=240, 176&240=176, shifted down by 4 gives 11.
            var mask = MASKS[count] << index;
            var fieldValue = Field & mask;
            // The unsigned shift keeps the sign bit from spreading down when the read range
            // includes bit 31.
            return (int)((uint)fieldValue >> index);
        }

        public void Set(int index, int count, int value)
        {
            var mask = MASKS[count] << index;
            // Bits of value above count are cut off by the mask, so Set(0,3,9) stores 1 and leaves
            // the other bits of Field unchanged.
            Field = (Field & ~mask) | ((value << index) & mask);
        }

        public bool GetBit(int index)
        {
            var mask = (1 << index);
            var fieldValue = (Field & mask);
            return fieldValue != 0;
        }

        public void SetBit(int index, bool value)
        {
            // (byte)value: 0 or 1
            var mask = ~(1 << index);
            var boolValue = value ? 1 : 0;
            // Clears the bit at index, then ORs in 0 or 1 at that position.
            Field = (Field & mask) | (boolValue << index);
        }

        public bool this[int index]
        {
            get { return GetBit(index); }
            set { SetBit(index, value); }
        }

        public int this[int index, int count]
        {
            get { return Get(index, count); }
            set { Set(index, count, value); }
        }

        /// <summary>
        /// Get/Set에서 count를 인덱스로 쓰는 마스크 테이블.
        /// </summary>
        public readonly static int[] MASKS = new int[]
        {
            0, 1, 3, 7, 15, 31, 63, 127, 255, 511, 1023,
            2047, 4095, 8191, 16383, 32767, 65535, 131071, 262143, 524287, 1048575, 2097151, 4194303,
            8388607, 16777215, 33554431, 67108863, 134217727, 268435455, 536870911, 1073741823, 2147483647, -1
        };
        public int Field;
    }
}

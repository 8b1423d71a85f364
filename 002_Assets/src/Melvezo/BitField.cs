using UnityEngine;


namespace Melvezo
{
    // 내부적으로 32비트 단위로 관리하며 인덱서에서 사용하는 인덱스는 비트 단위 인덱스를 사용한다
    public class BitField
    {
        /// <summary>
        /// Bit i lives in pack i &gt;&gt; 5 under mask HIGH_BIT &gt;&gt; (i &amp; 31), so bit 0 is
        /// the most significant bit of pack 0. Example: bit 37 is pack 1, mask 0x04000000.
        /// </summary>
        public const int   PACK_SIZE    = 32;
        public const int   PACK_SHIFT   = 5;  // 좌우 shift 연산으로 곱하기, 나누기 계산
        public const uint  PACK_MODMASK = PACK_SIZE - 1; // 나머지 연산 대체
        public const uint  FULL_BITS    = 0xffffffff; // 32개 비트가 모두 1인 비트패턴

        private const uint HIGH_BIT     = 0x80000000; // 최상위 비트만 1인 비트패턴

        private int    size; // 비트 단위 크기
        private uint[] bitPacks; // 실제 비트열


        /// <summary>
        /// 생성자
        /// </summary>
        public BitField()
        {
            size     = 0;
            bitPacks = new uint[0];
        }


        /// <summary>
        /// 생성자. 비트 단위 크기
        /// </summary>
        public BitField(int size_)
        {
            Resize(size_);
        }


        /// <summary>
        /// 생성자. BitField를 복제
        /// </summary>
        public BitField(BitField rhs)
        {
            // bitPacks is always null here, so Resize always runs and rhs's packs are copied into
            // a fresh array of the same size.
            if (bitPacks == null || size != rhs.size)
                Resize(rhs.size);

            rhs.bitPacks.CopyTo(bitPacks, 0);
        }


        /// <summary>
        /// 크기 (Bit 단위)
        /// </summary>
        public int BitSize { get { return size; } }


        /// <summary>
        /// 크기 (uint 단위)
        /// </summary>
        public int PackCount { get { return (size + PACK_SIZE - 1) / PACK_SIZE; } }


        /// <summary>
        /// 크기 (Byte 단위
        /// </summary>
        public int ByteCount { get { return (PackCount * PACK_SIZE) / 8; } }


        /// <summary>
        /// 인덱서. 비트 단위 인덱스
        /// </summary>
        public bool this[int index]
        {
            get { return Get(index); }
            set
            {
                // Clears the bit, then ORs it back in only when value is true, without branching
                // on the current state.
                int   packIndex = index >> PACK_SHIFT;
                uint  value32   = bitPacks[packIndex];
                uint  bitMask   = (HIGH_BIT) >> (int)(index & PACK_MODMASK);
                uint  bitResetMask = ~bitMask;
                uint  bitSetMask   = (value) ? uint.MaxValue : 0;

                bitPacks[packIndex] = (value32 & bitResetMask) | (bitSetMask & bitMask);
            }
        }


        /// <summary>
        /// 비트열 읽기 전용
        /// </summary>
        public uint[] Array { get { return bitPacks; } }


        /// <summary>
        /// 크기 재설정
        /// </summary>
        public void Resize(int size_)
        {
            this.size = size_;
            // Allocates a new zeroed array, so existing bits are discarded rather than kept.
            // Example: size 33 gives 2 packs, and ByteCount is 8.
            bitPacks  = new uint[PackCount];
        }


        /// <summary>
        /// 전체 비트 리셋 (0)
        /// </summary>
        public void ResetAll()
        {
            for (int i = bitPacks.Length; --i >= 0;)
                bitPacks[i] = 0;
        }


        /// <summary>
        /// 전체 비트 세팅 (1)
        /// </summary>
        public void SetAll()
        {
            // Also sets the padding bits past BitSize in the last pack.
            for (int i = bitPacks.Length; --i >= 0;)
                bitPacks[i] = FULL_BITS;
        }


        /// <summary>
        /// 비트 읽기
        /// </summary>
        public bool Get(int i)
        {
            uint bits = bitPacks[i >> PACK_SHIFT];
            uint bitPos = HIGH_BIT >> (int)(i & PACK_MODMASK);

            return ((bits & bitPos) != 0);
        }


        /// <summary>
        /// 비트 세트
        /// </summary>
        public void Set(int i)
        {
            uint mask = HIGH_BIT >> (int)(i & PACK_MODMASK);

            bitPacks[i >> PACK_SHIFT] |= mask;
        }


        /// <summary>
        /// 비트 리셋
        /// </summary>
        public void Reset(int i)
        {
            uint mask = HIGH_BIT >> (int)(i & PACK_MODMASK);

            bitPacks[i >> PACK_SHIFT] &= ~mask;
        }


        /// <summary>
        /// 비트 토글. 토클 한 결과가 1이면 true를, 0이면 false를 반환한다
        /// </summary>
        public bool Toggle(int i)
        {
            int  packIndex  = i >> PACK_SHIFT;
            uint mask       = (HIGH_BIT) >> (int)(i & PACK_MODMASK);
            bitPacks[packIndex] ^= mask;

            // Returns the bit's state after the flip.
            return ((bitPacks[packIndex] & mask) != 0);
        }


        /// <summary>
        /// 비트 복사
        /// </summary>
        public bool CopyFrom(BitField rhs)
        {
            // Sizes must match exactly. Otherwise nothing is copied and false is returned.
            if (size != rhs.size)
                return false;
            
            rhs.bitPacks.CopyTo(this.bitPacks, 0);
            return true;
        }


        /// <summary>
        /// result = ~ rhs
        /// </summary>
        public void ResultOfNot(BitField rhs)
        {
            // Loops over this field's pack count, so rhs must have at least as many packs. Padding
            // bits in the last pack are inverted too.
            int len        = PackCount;
            for (var i = 0; i < len; i++)
                bitPacks[i] = ~rhs.bitPacks[i];
        }


        /// <summary>
        /// result = lhs & rhs
        /// </summary>
        public void ResultOfAnd(BitField lhs, BitField rhs)
        {
            // Loops over this field's pack count, so lhs and rhs must each have at least as many
            // packs.
            int len        = PackCount;
            for (var i = 0; i < len; i++)
                bitPacks[i] = lhs.bitPacks[i] & rhs.bitPacks[i];
        }


        /// <summary>
        /// result = lhs | rhs
        /// </summary>
        public void ResultOfOr(BitField lhs, BitField rhs)
        {
            int len        = PackCount;
            for (var i = 0; i < len; i++)
                bitPacks[i] = lhs.bitPacks[i] | rhs.bitPacks[i];
        }


        /// <summary>
        /// result = lhs ^ rhs
        /// </summary>
        public void ResultOfXor(BitField lhs, BitField rhs)
        {
            int len        = PackCount;
            for (var i = 0; i < len; i++)
                bitPacks[i] = lhs.bitPacks[i] ^ rhs.bitPacks[i];
        }



        private int MakeMask(int i)
        {
            return (int)(HIGH_BIT >> i);
        }

    }
}

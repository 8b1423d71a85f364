/*
 * Stores a width-by-height grid of flags in one BitField, row by row, so cell (x, y) is flat bit
 * y*width+x, and forwards single-cell reads and writes to it. Whole-grid NOT/AND/OR/XOR and
 * CopyFrom work pack by pack on grids of equal size. The offset overloads lay a second grid of any
 * size over this one and combine only the overlapping cells. GetBits and SetBits move up to 32
 * cells of a row as one uint with the first cell in the top bit, which ResultOfOr2 and
 * ScanHorizon2 use to work a chunk at a time.
 */
namespace Melvezo
{
    // Multi BitField
    public class BitField2D
    {
        private int       width;
        private int       height;
        /// <summary>
        /// Owns all the cells. Row y occupies flat bits y*width through y*width+width-1, and rows
        /// are not padded to pack boundaries, so a row can start partway through a pack.
        /// </summary>
        private BitField  field;


        /// <summary>
        /// 생성자
        /// </summary>
        public BitField2D(int x, int y)
        {
            width  = x;
            height = y;
            field  = new BitField(BitSize);
        }


        /// <summary>
        /// 생성자
        /// </summary>
        public BitField2D(BitField2D rhs)
        {
            width  = rhs.width;
            height = rhs.height;
            // The BitField copy constructor sizes a new array from rhs and copies the packs into
            // it, so the two grids share no storage.
            field  = new BitField(rhs.field);
        }


        /// <summary>
        /// 크기 X (Bit 단위)
        /// </summary>
        public int Width { get { return width; } }


        /// <summary>
        /// 크기 Y (Bit 단위)
        /// </summary>
        public int Height { get { return height; } }


        /// <summary>
        /// 전체 크기 (Bit 단위)
        /// </summary>
        public PointI AreaSize { get { return new PointI(width, height); } }


        /// <summary>
        /// 전체 크기 (Bit 단위)
        /// </summary>
        public int BitSize { get { return width * height; } }


        /// <summary>
        /// 크기 (uint 단위)
        /// </summary>
        public int PackCount { get { return field.PackCount; } }


        /// <summary>
        /// 크기 (Byte 단위)
        /// </summary>
        public int ByteCount { get { return field.ByteCount; } }


        /// <summary>
        /// 인덱서
        /// </summary>
        public bool this[int x, int y]
        {
            get { return Get(x, y); }
            // Neither x nor y is checked here; an x at or past width lands in the next row instead
            // of failing.
            set { field[y * width + x] = value; }
        }


        /// <summary>
        /// 비트열 Bit 단위 열거용
        /// </summary>
        public uint[] RawArray { get { return field.Array; } }


        /// <summary>
        /// 전체 비트 리셋 (0)
        /// </summary>
        public void ResetAll()
        {
            field.ResetAll();
        }


        /// <summary>
        /// 전체 비트 세팅 (1)
        /// </summary>
        public void SetAll()
        {
            field.SetAll();
        }


        /// <summary>
        /// 비트 읽기
        /// </summary>
        public bool Get(int x, int y)
        {
            return( field.Get(y * width + x) );
        }


        /// <summary>
        /// 비트 세트
        /// </summary>
        public void Set(int x, int y)
        {
            field.Set(y * width + x);
        }


        /// <summary>
        /// 비트 리셋
        /// </summary>
        public void Reset(int x, int y)
        {
            field.Reset(y * width + x);
        }


        /// <summary>
        /// 비트 토글. 토클 한 결과가 1이면 true를, 0이면 false를 반환한다
        /// </summary>
        public bool Toggle(int x, int y)
        {
            return( field.Toggle(y * width + x) );
        }


        /// <summary>
        /// 비트 복사
        /// </summary>
        public bool CopyFrom(BitField2D rhs)
        {
            // Only equal width and height are accepted. Equal bit counts with a different shape,
            // such as 4x8 against 8x4, still return false.
            if (width != rhs.width || height != rhs.height)
                return false;

            field.CopyFrom(rhs.field);

            return true;
        }


        /// <summary>
        /// result = ~ rhs
        /// </summary>
        public void ResultOfNot(BitField2D rhs)
        {
            // The whole-grid operators loop over this grid's pack count and index the operands'
            // packs directly, so each operand needs at least as many packs as this grid.
            field.ResultOfNot(rhs.field);
        }


        /// <summary>
        /// result = lhs & rhs
        /// </summary>
        public void ResultOfAnd(BitField2D lhs, BitField2D rhs)
        {
            field.ResultOfAnd(lhs.field, rhs.field);
        }


        /// <summary>
        /// result = lhs | rhs
        /// </summary>
        public void ResultOfOr(BitField2D lhs, BitField2D rhs)
        {
            field.ResultOfOr(lhs.field, rhs.field);
        }


        /// <summary>
        /// result = lhs ^ rhs
        /// </summary>
        public void ResultOfXor(BitField2D lhs, BitField2D rhs)
        {
            field.ResultOfXor(lhs.field, rhs.field);
        }


        /// <summary>
        /// & 연산 (혼합 크기 사용시)
        /// </summary>
        public void ResultOfAnd(int offsetX, int offsetY, BitField2D rhs)
        {
            // Clips rhs, placed with its origin at (offsetX, offsetY), to this grid. Example:
            // width 10, offsetX -3 and rhs.width 5 give x0 0 and x1 2, with rx starting at 3, so
            // only rhs columns 3 and 4 are used. Cells outside the overlap keep their value.
            int x0 = System.Math.Max( 0,     offsetX );
            int x1 = System.Math.Min( width,  offsetX + rhs.width );
            int y0 = System.Math.Max( 0,      offsetY );
            int y1 = System.Math.Min( height, offsetY + rhs.height );

            // ry is set once from y0 and then steps with y. An empty overlap (y1 <= y0 or x1 <=
            // x0) leaves the loops with no work.
            for (int y = y0, ry = y - offsetY; y < y1; ++y, ++ry)
            {
                for (int x = x0, rx = x - offsetX; x < x1; ++x, ++rx)
                {
                    field[y * width + x] = field[y * width + x] & rhs.field[ry * rhs.width + rx];
                }
            }
        }


        /// <summary>
        /// | 연산 (혼합 크기 사용시)
        /// </summary>
        public void ResultOfOr(int offsetX, int offsetY, BitField2D rhs)
        {
            int x0 = System.Math.Max( 0,     offsetX );
            int x1 = System.Math.Min( width,  offsetX + rhs.width );
            int y0 = System.Math.Max( 0,      offsetY );
            int y1 = System.Math.Min( height, offsetY + rhs.height );

            for (int y = y0, ry = y - offsetY; y < y1; ++y, ++ry)
            {
                for (int x = x0, rx = x - offsetX; x < x1; ++x, ++rx)
                {
                    field[y * width + x] = field[y * width + x] | rhs.field[ry * rhs.width + rx];
                }
            }
        }


        /// <summary>
        /// | 연산 (혼합 크기 사용시)
        /// </summary>
        public void ResultOfOr2(int offsetX, int offsetY, BitField2D rhs)
        {
            int x0 = System.Math.Max( 0,     offsetX );
            int x1 = System.Math.Min( width,  offsetX + rhs.width );

            // An empty horizontal overlap returns before any GetBits call, since GetBits needs at
            // least one column.
            int xLength = x1 - x0;
            if (xLength <= 0) return;

            int y0 = System.Math.Max( 0,      offsetY );
            int y1 = System.Math.Min( height, offsetY + rhs.height );

            int rx0 = x0 - offsetX;
            int rx1 = x1 - offsetX;

            for (int y = y0, ry = y - offsetY; y < y1; ++y, ++ry)
            {
                // Walks the overlap in chunks of at most 32 columns; x0 5 and x1 70 give [5,37),
                // [37,69) and [69,70). The matching rhs columns start at rx0 plus the same
                // distance from x0.
                for (int cx = x0; cx < x1; cx += BitField.PACK_SIZE)
                {
                    int cx1 = System.Math.Min(cx + BitField.PACK_SIZE, x1);
                    uint bits = GetBits(cx, cx1, y) | rhs.GetBits(rx0 + (cx - x0), rx0 + (cx1 - x0), ry);
                    SetBits(cx, cx1, y, bits);
                }
            }
        }
        

        /// <summary>
        /// ^ 연산 (혼합 크기 사용시)
        /// </summary>
        public void ResultOfXor(int offsetX, int offsetY, BitField2D rhs)
        {
            int x0 = System.Math.Max( 0,     offsetX );
            int x1 = System.Math.Min( width,  offsetX + rhs.width );
            int y0 = System.Math.Max( 0,      offsetY );
            int y1 = System.Math.Min( height, offsetY + rhs.height );

            for (int y = y0, ry = y - offsetY; y < y1; ++y, ++ry)
            {
                for (int x = x0, rx = x - offsetX; x < x1; ++x, ++rx)
                {
                    field[y * width + x] = field[y * width + x] ^ rhs.field[ry * rhs.width + rx];
                }
            }
        }


        /// <summary>
        /// startX~endX 구간을 오른쪽으로 검색하며 맨 처음 비트 1이 있는 위치를 반환하고, 전부 0이면 endX를 반환한다
        /// </summary>
        public int ScanHorizon2(int startX, int endX, int y)
        {
            // startX >= endX returns endX at once. Each chunk is left-aligned, so a nonzero
            // chunk's first 1 lies as many columns past x as there are zero bits above it, and
            // CountLeadingZeroes on the chunk supplies that count. Example: startX 3, endX 40,
            // first 1 at column 37: [3,35) is zero, then [35,40) gives 35 + 2.
            for (int x = startX; x < endX; x += BitField.PACK_SIZE)
            {
                int  x1 = System.Math.Min(x + BitField.PACK_SIZE, endX);
                uint bits = GetBits(x, x1, y);
                int  highInt = (int)bits;

                if (bits != 0)
                    return System.Math.Min(x + highInt.CountLeadingZeroes(), endX);
            }

            return endX;
        }


        /// <summary>
        /// Returns cells [startX, endX) of row y, which must span 1 to 32 columns, packed into a
        /// uint with startX in the top bit and zeros below the last cell.
        /// </summary>
        uint GetBits(int startX, int endX, int y)
        {
            int startBit   = (y * width) + startX;
            int endBit     = (y * width) + endX - 1;  // endX 위치의 비트는 포함시키지 않는다 (종료 인덱스 endX 포함 주의)

            int  startPack  = startBit / BitField.PACK_SIZE;
            int  endPack    = endBit   / BitField.PACK_SIZE;

            int  startShift = startBit % BitField.PACK_SIZE;
            int  endShift   = (BitField.PACK_SIZE - 1) - (endBit % BitField.PACK_SIZE);

            uint startMask = BitField.FULL_BITS >> startShift;
            uint endMask   = BitField.FULL_BITS << endShift;
            uint high, low;

            // The span can cross a pack boundary only when startShift is nonzero, so the shift by
            // 32 - startShift stays within 1..31. Example: flat bits 30 to 33 give startShift 30
            // and endShift 30. The first pack's two low bits move to the top, and the next pack's
            // two high bits move right by 2, filling the top four bits.
            if (startPack != endPack)
            {
                high = RawArray[startPack] & startMask;
                low  = RawArray[endPack]   & endMask;

                high = high << startShift;
                low  = low  >> (BitField.PACK_SIZE - startShift);

                return high | low;
            }
            else
            {
                uint andedMask = (startMask & endMask);

                return (RawArray[startPack] & andedMask) << startShift;
            }
        }


        /// <summary>
        /// Writes a chunk in GetBits' layout back into [startX, endX) of row y, leaving the other
        /// bits of the touched packs alone. Chunk bits past the span must be zero, as GetBits
        /// leaves them, because the shifted value is ORed in without masking.
        /// </summary>
        void SetBits(int startX, int endX, int y, uint bits)
        {
            int startBit   = (y * width) + startX;
            int endBit     = (y * width) + endX - 1;  // endX 위치의 비트는 포함시키지 않는다 (종료 인덱스 endX 포함 주의)

            int  startShift = startBit % BitField.PACK_SIZE;
            int  endShift   = (BitField.PACK_SIZE - 1) - (endBit % BitField.PACK_SIZE);

            uint startMask = BitField.FULL_BITS >> startShift;
            uint endMask   = BitField.FULL_BITS << endShift;

            int  startPack  = startBit / BitField.PACK_SIZE;
            int  endPack    = endBit   / BitField.PACK_SIZE;

            if (startPack != endPack)
            {
                uint high = bits >> startShift;
                uint low  = bits << (BitField.PACK_SIZE - startShift);
                
                RawArray[startPack] = (RawArray[startPack] & ~startMask) | high;
                RawArray[endPack]   = (RawArray[endPack]   & ~endMask)   | low;
            }
            else
            {
                bits = bits >> startShift;
                uint mask = ~(startMask & endMask);
                RawArray[startPack] = (RawArray[startPack] & mask) | bits;
            }
        }

    }
}

/*
 * Computes a 16-bit CRC through the HashAlgorithm pipeline, most significant bit first, using a
 * 256-entry lookup table per polynomial. Tables come from a shared static cache fed by
 * CreateComputedTable. Initialize seeds the running value and fetches the table for this
 * polynomial, HashCore folds each byte in, and HashFinal applies the final XOR and returns two
 * bytes, low byte first.
 */
using System.Security.Cryptography;

namespace CalvaVo.FieldSoftware.OrionMe
{
    public class CRC16 : HashAlgorithm
    {
        public CRC16(ushort polynomial, ushort initialValue, ushort finalXORValue)
        {
            this.polynomial = polynomial;
            this.initialValue = initialValue;
            this.finalXORValue = finalXORValue;

            HashSizeValue = 16;
            // Runs after the three fields are set, because Initialize reads polynomial to pick the
            // table and initialValue to seed the CRC.
            Initialize();
        }

        static CRC16()
        {
            PrecomuptedTables = new Cache<ushort, ushort[]>(CreateComputedTable);
        }

        private static ushort[] CreateComputedTable(ushort key)
        {
            ushort[] returnTable = new ushort[256];
            for (ushort index = 0; index < 256; index++)
            {
                ushort temp = (ushort)(index << 8);
                for (int bitCounter = 0; bitCounter < 8; bitCounter++)
                {
                    if ((temp & 0x8000) != 0x0000)
                    {
                        // Worked case: for index 1, temp starts at 0x0100 and reaches 0x8000 after
                        // seven shifts. The eighth shift drops that bit and XORs in the key, so
                        // entry 1 equals the polynomial.
                        temp = (ushort)((temp << 1) ^ key);
                    }
                    else
                    {
                        temp <<= 1;
                    }
                }
                returnTable[index] = temp;
            }
            return returnTable;
        }

        protected override void HashCore(byte[] array, int ibStart, int cbSize)
        {
            for (int index = 0; ibStart < array.Length && index < cbSize; ibStart++, index++)
            {
                // The table index is the CRC's high byte XOR the data byte. The new CRC is that
                // table entry XOR the CRC shifted left one byte, cut to 16 bits.
                byte tableIndex = (byte)((runningCrc >> 8) ^ array[ibStart]);
                runningCrc = (ushort)(precomputedTable[tableIndex] ^ (runningCrc << 8));
            }
        }

        protected override byte[] HashFinal()
        {
            byte[] returnValue = new byte[2];
            runningCrc ^= finalXORValue;
            // For example a final value of 0x1234 is returned as {0x34, 0x12}.
            returnValue[0] = (byte)runningCrc;
            returnValue[1] = (byte)(runningCrc >> 8);

            return returnValue;
        }

        public override void Initialize()
        {
            runningCrc = initialValue;
            precomputedTable = PrecomuptedTables.Get(polynomial);
        }

        private static Cache<ushort, ushort[]> PrecomuptedTables;
        private ushort initialValue;
        private ushort finalXORValue;
        private ushort[] precomputedTable;
        private ushort runningCrc;
        private ushort polynomial;
    }
}

/*
 * Encrypts and decrypts radio data frames in place with a TEA-style 64-bit block cipher keyed by
 * the four-word CipherCode from DeviceConfiguration. The byte[] overloads cut the buffer into
 * 8-byte blocks of two UInt32 words via Common.ToUInt32, run the uint[] overloads on each block
 * and write the result back with Common.GetBytes. The block overloads work through static fields
 * shared by both directions, so every call overwrites them. Verify round-trips a fixed buffer to
 * check the configured key.
 */
using System;
using System.Text;

namespace RE434_Manager.Logic.Security
{
    /// <summary>
    /// Klasa zawiera metody szyfrujące i deszyfrujące
    /// zawartość ramek danych wysyłanych z komputera po radiu.
    /// Klucz szyfrowania pochodzi z konfiguracji urządzenia.
    /// </summary>
    public class Cipher
    {
        /// <summary>
        /// These hold the working copy of the block, the round sum and the round counter; all are
        /// static and reused by each call.
        /// </summary>
        private static uint[] v0 = new uint[2];
        private static uint delta = 2654435769;
        private static uint sum;
        private static short i;

        public static void Encrypt(byte[] source)
        {
            uint[] block = new uint[2];
            int writeStart = 0;
            // The loop runs to i == Length so that the last block is flushed. For 16 bytes: i=0
            // and i=4 load a block, i=8 encrypts it into bytes 0-7 and loads the next, and i=16
            // writes bytes 8-15.
            for (int i = 0; i <= source.Length; i += 4)
            {
                if (i % 8 == 0)
                {
                    if (i > 0)
                    {
                        Cipher.Encrypt(block);
                        byte[] bytes = Common.GetBytes(block[0]);
                        Array.Copy(bytes, 0, source, writeStart, 4);
                        bytes = Common.GetBytes(block[1]);
                        Array.Copy(bytes, 0, source, writeStart + 4, 4);
                        writeStart += 8;
                    }
                    if (i < source.Length) block[0] = Common.ToUInt32(source, i);
                }
                else if (i % 8 == 4)
                {
                    block[1] = Common.ToUInt32(source, i);
                }
            }
        }

        public static void Encrypt(uint[] v)
        {
            uint[] k = DeviceConfiguration.Instance.CipherCode;
            Array.Copy(v, v0, 2);
            sum = 0;
            // There are 32 rounds; sum grows by delta each round, and the two halves are mixed in
            // turn, with key words 0-1 and then 2-3.
            for (i = 0; i < 32; i++)
            {
                sum += delta;
                v0[0] += ((v0[1] << 4) + k[0]) ^ (v0[1] + sum) ^ ((v0[1] >> 5) + k[1]);
                v0[1] += ((v0[0] << 4) + k[2]) ^ (v0[0] + sum) ^ ((v0[0] >> 5) + k[3]);
            }

            Array.Copy(v0, v, 2);
        }

        /// <summary>
        /// Przesunięcie bitowe ni w lewo ni w prawo, tylko  w innym kierunku
        /// metoda poprostu zmienia kolejność bitów i następnie przesuwa 
        /// o cztery pozycje.
        /// </summary>
        private static uint SwitchLeft(uint value)
        {
            // ConvertEndiannes reverses byte order, not bits: 0x12345678 becomes 0x78563412, is
            // shifted to 0x85634120, and is reversed back to 0x20416385.
            value = ConvertEndiannes(value);
            value <<= 4;
            return ConvertEndiannes(value);
        }

        /// <summary>
        /// Przesunięcie bitowe ni w lewo ni w prawo, tylko  w innym kierunku
        /// metoda poprostu zmienia kolejność bitów i następnie przesuwa 
        /// o pięc pozycji
        /// </summary>
        private static uint SwitchRight(uint value)
        {
            value = ConvertEndiannes(value);
            value >>= 5;
            return ConvertEndiannes(value);
        }

        public static void Decrypt(byte[] source)
        {
            uint[] block = new uint[2];
            int writeStart = 0;
            for (int i = 0; i <= source.Length; i += 4)
            {
                if (i % 8 == 0)
                {
                    if (i > 0)
                    {
                        Cipher.Decrypt(block);
                        byte[] bytes = Common.GetBytes(block[0]);
                        Array.Copy(bytes, 0, source, writeStart, 4);
                        bytes = Common.GetBytes(block[1]);
                        Array.Copy(bytes, 0, source, writeStart + 4, 4);
                        writeStart += 8;
                    }
                    if (i < source.Length) block[0] = Common.ToUInt32(source, i);
                }
                else if (i % 8 == 4)
                {
                    block[1] = Common.ToUInt32(source, i);
                }
            }
        }

        public static void Decrypt(uint[] v)
        {
            Array.Copy(v, v0, 2);

            // delta * 32 wraps modulo 2^32 to the sum the encrypt loop ends with, so the rounds
            // are undone in reverse: the second half first, then the first, then sum steps back.
            sum = delta * 32;

            uint[] k = DeviceConfiguration.Instance.CipherCode;

            for (i = 0; i < 32; i++)
            {
                v0[1] -= ((v0[0] << 4) + k[2])
                      ^ (v0[0] + sum)
                      ^ ((v0[0] >> 5) + k[3]);
                v0[0] -= ((v0[1] << 4) + k[0])
                      ^ (v0[1] + sum)
                      ^ ((v0[1] >> 5) + k[1]);
                sum -= delta;
            }

            Array.Copy(v0, v, 2);
        }

        internal static bool Verify()
        {
            byte[] test = new byte[] { 11, 2, 24, 0, 4, 196, 167, 1, 255, 252, 69, 50, 240, 192, 192, 240 };
            byte[] backup;
            backup = (byte[])test.Clone();
            // Encrypts and then decrypts the test buffer with the current key; any byte that
            // differs from the backup afterwards makes the check return false.
            Cipher.Encrypt(test);
            Cipher.Decrypt(test);
            for (int i = 0; i < test.Length; i++) if (test[i] != backup[i]) return false;
            return true;
        }

        private static uint ConvertEndiannes(uint source)
        {
            // Swaps the four bytes end for end, e.g. 0x11223344 gives 0x44332211.
            return ((source >> 24) & 0x000000ff) +
                ((source << 24) & 0xff000000) +
                ((source >> 8) & 0x0000ff00) +
                ((source << 8) & 0x00ff0000);
        }
    }
}

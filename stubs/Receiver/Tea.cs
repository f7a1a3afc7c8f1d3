// Part of the receiver stand-in (see ReceiverStandIn.cs): the TEA cipher the receiver shares with
// the program's Cipher class (32 rounds, delta 0x9E3779B9, 8-byte blocks of two words, most
// significant byte first).
using System;

namespace RE434_Manager.Stubs
{
    public static class Tea
    {
        private const uint Delta = 0x9E3779B9;

        /// <summary>
        /// Encrypts data in place, block by block; a trailing part shorter than 8 bytes is left as
        /// it is.
        /// </summary>
        public static void Encrypt(byte[] data, uint[] key)
        {
            for (int i = 0; i + 8 <= data.Length; i += 8)
            {
                uint v0 = ToUInt32(data, i);
                uint v1 = ToUInt32(data, i + 4);
                uint sum = 0;
                for (int round = 0; round < 32; round++)
                {
                    sum += Delta;
                    v0 += ((v1 << 4) + key[0]) ^ (v1 + sum) ^ ((v1 >> 5) + key[1]);
                    v1 += ((v0 << 4) + key[2]) ^ (v0 + sum) ^ ((v0 >> 5) + key[3]);
                }
                PutUInt32(data, i, v0);
                PutUInt32(data, i + 4, v1);
            }
        }

        public static void Decrypt(byte[] data, uint[] key)
        {
            for (int i = 0; i + 8 <= data.Length; i += 8)
            {
                uint v0 = ToUInt32(data, i);
                uint v1 = ToUInt32(data, i + 4);
                uint sum = unchecked(Delta * 32);
                for (int round = 0; round < 32; round++)
                {
                    v1 -= ((v0 << 4) + key[2]) ^ (v0 + sum) ^ ((v0 >> 5) + key[3]);
                    v0 -= ((v1 << 4) + key[0]) ^ (v1 + sum) ^ ((v1 >> 5) + key[1]);
                    sum -= Delta;
                }
                PutUInt32(data, i, v0);
                PutUInt32(data, i + 4, v1);
            }
        }

        public static uint ToUInt32(byte[] bytes, int index)
        {
            return ((uint)bytes[index] << 24) | ((uint)bytes[index + 1] << 16)
                | ((uint)bytes[index + 2] << 8) | bytes[index + 3];
        }

        public static void PutUInt32(byte[] bytes, int index, uint value)
        {
            bytes[index] = (byte)(value >> 24);
            bytes[index + 1] = (byte)(value >> 16);
            bytes[index + 2] = (byte)(value >> 8);
            bytes[index + 3] = (byte)value;
        }
    }
}

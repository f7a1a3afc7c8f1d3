/*
 * Holds one remote's identity and relay settings and converts it between byte layouts. The first
 * constructor reads a 12-byte record that includes a device index, and the second parses a raw
 * frame. ToByteArray writes a 10-byte big-endian form. Equality, hashing and ordering all use
 * SerialNumber alone.
 */
using System;
using System.Collections.Generic;

namespace RE434_Manager
{
    public class RemoteDevice : IEquatable<RemoteDevice>, IComparable<RemoteDevice>
    {
        public ushort RelayConf { get; set; }
        public uint SerialNumber { get; set; }
        public uint EncryptedPart { get; set; }
        public ushort DeviceIndex { get; set; }
        public bool Modified { get; set; }

        public RemoteDevice() { }

        /// <summary>
        /// Reads a 12-byte record at startIndex: DeviceIndex at offset 0, SerialNumber at 2,
        /// EncryptedPart at 6 and RelayConf at 10.
        /// </summary>
        public RemoteDevice(byte[] bytes, int startIndex)
        {
            DeviceIndex = Logic.Common.ToUInt16(bytes, startIndex);
            SerialNumber = Logic.Common.ToUInt32(bytes, startIndex + 2);
            EncryptedPart = Logic.Common.ToUInt32(bytes, startIndex + 6);
            RelayConf = Logic.Common.ToUInt16(bytes, startIndex + 10);
        
        }

        /// <summary>
        /// Needs at least 11 bytes. Clears the top four bits of byte 10 in the caller's array,
        /// takes EncryptedPart from bytes 3-6 and SerialNumber from bytes 7-10 cut to 28 bits, and
        /// uses a fixed RelayConf. Example: bytes 7-10 that read as 0xF1234567 give serial
        /// 0x01234567.
        /// </summary>
        public RemoteDevice(byte[] bytes)
        {
            bytes[10] &= 0x0F;
            SerialNumber = (uint)(BitConverter.ToInt32(bytes, 7) & 0x0FFFFFFF);
            EncryptedPart = (uint)BitConverter.ToInt32(bytes, 3);
            RelayConf = 0x8421;

        }

        /// <summary>
        /// Writes serial, encrypted part and RelayConf, most significant byte first, into 10 bytes;
        /// DeviceIndex is not written. Example: serial 0x01020304 becomes bytes 01 02 03 04.
        /// </summary>
        public byte[] ToByteArray()
        {
            List<byte> ret = new List<byte>(new byte[10]);
            ret[0] = (byte)((SerialNumber >> 24) & 0xFF);
            ret[1] = (byte)((SerialNumber >> 16) & 0xFF);
            ret[2] = (byte)((SerialNumber >> 8) & 0xFF);
            ret[3] = (byte)((SerialNumber) & 0xFF);
            ret[4] = (byte)((EncryptedPart >> 24) & 0xFF);
            ret[5] = (byte)((EncryptedPart >> 16) & 0xFF);
            ret[6] = (byte)((EncryptedPart >> 8) & 0xFF);
            ret[7] = (byte)((EncryptedPart) & 0xFF);
            ret[8] = (byte)((RelayConf >> 8) & 0xFF);
            ret[9] = (byte)((RelayConf) & 0xFF);
            
            return ret.ToArray(); 
        }
        #region IEquatable<RemoteDevice> Members

        public bool Equals(RemoteDevice other)
        {
            return SerialNumber == other.SerialNumber;
        }

        #endregion

        #region IComparable<RemoteDevice> Members

        public int CompareTo(RemoteDevice other)
        {
            return (int)(SerialNumber - other.SerialNumber);
        }
        #endregion

        public override int GetHashCode()
        {
            return (int)SerialNumber;
        }

        /// <summary>
        /// Other types and null fall back to reference equality, so they compare unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is RemoteDevice)
            {
                return Equals(obj as RemoteDevice);
            }
            else
            {
                return base.Equals(obj);
            }
        }
    }
}

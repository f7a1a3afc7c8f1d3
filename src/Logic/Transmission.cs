using System;
using System.Collections.Generic;

namespace RE434_Manager.Logic
{
    /// <summary>
    /// Odebrana, zdekodowana transmisja danych
    /// </summary>
    public class Transmission : IEquatable<Transmission>
    {
        /// <summary>
        /// Czy ramka danych została odebrana
        /// </summary>
        public bool Received;

        /// <summary>
        /// Komenda z ramki
        /// </summary>
        public Communication.CommandType Command;

        /// <summary>
        /// Data i godzina przyjęcia danych
        /// </summary>
        public DateTime Time;

        /// <summary>
        /// Surowe dane ramki
        /// </summary>
        public byte[] ReceivedBytes
        {
            get;
            set;
        }

        /// <summary>
        /// Domyślny konstruktor, bez danych
        /// </summary>
        public Transmission()
        {
            // ReceivedBytes stays null here, so the frame-reading properties apply only to
            // transmissions built from a buffer.
            Received = false;
        }

        /// <summary>
        /// Tworzenie ramki danych na podstawie odebranego bufora danych
        /// </summary>
        public Transmission(List<byte> rxBuffer)
        {
            // Byte 3 of the frame holds the command, and frames shorter than 4 bytes are marked
            // Error. Time is the local time of construction.
            Time = DateTime.Now;
            ReceivedBytes = rxBuffer.ToArray();
            Received = true;
            if (rxBuffer.Count >= 4) Command = (Communication.CommandType)rxBuffer[3];
            else Command = Communication.CommandType.Error;
        }

        #region Kolejne właściwości dostarczające dane z ramki

        /// <summary>
        /// Status zapełnienia pamięci modułu (zwraca null jeżeli to nie ta transmisja)
        /// </summary>
        public MemoryStatus MemoryStatus
        {
            get
            {
                // Recognised by length alone (20 bytes), whatever the command. Capacity is at 4,
                // count at 6, lowest and highest event id at 8 and 12, and cache size at 16.
                if (ReceivedBytes.Length == 20)
                {
                    return new MemoryStatus(
                        Common.ToUInt16(ReceivedBytes, 4), // DeviceCapacity
                        Common.ToUInt16(ReceivedBytes, 6), // DeviceCount
                        Common.ToUInt32(ReceivedBytes, 8), // LowestEventId 
                        Common.ToUInt32(ReceivedBytes, 12),
                        Common.ToUInt16(ReceivedBytes, 16)
                        );
                }
                else return null;
            }
        }

        /// <summary>
        /// Konfiguracja dalsza urządzenia (starszy bajt).
        /// </summary>
        public byte? AdditionalConfigByte
        {
            get
            {
                // Any 12-byte frame qualifies. MasterDeviceIndex and DeviceRemoved key on the same
                // length.
                if (ReceivedBytes.Length == 12) return ReceivedBytes[4];
                else return null;
            }
        }

        /// <summary>
        /// Zdarzenie uruchomienia przekaźnika przez urządzenie zdalne
        /// </summary>
        public RemoteDeviceEvent RunRelayEvent
        {
            get
            {
                // Reads bytes 4 to 12, so the frame needs at least 13 bytes.
                if (Command == Communication.CommandType.RunRelay)
                {
                    return new RemoteDeviceEvent(Common.ToUInt32(ReceivedBytes, 4), Common.ToUInt32(ReceivedBytes, 8), ReceivedBytes[12]);
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Urządzenie zdalne
        /// </summary>
        public RemoteDevice RemoteDevice
        {
            get
            {
                // Any frame of 20 or more bytes is parsed as a device from offset 4.
                if (ReceivedBytes.Length >= 20)
                {
                    return new RemoteDevice(ReceivedBytes, 4);
                }
                else return null;
            }
        }

        public UInt16 MasterDeviceIndex
        {
            get
            {
                if (ReceivedBytes.Length == 12)
                {
                    // Big-endian: bytes 0x01 and 0x02 give 258.
                    return (UInt16)((ReceivedBytes[4] << 8) + ReceivedBytes[5]);
                }
                return CommandManager.ErrorIndex; // błąd - zwracam maksymalną możliwą wartość
            }
        }

        /// <summary>
        /// Urządzenie zdalne drugie - z polecenia Get2Devices
        /// </summary>
        public RemoteDevice RemoteDevice2
        {
            get
            {
                // A Get2Devices frame carries two devices, and the second one starts at offset 14.
                if (ReceivedBytes.Length == 28 && Command == Communication.CommandType.Get2Devices)
                    return new RemoteDevice(ReceivedBytes, 14);
                return null;
            }
        }

        /// <summary>
        /// Urządzenie zostało usunięte z pamięci urządzenia głównego
        /// </summary>
        public bool DeviceRemoved
        {
            get
            {
                if (Command == Communication.CommandType.RemoveDevice && ReceivedBytes.Length == 12) return true;
                else return false;
            }
        }

        /// <summary>
        /// Konfiguracja przycisków jednego urządzenia zdalego
        /// </summary>
        public RelayConfig RelayConfig
        {
            get
            {
                if (Command == Communication.CommandType.GetRelayConfig && ReceivedBytes.Length == 20)
                {
                    // The eight config bytes are copied out so the RelayConfig does not share
                    // ReceivedBytes.
                    RelayConfig rc = new RelayConfig();
                    byte[] conf = new byte[8];
                    Array.Copy(ReceivedBytes, 4, conf, 0, 8);
                    rc.ConfigBytes = conf;
                    return rc;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Zdarzenie urządzenia zdalnego
        /// </summary>
        public RemoteDeviceEvent DeviceEvent
        {
            get
            {
                // Same layout as RunRelayEvent, so the frame needs at least 13 bytes.
                if (Command == Communication.CommandType.Event ||
                    Command == Communication.CommandType.GetEventById)
                {
                    return new RemoteDeviceEvent(Common.ToUInt32(ReceivedBytes, 4),
                        Common.ToUInt32(ReceivedBytes, 8),
                        ReceivedBytes[12]);
                }
                else
                {
                    return null;
                }
            }
        }

        #endregion

        /// <summary>
        /// Metoda porównujące dwie transmisje. Dwie transmisje są równe jeżeli mają
        /// takie same bajty ramki. Pozostałe pola nie są porównywane.
        /// Metoda potrzebna do wywoływania IndexOf.
        /// </summary>
        public bool Equals(Transmission other)
        {
            // Only the frame bytes are compared, so two receptions of identical frames at
            // different times are equal.
            if (other == null) return false;
            if (ReceivedBytes.Length != other.ReceivedBytes.Length) return false;
            for (int i = 0; i < ReceivedBytes.Length; i++) if (ReceivedBytes[i] != other.ReceivedBytes[i]) return false;
            return true;
        }
    }
}

using System;

namespace RE434_Manager.Logic
{
    /// <summary>
    /// Pamięć modułu - ilość miejsca i tak dalej
    /// </summary>
    public class MemoryStatus
    {
        /// <summary>
        /// Ilość urządzeń zaprogramowanych
        /// </summary>
        public UInt16 DeviceCount;

        /// <summary>
        /// Maksymalna pojemność pamięci
        /// </summary>
        public UInt16 DeviceCapacity;

        /// <summary>
        /// Najmniejszy identyfikator zdarzenia w pamięci
        /// </summary>
        public UInt32 LowestEventId;

        /// <summary>
        /// Największy identyfikator zdarzenia w pamięci
        /// </summary>
        public UInt32 HighestEventId;

        /// <summary>
        /// Ilość, ostatnich odebranych zdarzeń
        /// </summary>
        public UInt16 EventsCacheSize;

        /// <summary>
        /// Domyślny konstruktor
        /// </summary>
        public MemoryStatus()
        {
        }

        /// <summary>
        /// Tworzenie obiektu i inicjacja go danymi
        /// </summary>
        public MemoryStatus(UInt16 devCapacity, UInt16 devCount, UInt32 lowestEventId, UInt32 highestEventId, UInt16 eventsCacheSize)
        {
            // Parameters take capacity before count, the reverse of the field order.
            // Transmission.MemoryStatus passes the frame's bytes 4 and 6 in this order, so
            // swapping them here would swap the two values.
            DeviceCapacity = devCapacity;
            DeviceCount = devCount;
            LowestEventId = lowestEventId;
            HighestEventId = highestEventId;
            EventsCacheSize = eventsCacheSize;
        }
    }
}

using System;

namespace RE434_Manager.Logic
{
    /// <summary>
    /// Functions and names of the four relays. ConfigBytes is what the receiver sends for
    /// GetRelayConfig and takes with StoreRelayConfig: two bytes per relay, relay 1 first, each
    /// function most significant byte first. A function of 0 is bistable, any other value is the
    /// on-time in tenths of a second.
    /// </summary>
    public class RelayConfig
    {
        /// <summary>
        /// The four relays in relay order.
        /// </summary>
        public static readonly Relay[] Relays = { Relay.Relay1, Relay.Relay2, Relay.Relay3, Relay.Relay4 };

        public byte[] ConfigBytes { get; set; }

        public string[] RelayNames { get; set; }

        public RelayConfig()
        {
            ConfigBytes = new byte[8];
            RelayNames = new string[] { "Wyjście 1", "Wyjście 2", "Wyjście 3", "Wyjście 4" };
        }

        public ushort GetRelayFunction(Relay relay)
        {
            return Common.ToUInt16(ConfigBytes, 2 * Array.IndexOf(Relays, relay));
        }

        public void SetRelayFunction(Relay relay, ushort function)
        {
            int index = 2 * Array.IndexOf(Relays, relay);
            ConfigBytes[index] = (byte)(function >> 8);
            ConfigBytes[index + 1] = (byte)function;
        }

        public string GetRelayName(Relay relay)
        {
            return RelayNames[Array.IndexOf(Relays, relay)];
        }

        public void SetRelayName(Relay relay, string name)
        {
            RelayNames[Array.IndexOf(Relays, relay)] = name;
        }
    }
}

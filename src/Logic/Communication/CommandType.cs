/*
 * Numbers the commands exchanged between the PC and the receiver. CommandManager sends one per
 * request and treats a reply as answered when its Command matches the one sent.
 */
using System.Collections.Generic;

namespace RE434_Manager.Logic.Communication
{
    /// <summary>
    /// List of commands to be sent between PC and embedded device
    /// </summary>
    public enum CommandType
    {
        None = 0,
        GetMemoryStatus = 1,
        GetDevice = 2,
        GetRelayConfig = 3,
        RemoveDevice = 4,
        StoreDevice = 5,
        StoreRelayConfig = 6,
        ClearMemory = 7,
        RunRelay = 8,
        Confirm = 9,
        Error = 10,
        /// <summary>
        /// Transmissions with this command are raised through CommandManager.DeviceEvent rather
        /// than kept as the reply to a request.
        /// </summary>
        Event = 11,

        GetHashcode = 12,
        GetFirmwareVersion = 13,
        Get2Devices = 14,
        GetMasterIndex = 15,
        SetMasterIndex = 16,

        SetAdditionalConfig = 17,
        GetAdditionalConfig = 18,

        SetEncryptionCode = 19,
        GetEventById = 20
    }
}

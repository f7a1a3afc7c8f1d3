namespace InternetTime {
    /// <summary>
    /// Two bit integer warning of an impending leap second to be inserted/deleted
    /// in the last minute of the current month. This field can be set as the NTP
    /// local clock is not synchronized ('stratum' → 'unsynchronized').
    /// </summary>
    public enum _LeapIndicator {
        /// <summary>
        /// No warning.
        /// </summary>
        NoWarning,
        /// <summary>
        /// Last minute contains 61 seconds.
        /// </summary>
        LastMinute61,
        /// <summary>
        /// Last minute contains 59 seconds.
        /// </summary>
        LastMinute59,
        /// <summary>
        /// Unknown clock.
        /// </summary>
        Alarm
    } // _LeapIndicator

    /// <summary>
    /// Three bit integer representing the mode. This field can be set as the NTP
    /// local clock is not synchronized. On transmit a server should never set this
    /// to zero ('Symmetric active'), and on receipt a client should discard any
    /// packet with this value.
    /// </summary>
    public enum _Mode {
        /// <summary>
        /// Ordered 0 to 4 so that the cast matches the three-bit NTP mode field.
        /// </summary>
        SymmetricActive,
        SymmetricPassive,
        Client,
        Server,
        Broadcast,
        /// <summary>
        /// Unknown.
        /// </summary>
        Unknown
    } // _Mode

    /// <summary>
    /// Eight bit integer representing the stratum. Several values are defined below,
    /// though stratum is not fully supported in this implementation (at least,
    /// outside of sensibly implementing the client/server protocol, which really
    /// doesn't even require a concept of a stratum).
    /// </summary>
    public enum _Stratum {
        /// <summary>
        /// Unsynchronized.
        /// </summary>
        Unspecified,
        /// <summary>
        /// Primary reference (e.g. caesium clock).
        /// </summary>
        PrimaryReference,
        /// <summary>
        /// Secondary reference (via NTP).
        /// </summary>
        SecondaryReference,
        /// <summary>
        /// Reserved.
        /// </summary>
        Reserved
    } // _Stratum
} // InternetTime

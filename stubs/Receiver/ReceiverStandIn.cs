// A stand-in for the 434 MHz receiver device. It sits on a pseudo-terminal linked as a serial
// port (/dev/ttyUSB434) and answers the program's protocol as SerialCommunication,
// CommandManager, Transmission and Cipher define it; its memory (remotes, relay config, master
// index, additional byte, key, events) lives only as long as the process.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Threading;

namespace RE434_Manager.Stubs
{
    /// <summary>A remote stored in the receiver, in memory order.</summary>
    public class StoredRemote
    {
        public StoredRemote(uint serial, uint encryptedPart, ushort relayConf)
        {
            Serial = serial;
            EncryptedPart = encryptedPart;
            RelayConf = relayConf;
        }

        public uint Serial { get; private set; }
        public uint EncryptedPart { get; private set; }
        /// <summary>One nibble of relays per button, button 1 in the lowest nibble.</summary>
        public ushort RelayConf { get; private set; }
    }

    /// <summary>An entry of the receiver's event memory; serial 0 is the PC (RunRelay).</summary>
    public class ReceiverEvent
    {
        public ReceiverEvent(uint id, uint serial, byte relays)
        {
            Id = id;
            Serial = serial;
            Relays = relays;
            Time = DateTime.Now;
        }

        public uint Id { get; private set; }
        public uint Serial { get; private set; }
        public byte Relays { get; private set; }
        public DateTime Time { get; private set; }
    }

    public class ReceiverStandIn : IDisposable
    {
        public const string DefaultLinkPath = "/dev/ttyUSB434";
        public const ushort NoMasterIndex = 0xFFFF;

        // Command codes, as in RE434_Manager.Logic.Communication.CommandType.
        private const byte GetMemoryStatus = 1;
        private const byte GetDevice = 2;
        private const byte GetRelayConfig = 3;
        private const byte RemoveDevice = 4;
        private const byte StoreDevice = 5;
        private const byte StoreRelayConfig = 6;
        private const byte ClearMemory = 7;
        private const byte RunRelay = 8;
        private const byte Error = 10;
        private const byte Event = 11;
        private const byte GetHashcode = 12;
        private const byte GetFirmwareVersion = 13;
        private const byte GetMasterIndex = 15;
        private const byte SetMasterIndex = 16;
        private const byte SetAdditionalConfig = 17;
        private const byte GetAdditionalConfig = 18;
        private const byte SetEncryptionCode = 19;
        private const byte GetEventById = 20;

        private static readonly string[] commandNames =
        {
            "None", "GetMemoryStatus", "GetDevice", "GetRelayConfig", "RemoveDevice", "StoreDevice",
            "StoreRelayConfig", "ClearMemory", "RunRelay", "Confirm", "Error", "Event", "GetHashcode",
            "GetFirmwareVersion", "Get2Devices", "GetMasterIndex", "SetMasterIndex",
            "SetAdditionalConfig", "GetAdditionalConfig", "SetEncryptionCode", "GetEventById"
        };

        private const byte InitByte = 0xC0;
        private const byte ModeByte = 0xCF;
        private const byte ConfirmByte = 0xF0;
        private const int ByteTimeout = 100;

        private readonly object sync = new object();
        private readonly object writeSync = new object();
        private readonly PseudoTerminal pty;
        private readonly Thread reader;
        private volatile bool stopping;
        private readonly Random random = new Random();

        private readonly List<StoredRemote> remotes = new List<StoredRemote>();
        private readonly List<ReceiverEvent> events = new List<ReceiverEvent>();
        private byte[] relayConfig = new byte[8];
        private ushort masterIndex = NoMasterIndex;
        private byte additionalConfig = 0xFF;
        private uint[] key = new uint[4];
        private uint nextEventId = 1;
        private bool learnMode;
        private uint lastKeeloqEncryptedPart;

        private readonly List<byte> rx = new List<byte>();
        private int lastByteTick;
        private int lastWriteTick;

        public ReceiverStandIn() : this(DefaultLinkPath)
        {
        }

        /// <summary>
        /// Opens the pty, links it as linkPath (root is needed under /dev) and starts answering.
        /// </summary>
        public ReceiverStandIn(string linkPath)
        {
            FirmwareVersion = 100;
            Capacity = 1000;
            EventCacheSize = 256;
            ConfirmDelay = 5;
            ReplyDelay = 30;
            FrameGap = 40;
            pty = new PseudoTerminal(linkPath);
            reader = new Thread(ReadLoop);
            reader.IsBackground = true;
            reader.Name = "receiver stand-in";
            reader.Start();
        }

        #region Settings and state

        public string LinkPath { get { return pty.LinkPath; } }
        public string SlavePath { get { return pty.SlavePath; } }

        /// <summary>Where each command and press is reported; null (the default) is silent.</summary>
        public TextWriter Log { get; set; }

        public uint FirmwareVersion { get; set; }
        public ushort Capacity { get; set; }
        public ushort EventCacheSize { get; set; }
        /// <summary>Milliseconds between a mode switch and its F0 F0 (the program waits 100 ms).</summary>
        public int ConfirmDelay { get; set; }
        /// <summary>
        /// Milliseconds between a command and its reply (a real link takes some too). It is kept
        /// above ConfirmDelay: the program keeps F0 F0 in its buffer after a mode switch, and a
        /// frame arriving within 100 ms of it is dropped with it.
        /// </summary>
        public int ReplyDelay { get; set; }
        /// <summary>Least milliseconds between two frames sent, so the program never gets two in one read.</summary>
        public int FrameGap { get; set; }

        /// <summary>When set, frames are taken but not answered, as by a port with nothing behind it.</summary>
        public bool Silent { get; set; }
        /// <summary>When set, the next reply goes out with a wrong checksum.</summary>
        public bool CorruptNextReply { get; set; }

        /// <summary>True after CF 08 (Keeloq), false after CF 00 (normal, Daimonion).</summary>
        public bool LearnMode
        {
            get { lock (sync) { return learnMode; } }
        }

        public IList<StoredRemote> Remotes
        {
            get { lock (sync) { return new ReadOnlyCollection<StoredRemote>(remotes.ToArray()); } }
        }

        public byte[] RelayConfig
        {
            get { lock (sync) { return (byte[])relayConfig.Clone(); } }
        }

        public ushort MasterIndex
        {
            get { lock (sync) { return masterIndex; } }
        }

        public byte AdditionalConfig
        {
            get { lock (sync) { return additionalConfig; } }
        }

        public uint[] Key
        {
            get { lock (sync) { return (uint[])key.Clone(); } }
        }

        public IList<ReceiverEvent> Events
        {
            get { lock (sync) { return new ReadOnlyCollection<ReceiverEvent>(events.ToArray()); } }
        }

        /// <summary>As DeviceConfiguration.DevicesHashCode: the sum of relay config and serial.</summary>
        public uint HashCode
        {
            get
            {
                lock (sync)
                {
                    uint hash = 0;
                    foreach (StoredRemote remote in remotes)
                    {
                        hash += remote.RelayConf;
                        hash += remote.Serial;
                    }
                    return hash;
                }
            }
        }

        #endregion

        #region Remotes pressed and stored on the receiver

        /// <summary>
        /// A button (1-4) of a remote is pressed. In normal mode a stored remote records an event
        /// with the relays of that button's nibble and sends it as an Event frame (an unknown remote
        /// is ignored: false); in learn mode any remote sends a Keeloq frame with a fresh encrypted
        /// part.
        /// </summary>
        public bool Press(uint serial, int button)
        {
            if (button < 1 || button > 4)
            {
                throw new ArgumentOutOfRangeException("button", "button is 1 to 4");
            }

            byte[] frame;
            lock (sync)
            {
                if (learnMode)
                {
                    uint encrypted;
                    do
                    {
                        // The encrypted part here is random and differs only from the previous
                        // press. A real KeeLoq transmitter instead gets it by encrypting its
                        // button bits and a rising counter with the KeeLoq cipher under its key,
                        // so these values follow no counter.
                        encrypted = RandomUInt32();
                    } while (encrypted == lastKeeloqEncryptedPart);
                    lastKeeloqEncryptedPart = encrypted;

                    uint fixedPart = (serial & 0x0FFFFFFF) | ((uint)(1 << (button - 1)) << 28);
                    frame = new byte[11];
                    frame[0] = InitByte;
                    frame[1] = InitByte;
                    frame[2] = 8;
                    BitConverter.GetBytes(encrypted).CopyTo(frame, 3);
                    BitConverter.GetBytes(fixedPart).CopyTo(frame, 7);
                    Report("press {0} button {1}: Keeloq frame, encrypted part 0x{2:X8}", serial, button, encrypted);
                }
                else
                {
                    StoredRemote remote = Find(serial);
                    if (remote == null)
                    {
                        Report("press {0} button {1}: not stored, ignored", serial, button);
                        return false;
                    }
                    byte relays = (byte)((remote.RelayConf >> (4 * (button - 1))) & 0x0F);
                    ReceiverEvent ev = AddEvent(serial, relays);
                    frame = EventReply(Event, ev);
                    Report("press {0} button {1}: event {2}, relays 0x{3:X}", serial, button, ev.Id, relays);
                }
            }
            Send(frame, 0);
            return true;
        }

        /// <summary>
        /// Stores a remote as if it had been programmed on the receiver itself: added, or replaced
        /// when its serial is already stored.
        /// </summary>
        public void Store(uint serial, ushort relayConf)
        {
            lock (sync)
            {
                Put(new StoredRemote(serial, RandomUInt32(), relayConf));
            }
        }

        #endregion

        #region Typed commands

        public const string Usage =
            "commands: press <serial> <button 1-4> | store <serial> <relay config hex> | list\n" +
            "          (serials in decimal or 0x hex)";

        /// <summary>
        /// Runs one typed command (press, store, list); false when the line is not one.
        /// </summary>
        public bool Execute(string line, TextWriter output)
        {
            string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return true;
            }

            uint serial;
            switch (words[0].ToLowerInvariant())
            {
                case "press":
                    int button;
                    if (words.Length == 3 && TryParseSerial(words[1], out serial)
                        && int.TryParse(words[2], out button) && button >= 1 && button <= 4)
                    {
                        if (!Press(serial, button))
                        {
                            output.WriteLine("remote {0} is not stored; press ignored", serial);
                        }
                        return true;
                    }
                    break;

                case "store":
                    ushort relayConf;
                    string hex = words.Length == 3 ? StripHexPrefix(words[2]) : null;
                    if (words.Length == 3 && TryParseSerial(words[1], out serial)
                        && ushort.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out relayConf))
                    {
                        Store(serial, relayConf);
                        output.WriteLine("stored remote {0}, relay config 0x{1:X4}", serial, relayConf);
                        return true;
                    }
                    break;

                case "list":
                    if (words.Length == 1)
                    {
                        List(output);
                        return true;
                    }
                    break;
            }

            output.WriteLine(Usage);
            return false;
        }

        /// <summary>Prints what the receiver stores.</summary>
        public void List(TextWriter output)
        {
            lock (sync)
            {
                output.WriteLine("mode: {0}, firmware {1}, link {2} -> {3}",
                    learnMode ? "learn (Keeloq)" : "normal", FirmwareVersion, LinkPath, SlavePath);
                output.WriteLine("remotes: {0} of {1}", remotes.Count, Capacity);
                for (int i = 0; i < remotes.Count; i++)
                {
                    output.WriteLine("  {0}: serial {1} (0x{1:X8}), relay config 0x{2:X4}, encrypted part 0x{3:X8}",
                        i, remotes[i].Serial, remotes[i].RelayConf, remotes[i].EncryptedPart);
                }
                output.WriteLine("relay config: {0}", BitConverter.ToString(relayConfig).Replace('-', ' '));
                output.WriteLine("master index: {0}", masterIndex == NoMasterIndex ? "none (0xFFFF)" : masterIndex.ToString());
                output.WriteLine("additional config: 0x{0:X2}", additionalConfig);
                output.WriteLine("key: {0:X8} {1:X8} {2:X8} {3:X8}", key[0], key[1], key[2], key[3]);
                output.WriteLine("events: {0}", events.Count);
                foreach (ReceiverEvent ev in events)
                {
                    output.WriteLine("  {0}: {1}, relays 0x{2:X}, {3:HH:mm:ss}",
                        ev.Id, ev.Serial == 0 ? "PC" : "serial " + ev.Serial, ev.Relays, ev.Time);
                }
            }
        }

        public static bool TryParseSerial(string text, out uint serial)
        {
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                return uint.TryParse(text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out serial);
            }
            return uint.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out serial);
        }

        private static string StripHexPrefix(string text)
        {
            return text.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? text.Substring(2) : text;
        }

        #endregion

        #region The link

        private void ReadLoop()
        {
            byte[] buffer = new byte[256];
            while (!stopping)
            {
                int count = pty.Read(buffer, 50);
                int now = Environment.TickCount;
                if (rx.Count > 0 && unchecked(now - lastByteTick) > ByteTimeout)
                {
                    Report("dropped an incomplete frame of {0} bytes", rx.Count);
                    rx.Clear();
                }
                if (count == 0)
                {
                    continue;
                }
                lastByteTick = now;
                for (int i = 0; i < count; i++)
                {
                    rx.Add(Invert(buffer[i]));
                }
                try
                {
                    TakeFrames();
                }
                catch (Exception e)
                {
                    Report("error: {0}", e);
                    rx.Clear();
                }
            }
        }

        /// <summary>
        /// Takes the complete frames from the head of rx: a mode switch CF xx, or C0 L followed by
        /// L bytes. Anything else is skipped byte by byte.
        /// </summary>
        private void TakeFrames()
        {
            while (rx.Count > 0)
            {
                if (rx[0] == ModeByte)
                {
                    if (rx.Count < 2)
                    {
                        return;
                    }
                    byte mode = rx[1];
                    rx.RemoveRange(0, 2);
                    if (mode == 0x08 || mode == 0x00)
                    {
                        lock (sync)
                        {
                            learnMode = mode == 0x08;
                        }
                        Report("mode {0}", mode == 0x08 ? "learn (Keeloq)" : "normal");
                        Send(new byte[] { ConfirmByte, ConfirmByte }, ConfirmDelay);
                    }
                    else
                    {
                        Report("unknown mode byte 0x{0:X2} ignored", mode);
                    }
                }
                else if (rx[0] == InitByte)
                {
                    if (rx.Count < 2 || rx.Count < 2 + rx[1])
                    {
                        return;
                    }
                    byte[] frame = rx.GetRange(0, 2 + rx[1]).ToArray();
                    rx.RemoveRange(0, frame.Length);
                    if (Silent)
                    {
                        Report("silent: {0} not answered", Name(frame[2]));
                        continue;
                    }
                    byte[] reply;
                    lock (sync)
                    {
                        reply = Answer(frame);
                    }
                    if (CorruptNextReply)
                    {
                        CorruptNextReply = false;
                        reply[reply.Length - 1] ^= 0xFF;
                        Report("the reply's checksum is corrupted");
                    }
                    Send(reply, ReplyDelay);
                }
                else
                {
                    Report("skipped byte 0x{0:X2}", rx[0]);
                    rx.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// Answers one frame C0 L cmd P chk: chk is the 8-bit sum of cmd and P, and P is
        /// [cmd][transmission key: 4][arguments] TEA-encrypted with the current key, except for
        /// SetEncryptionCode.
        /// </summary>
        private byte[] Answer(byte[] frame)
        {
            int length = frame[1];
            if (length < 2)
            {
                return Fail("frame too short");
            }
            byte command = frame[2];
            byte[] p = new byte[length - 2];
            Array.Copy(frame, 3, p, 0, p.Length);
            byte sum = command;
            foreach (byte b in p)
            {
                sum += b;
            }
            if (sum != frame[frame.Length - 1])
            {
                return Fail("bad checksum");
            }
            if (p.Length == 0 || p.Length % 8 != 0)
            {
                return Fail(string.Format("{0}: payload of {1} bytes", Name(command), p.Length));
            }
            if (command != SetEncryptionCode)
            {
                Tea.Decrypt(p, key);
            }
            if (p[0] != command)
            {
                return Fail(string.Format("command {0}: payload does not decrypt to it (another key?)", command));
            }
            byte[] args = new byte[p.Length - 5];
            Array.Copy(p, 5, args, 0, args.Length);

            switch (command)
            {
                case GetMemoryStatus:
                    uint lowest = events.Count > 0 ? events[0].Id : nextEventId;
                    return Reply(command, "", U16(Capacity), U16((ushort)remotes.Count),
                        U32(lowest), U32(nextEventId - 1), U16(EventCacheSize));

                case GetDevice:
                    int index = (args[0] << 8) | args[1];
                    if (index >= remotes.Count)
                    {
                        return Fail("GetDevice: no remote at index " + index);
                    }
                    StoredRemote remote = remotes[index];
                    return Reply(command, "index " + index + ": serial " + remote.Serial,
                        U16((ushort)index), U32(remote.Serial), U32(remote.EncryptedPart), U16(remote.RelayConf));

                case GetRelayConfig:
                    return Reply(command, "", relayConfig);

                case RemoveDevice:
                    uint serial = Tea.ToUInt32(args, 0);
                    StoredRemote removed = Find(serial);
                    if (removed == null)
                    {
                        return Fail("RemoveDevice: remote " + serial + " is not stored");
                    }
                    remotes.Remove(removed);
                    return Reply(command, "removed " + serial);

                case StoreDevice:
                    StoredRemote stored = new StoredRemote(Tea.ToUInt32(args, 0), Tea.ToUInt32(args, 4),
                        (ushort)((args[8] << 8) | args[9]));
                    if (Find(stored.Serial) == null && remotes.Count >= Capacity)
                    {
                        return Fail("StoreDevice: memory full");
                    }
                    Put(stored);
                    return Reply(command, string.Format("serial {0}, relay config 0x{1:X4}", stored.Serial, stored.RelayConf));

                case StoreRelayConfig:
                    Array.Copy(args, relayConfig, 8);
                    return Reply(command, BitConverter.ToString(relayConfig).Replace('-', ' '));

                case ClearMemory:
                    remotes.Clear();
                    return Reply(command, "");

                case RunRelay:
                    ReceiverEvent ev = AddEvent(0, args[0]);
                    return EventReply(command, ev);

                case GetHashcode:
                    return Reply(command, "", U32(HashCode));

                case GetFirmwareVersion:
                    return Reply(command, "", U32(FirmwareVersion));

                case GetMasterIndex:
                    return Reply(command, "", U16(masterIndex));

                case SetMasterIndex:
                    masterIndex = (ushort)((args[0] << 8) | args[1]);
                    return Reply(command, masterIndex.ToString());

                case SetAdditionalConfig:
                    additionalConfig = args[0];
                    return Reply(command, string.Format("0x{0:X2}", additionalConfig));

                case GetAdditionalConfig:
                    return Reply(command, "", new[] { additionalConfig });

                case SetEncryptionCode:
                    uint[] newKey = new uint[4];
                    for (int k = 0; k < 4; k++)
                    {
                        newKey[k] = Tea.ToUInt32(args, 4 * k);
                    }
                    key = newKey;
                    return Reply(command, string.Format("key {0:X8} {1:X8} {2:X8} {3:X8}", key[0], key[1], key[2], key[3]));

                case GetEventById:
                    uint id = Tea.ToUInt32(args, 0);
                    ReceiverEvent found = events.Find(e => e.Id == id);
                    if (found == null)
                    {
                        Report("GetEventById: no event {0}", id);
                        return Reply(command, "none", U32(0), U32(0xFFFFFFFF), new byte[1]);
                    }
                    return EventReply(command, found);

                default:
                    return Fail("unknown command " + command);
            }
        }

        private byte[] EventReply(byte command, ReceiverEvent ev)
        {
            return Reply(command, string.Format("event {0}", ev.Id), U32(ev.Serial), U32(ev.Id), new[] { ev.Relays });
        }

        private byte[] Fail(string why)
        {
            Report("{0} -> Error", why);
            return Frame(Error, new byte[0]);
        }

        /// <summary>Reports the command answered and builds its reply frame.</summary>
        private byte[] Reply(byte command, string detail, params byte[][] parts)
        {
            List<byte> data = new List<byte>();
            foreach (byte[] part in parts)
            {
                data.AddRange(part);
            }
            Report(detail.Length > 0 ? "{0}: {1}" : "{0}", Name(command), detail);
            return Frame(command, data.ToArray());
        }

        /// <summary>
        /// C0 C0 L P chk, P = [command][data] zero-padded to 8 or 16 bytes and encrypted with the
        /// current key, L = |P| + 1, chk = 8-bit sum of the encrypted P.
        /// </summary>
        private byte[] Frame(byte command, byte[] data)
        {
            byte[] p = new byte[data.Length < 8 ? 8 : 16];
            p[0] = command;
            Array.Copy(data, 0, p, 1, data.Length);
            Tea.Encrypt(p, key);
            byte[] frame = new byte[p.Length + 4];
            frame[0] = InitByte;
            frame[1] = InitByte;
            frame[2] = (byte)(p.Length + 1);
            p.CopyTo(frame, 3);
            byte sum = 0;
            foreach (byte b in p)
            {
                sum += b;
            }
            frame[frame.Length - 1] = sum;
            return frame;
        }

        /// <summary>
        /// Sends a frame, every byte inverted, after delay ms and at least FrameGap ms after the
        /// previous frame.
        /// </summary>
        private void Send(byte[] frame, int delay)
        {
            if (delay > 0)
            {
                Thread.Sleep(delay);
            }
            lock (writeSync)
            {
                int wait = FrameGap - unchecked(Environment.TickCount - lastWriteTick);
                if (wait > 0 && wait <= FrameGap)
                {
                    Thread.Sleep(wait);
                }
                byte[] wire = new byte[frame.Length];
                for (int i = 0; i < frame.Length; i++)
                {
                    wire[i] = Invert(frame[i]);
                }
                if (!pty.Write(wire))
                {
                    Report("could not send {0} bytes: the port is not being read", frame.Length);
                }
                lastWriteTick = Environment.TickCount;
            }
        }

        /// <summary>As SerialCommunication.Invert: bit order reversed and every bit flipped.</summary>
        public static byte Invert(byte b)
        {
            byte inverted = 0;
            for (int i = 0; i < 8; i++)
            {
                if ((b & (1 << i)) == 0)
                {
                    inverted |= (byte)(0x80 >> i);
                }
            }
            return inverted;
        }

        #endregion

        #region Memory

        private StoredRemote Find(uint serial)
        {
            return remotes.Find(r => r.Serial == serial);
        }

        private void Put(StoredRemote remote)
        {
            int index = remotes.FindIndex(r => r.Serial == remote.Serial);
            if (index >= 0)
            {
                remotes[index] = remote;
            }
            else
            {
                remotes.Add(remote);
            }
        }

        private ReceiverEvent AddEvent(uint serial, byte relays)
        {
            ReceiverEvent ev = new ReceiverEvent(nextEventId++, serial, relays);
            events.Add(ev);
            while (events.Count > Math.Max((int)EventCacheSize, 1))
            {
                events.RemoveAt(0);
            }
            return ev;
        }

        private uint RandomUInt32()
        {
            byte[] bytes = new byte[4];
            random.NextBytes(bytes);
            return BitConverter.ToUInt32(bytes, 0);
        }

        private static byte[] U16(ushort value)
        {
            return new[] { (byte)(value >> 8), (byte)value };
        }

        private static byte[] U32(uint value)
        {
            byte[] bytes = new byte[4];
            Tea.PutUInt32(bytes, 0, value);
            return bytes;
        }

        private static string Name(byte command)
        {
            return command < commandNames.Length ? commandNames[command] : "command " + command;
        }

        private void Report(string format, params object[] args)
        {
            TextWriter log = Log;
            if (log != null)
            {
                log.WriteLine("receiver: " + string.Format(format, args));
            }
        }

        #endregion

        public void Dispose()
        {
            stopping = true;
            if (reader.IsAlive && reader != Thread.CurrentThread)
            {
                reader.Join(1000);
            }
            pty.Dispose();
        }
    }
}

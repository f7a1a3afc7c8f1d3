/*
 * Holds application settings in one lazily created shared instance that is read from and written
 * to config.xml as XML. The first access to Instance tries to deserialize the file and falls back
 * to the constructor's defaults when the file is absent. Save writes whatever Instance currently
 * holds, replacing the file.
 */
using System.IO;
using System.Xml.Serialization;
using System.IO.Ports;

namespace RE434_Manager.Logic
{
    public class Config
    {
        static Config instance;

        public string DefaultEventLogPath { get; set; }

        public string ComPort { get; set; }

        public bool OutputReceivedBytes { get; set; }
        public bool OpenReportAfterPrint { get; set; }
        public bool AutoSaveDeviceStatusOnExit { get; set; }

        public string DefaultDeviceConfigurationPath { get; set; }

        public bool PlaySoundOnEvent { get; set; }

        public ushort RelayConfig { get; set; }

        /// <summary>
        /// Sets the defaults; ComPort takes the first name GetPortNames returns and stays null when
        /// the machine has no serial ports.
        /// </summary>
        internal Config()
        {
            DefaultEventLogPath = "log.xml";
            DefaultDeviceConfigurationPath = "DeviceConfiguration" + Common.DeviceConfigurationFileExtension;
            RelayConfig = 0x8421;
            OpenReportAfterPrint = true;
            AutoSaveDeviceStatusOnExit = true;
            OutputReceivedBytes = false;
            PlaySoundOnEvent = true;
            string[] portNames = SerialPort.GetPortNames();
            foreach (string s in portNames)
            {
                ComPort = s;
                break;
            }
        }

        public static Config Instance
        {
            get
            {
                // If Load throws, instance stays null and the exception reaches the caller, so the
                // next access tries the file again.
                if (instance == null)
                {
                    instance = Load();
                    if (instance == null)
                        instance = new Config();
                }
                return instance;
            }
        }

        static Config Load()
        {
            FileStream stream = null;
            Config config = null;
            if (File.Exists("config.xml"))
            {
                try
                {
                    // The serializer creates the object through the parameterless constructor
                    // before applying the file's elements, so settings missing from the file keep
                    // their defaults.
                    XmlSerializer serializer = new XmlSerializer(typeof(Config));
                    stream = new FileStream("config.xml", FileMode.Open);
                    config = (Config)serializer.Deserialize(stream);
                }
                finally
                {
                    if (stream != null)
                        stream.Close();
                }
            }
            return config;
        }

        public static void Save()
        {
            FileStream stream = null;
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Config));
                // FileMode.Create replaces any existing file; Config.Instance loads the current
                // settings first if nothing has accessed them yet.
                stream = new FileStream("config.xml", FileMode.Create);
                serializer.Serialize(stream, Config.Instance);
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }
        }
    }
}

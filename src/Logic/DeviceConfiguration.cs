using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.Xml;
using System.IO;
using System.Security.Cryptography;


namespace RE434_Manager.Logic
{
    /// <summary>
    /// Holds the device settings that are saved to XML. Instance is the shared configuration that
    /// the UI reads.
    /// </summary>
    public class DeviceConfiguration
    {
        private static DeviceConfiguration instance;
        public static DeviceConfiguration Instance
        {
            get { return DeviceConfiguration.instance; }
            set { DeviceConfiguration.instance = value; }
        }



        public string DeviceName { get; set; }

        private Filter.UserList users;
        public Filter.UserList Users
        {
            get { return users; }
            set { users = value; }
        }

        public ushort MasterDeviceIndex { get; set; }
        public RelayConfig RelayConfig { get; set; }
        public byte AdditionalDeviceConfig { get; set; }

        public ushort TransmissionKey { get; set; }
        public MemoryStatus MemoryStatus { get; set; }

        private uint[] cipherCode = new uint[4];
        public uint[] CipherCode
        {
            get { return cipherCode; }
            set { cipherCode = value; }
        }

        public string PasswordHash { get; set; }

        /// <summary>
        /// Fills the four cipher words and the transmission key from 18 random bytes: 4 x 4 bytes
        /// for the words, then 2 bytes for the key. Any previous key is replaced.
        /// </summary>
        public void GenerateCipherCode()
        {
            using (RandomNumberGenerator rand = RandomNumberGenerator.Create())
            {
                byte[] bytes = new byte[18];
                rand.GetBytes(bytes);

                CipherCode[0] = BitConverter.ToUInt32(bytes, 0);
                CipherCode[1] = BitConverter.ToUInt32(bytes, 4);
                CipherCode[2] = BitConverter.ToUInt32(bytes, 8);
                CipherCode[3] = BitConverter.ToUInt32(bytes, 12);
                TransmissionKey = BitConverter.ToUInt16(bytes, 16);
            }
        }
        /// <summary>
        /// Default constructor.
        /// </summary>
        public DeviceConfiguration()
        {
            Users = new Filter.UserList();
            RelayConfig = new RelayConfig();
            PasswordHash = Common.GetHash("Admin");
            MemoryStatus = new MemoryStatus();

            // The byte starts with all bits set until a loaded or read configuration replaces it.
            AdditionalDeviceConfig = 255;
        }

        /// <summary>
        /// Method for finding user with given serial number.
        /// </summary>
        /// <param name="serialNumber">serial number to find.</param>
        /// <returns></returns>
        public RemoteDeviceUser FindUser(UInt32 serialNumber)
        {
            foreach (RemoteDeviceUser usr in Users)
            {
                if (usr.RemoteDevice.SerialNumber == serialNumber)
                    return usr;
            }

            return null;
        }

        /// <summary>
        /// Method for adding remote device to configuration
        /// </summary>
        /// <param name="device">remote device</param>
        /// <returns>
        /// User that will have the added device assigned to him. If user
        /// exists with given serial number then device will be merged to
        /// this user (it will receive his description)
        /// </returns>
        public RemoteDeviceUser AddWithMerge(RemoteDevice device)
        {
            RemoteDeviceUser usr = FindUser(device.SerialNumber);

            if (usr == null)
            {
                usr = new RemoteDeviceUser();
                usr.RemoteDevice = device;
                usr.RemoteDevice.DeviceIndex = (ushort)Users.Count;
                Users.Add(usr);
            }
            else
            {
                // A device whose serial number is already known keeps the stored index and user
                // description; only the device data is replaced.
                device.DeviceIndex = usr.RemoteDevice.DeviceIndex;
                usr.RemoteDevice = device;
            }

            usr.Modified = true;

            // MemoryStatus.DeviceCount has to follow Users.Count after every add and remove.
            UpdateRemoteCount();

            return usr;
        }

        /// <summary>
        /// Load default configuration from file.
        /// </summary>
        /// <returns>
        /// New instance of DeviceConfiguration that hold settings from last configuration save
        /// or null when file not exists.
        /// </returns>
        public static DeviceConfiguration LoadDefault()
        {
            return Load(Common.GetFullPath(Config.Instance.DefaultDeviceConfigurationPath));
        }

        /// <summary>
        /// Load configuration from file.
        /// </summary>
        /// <param name="path">path to file.</param>
        /// <returns>
        /// New instance of DeviceConfiguration that hold settings from the file
        /// or null when file not exists.
        /// </returns>
        public static DeviceConfiguration Load(String path)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(DeviceConfiguration));
            FileStream fs = null;
            DeviceConfiguration tmpDevice = null;

            if (File.Exists(path))
            {
                try
                {
                    fs = new FileStream(path, FileMode.Open);
                    XmlReaderSettings settings = new XmlReaderSettings();
                    // DTDs and external resolution are turned off, so the file cannot pull in
                    // outside entities.
                    settings.DtdProcessing = DtdProcessing.Prohibit;
                    settings.XmlResolver = null;
                    settings.CheckCharacters = false;
                    tmpDevice = (DeviceConfiguration)serializer.Deserialize(XmlReader.Create(fs, settings));
                }
                catch { }

                if (fs != null)
                {
                    fs.Close();
                }
            }
            return tmpDevice;
        }

        /// <summary>
        /// Save current configuration to file - overwritting.
        /// </summary>
        public static void SaveDefault()
        {
            Instance.Save(Common.GetFullPath(Config.Instance.DefaultDeviceConfigurationPath));
        }

        /// <summary>
        /// Save current configuration to specified file - overwritting.
        /// </summary>
        /// <param name="path">path to destination file.</param>
        public void Save(String path)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(DeviceConfiguration));
            FileStream fs = null;
            // Users hidden by the filter are saved too: a full list stands in for the shown one
            // while the file is written, so the views bound to it see no change.
            Filter.UserList shown = users;
            users = new Filter.UserList();
            users.AddRange(shown.AllItems);

            try
            {
                fs = new FileStream(path, FileMode.Create);
                serializer.Serialize(fs, this);
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
                users = shown;
            }
        }

        /// <summary>
        /// Hash code of remote devices (sum of configuration and serial number)
        /// it is calculated on each request
        /// </summary>
        public UInt32 DevicesHashCode
        {
            // The sum uses unsigned 32-bit arithmetic and wraps modulo 2^32. Device order does not
            // affect the result.
            get
            {
                UInt32 hash = 0;

                foreach (RemoteDeviceUser usr in Users)
                {
                    hash += usr.RemoteDevice.RelayConf;
                    hash += usr.RemoteDevice.SerialNumber;
                }

                return hash;
            }
        }

        #region Iportation from config

        /// <summary>
        /// This method merges two lists. First is list of devices and has highest priority.
        /// The goal is to create one list thatn would contain allstructures in the
        /// deviceList and add additional fields (name, decs) if necessary from
        /// the second parameter - descriptionList.
        /// </summary>
        /// <param name="deviceList">list of devices</param>
        /// <param name="descriptionList">additional information list</param>
        /// <returns></returns>
        public List<RemoteDeviceUser> MergeUserLists(
            List<RemoteDevice> deviceList, List<RemoteDeviceUser> descriptionList)
        {
            List<RemoteDeviceUser> devUsers = new List<RemoteDeviceUser>();

            foreach (RemoteDevice dev in deviceList)
            {
                RemoteDeviceUser usr = new RemoteDeviceUser();
                usr.RemoteDevice = dev;

                devUsers.Add(usr);

                foreach (RemoteDeviceUser add in descriptionList)
                {
                    if (usr.SerialNumber == add.SerialNumber)
                    {
                        usr.Description = add.Description;
                        usr.Name = add.Name;
                        usr.VisibleIndex = add.VisibleIndex;
                        break;
                    }
                }
            }

            return devUsers;
        }

        /// <summary>
        /// Replaces the existing user list with new one.
        /// </summary>
        /// <param name="devices">list to replace current device list.</param>
        public void SubstituteUserList(List<RemoteDevice> devices)
        {
            Users.SuspendFilter();

            // The current users are copied before Clear. Otherwise the descriptions to merge would
            // already be gone.
            List<RemoteDeviceUser> usrList =
                MergeUserLists(
                    devices,
                    new List<RemoteDeviceUser>(Users));

            Users.Clear();
            Users.AddRange(usrList);

            // Numbers are assigned after the full list is in place.
            Users.AssignAutomaticNumbers();

            Users.ResumeFilter();
        }
        #endregion


        /// <summary>
        /// This method creates backup files from previous default configurations.
        /// Up to 5 files will be created as "backup[number].xml"
        /// </summary>
        public static void CreateBackups()
        {
            String s, d;

            for (int index = 4; index >= 1; index--)
            {
                s = Common.GetFullPath(
                    "backup" + index + Common.DeviceConfigurationFileExtension);

                d = Common.GetFullPath(
                    "backup" + (index + 1) + Common.DeviceConfigurationFileExtension);

                if (File.Exists(s))
                {
                    File.Copy(s, d, true);
                }
            }

            s = Common.GetFullPath(Config.Instance.DefaultDeviceConfigurationPath);
            d = Common.GetFullPath("backup1" + Common.DeviceConfigurationFileExtension);

            if (File.Exists(s))
            {
                File.Copy(s, d, true);
            }
        }

        /// <summary>
        /// Saves configuration to default file and in separate backup file.
        /// </summary>
        public static void SaveBeforeChanges()
        {
            // The save runs first, so backup1 always equals the configuration that was just saved.
            SaveDefault();
            CreateBackups();
        }

        internal void RemoveRemote(RemoteDeviceUser user)
        {
            Users.Remove(user);
            UpdateRemoteCount();
        }

        private void UpdateRemoteCount()
        {
            // The value is truncated to 16 bits.
            MemoryStatus.DeviceCount = (ushort)Users.Count;
        }
    }


}

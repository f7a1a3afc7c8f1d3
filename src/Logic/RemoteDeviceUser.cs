/*
 * Wraps a RemoteDevice with user data (name, description, expiry, display order) for data binding
 * and XML serialization. Name, VisibleIndex and replacing the device raise PropertyChanged.
 * SerialNumber, Modified and the four button strings read straight through to the wrapped device,
 * so they need it to be non-null. Sorting orders users by VisibleIndex and breaks ties with the
 * device's DeviceIndex.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace RE434_Manager.Logic
{
    public class RemoteDeviceUser : INotifyPropertyChanged, IComparable<RemoteDeviceUser>
    {
        private RemoteDevice remoteDevice;
        public RemoteDevice RemoteDevice
        {
            get { return remoteDevice; }
            set
            {
                // Raises SerialNumber rather than RemoteDevice because SerialNumber is computed
                // from the device and changes with it.
                remoteDevice = value;
                OnPropertyChanged("SerialNumber");
            }
        }

        private bool expires = false;
        public bool Expires
        {
            get { return expires; }
            set { expires = value; }
        }

        private DateTime expiryDate;
        public DateTime ExpiryDate
        {
            get { return expiryDate; }
            set { expiryDate = value; }
        }

        private ushort visibleIndex = 0;
        public ushort VisibleIndex
        {
            get { return visibleIndex; }
            set { visibleIndex = value; OnPropertyChanged("VisibleIndex"); }
        }

        private string name;
        public string Name
        {
            get { return name; }
            set { name = value; 
                OnPropertyChanged("Name"); }
        }
        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        private void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        public string Description { get; set; }
        public uint SerialNumber { get { return RemoteDevice.SerialNumber; } }
        
        /// <summary>
        /// The flag lives on the wrapped device, so it is shared with it; this property itself is
        /// left out of XML.
        /// </summary>
        [XmlIgnore]
        public bool Modified
        {
            get { return remoteDevice.Modified; }
            set { remoteDevice.Modified = value; }
        }

        /// <summary>
        /// Each button reads its own 4-bit group of RelayConf: button 1 takes bits 0-3, button 2
        /// bits 4-7, button 3 bits 8-11 and button 4 bits 12-15. For RelayConf 0x1234, buttons 1 to
        /// 4 pass 4, 3, 2 and 1 to GetFunctionNamesForRelayConfig.
        /// </summary>
        [XmlIgnore]
        public string Button1Config
        {
            get { return Common.GetFunctionNamesForRelayConfig(RemoteDevice.RelayConf & 0x000F); }
        }

        [XmlIgnore]
        public string Button2Config
        {
            get { return Common.GetFunctionNamesForRelayConfig((RemoteDevice.RelayConf >> 4) & 0x000F); }
        }

        [XmlIgnore]
        public string Button3Config
        {
            get { return Common.GetFunctionNamesForRelayConfig((RemoteDevice.RelayConf >> 8) & 0x000F); }
        }

        [XmlIgnore]
        public string Button4Config
        {
            get { return Common.GetFunctionNamesForRelayConfig((RemoteDevice.RelayConf >> 12) & 0x000F); }
        }

        public RemoteDeviceUser()
        {
            // Creates a device up front so the pass-through properties work before another device
            // is assigned.
            remoteDevice = new RemoteDevice();
            VisibleIndex = 0;	
        }
        
        public event PropertyChangedEventHandler PropertyChanged;

        #region IComparable<RemoteDeviceUser> Members

        /// <summary>
        /// Orders by VisibleIndex first. On equal indexes it compares DeviceIndex, and it returns 0
        /// if either device is null. Example: both users at VisibleIndex 2 with DeviceIndex 5 and 7
        /// give a negative result.
        /// </summary>
        public int CompareTo(RemoteDeviceUser other)
        {
            if (visibleIndex != other.visibleIndex)
            {
                return (VisibleIndex.CompareTo(other.VisibleIndex));
            }
            else if (remoteDevice != null && other.remoteDevice != null)
            {
                return (RemoteDevice.DeviceIndex.CompareTo(other.remoteDevice.DeviceIndex));
            }
            else
            {
                return 0;
            }
        }

        #endregion

    }
}

/*
 * Describes one device event by its time, device serial number, event number and a bit mask of
 * started relays, and derives display text from them. The user, user name, index and relay names
 * are looked up through DeviceConfiguration.Instance on each read, and events are ordered by event
 * number alone.
 */
using System;
using System.Text;

namespace RE434_Manager.Logic
{
    public class RemoteDeviceEvent : IComparable<RemoteDeviceEvent>
    {
        public DateTime EventTime { get; set; }
        public string EventTimeString
        {
            get{
                return this.EventTime.ToString("G");
            }
        }
        public uint DeviceSerialNumber { get; set; }
        public ushort StartedRelays { get; set; }
        /// <summary>
        /// Joins the configured names of the started relays in the order Relay1 to Relay4, each
        /// followed by a space; a mask of 0 gives an empty string.
        /// </summary>
        public string StartedRelaysText
        {
            get{
                StringBuilder sb = new StringBuilder();

                sb.Append(GetRelayNameIfStarted(Relay.Relay1));
                sb.Append(GetRelayNameIfStarted(Relay.Relay2));
                sb.Append(GetRelayNameIfStarted(Relay.Relay3));
                sb.Append(GetRelayNameIfStarted(Relay.Relay4));

                return sb.ToString();
            }
        }
        public uint EventNumber { get; set; }

        public RemoteDeviceUser DeviceUser
        {
            get{
                return DeviceConfiguration.Instance.FindUser(this.DeviceSerialNumber);
            }
        }

        public bool IsRegistered { get; set; }
        public string UserName
        {
            get{
                if(this.DeviceUser != null) {
                    return this.DeviceUser.Name;
                }
                else {
                    // An event from serial number 0 with no matching user is shown as coming from
                    // the PC.
                    if (DeviceSerialNumber == 0) {
                        return "PC";
                    }
                    return "";
                }
            }
        }

        public int DeviceIndex
        {
            get{
                if(this.DeviceUser == null || this.DeviceUser.RemoteDevice == null){
                    return 0;
                }
                return this.DeviceUser.VisibleIndex;
            }
        }

        /// <summary>
        /// Leaves IsRegistered false and EventTime at its default, unlike the other constructor.
        /// </summary>
        public RemoteDeviceEvent(){
        }

        public RemoteDeviceEvent(uint deviceSerialNumber, uint eventNumber, ushort startedRelays)
        {
            this.EventTime = DateTime.Now;
            this.DeviceSerialNumber = deviceSerialNumber;
            this.EventNumber = eventNumber;
            this.StartedRelays = startedRelays;
            this.IsRegistered = true;
        }

        private string GetRelayNameIfStarted(Relay relay)
        {
            // Every bit of the relay value must be set in StartedRelays.
            if ((this.StartedRelays & (ushort)relay) == (ushort)relay){
                return DeviceConfiguration.Instance.RelayConfig.GetRelayName(relay) + " ";
            }
            return "";
        }

        public int CompareTo(RemoteDeviceEvent other)
        {
            // Two events with the same number compare equal, which FilteredBindingList.Contains
            // treats as the same item.
            return this.EventNumber.CompareTo(other.EventNumber);
        }
    }
}

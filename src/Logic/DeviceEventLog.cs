/*
 * Holds the shared event log, skips an event that repeats the number added just before it, and
 * saves or loads the log as XML. Events live in a FilteredBindingList, so events hidden by the
 * filter are still stored and Save writes them, while GetEventsForUsers reads only the shown ones.
 */
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using RE434_Manager.Logic.Filter;

namespace RE434_Manager.Logic
{
    public class DeviceEventLog
    {
        /// <summary>
        /// Null until assigned, for example with the result of Load.
        /// </summary>
        private static DeviceEventLog instance;

        public static DeviceEventLog Instance
        {
            get { return DeviceEventLog.instance; }
            set { DeviceEventLog.instance = value; }
        }
        
        public FilteredBindingList<RemoteDeviceEvent> Events { get; set; }

        /// <summary>
        /// Only the last number is compared, so only back-to-back repeats are dropped: numbers 5,
        /// 5, 6, 5 store 5, 6, 5.
        /// </summary>
        public void AddEvent(RemoteDeviceEvent command)
        {
            if (command.EventNumber != this.LastEventID) {
                this.Events.Add(command);
                this.LastEventID = command.EventNumber;
            }
        }

        public uint LastEventID { get; set; }

        public DeviceEventLog()
        {
            this.Events = new FilteredBindingList<RemoteDeviceEvent>();
        }

        public IEnumerable<RemoteDeviceEvent> GetEventsForUsers(params RemoteDeviceUser[] users)
        {
            // Used as a set of serial numbers; Add throws if two of the given users share a serial
            // number.
            Dictionary<uint, object> relevantSerialNumbers = new Dictionary<uint, object>();
            foreach (RemoteDeviceUser user in users) {
                relevantSerialNumbers.Add(user.SerialNumber, null);
            }

            List<RemoteDeviceEvent> relevantEvents = new List<RemoteDeviceEvent>();
            // Enumerates only the events the current filter shows; an empty users array gives an
            // empty list.
            foreach (RemoteDeviceEvent ev in this.Events) {
                if (relevantSerialNumbers.ContainsKey(ev.DeviceSerialNumber)){
                    relevantEvents.Add(ev);
                }
            }
            return relevantEvents;
        }

        public static DeviceEventLog Load(string path)
        {
            XmlSerializer s = new XmlSerializer(typeof(DeviceEventLog));
            FileStream file = null;
            DeviceEventLog eventLog = null;

            // Returns null when the file is missing or cannot be read as a log, since every
            // exception is swallowed here.
            if (File.Exists(path)) {
                try {
                    file = new FileStream(path, FileMode.Open);
                    eventLog = (DeviceEventLog)s.Deserialize(file);
                }
                catch {
                }
                finally {
                    if(file != null){
                        file.Close();
                    }
                }
            }
            return eventLog;
        }

        public void Save(string path)
        {
            XmlSerializer s = new XmlSerializer(typeof(DeviceEventLog));
            FileStream file = null;
            // Events hidden by the filter are saved too; the shown list is put back afterwards.
            FilteredBindingList<RemoteDeviceEvent> shown = this.Events;
            this.Events = new FilteredBindingList<RemoteDeviceEvent>(shown.AllItems);

            try {
                file = new FileStream(path, FileMode.Create);
                // Writes the public Events and LastEventID properties; the static Instance is not
                // written, and any exception still propagates after the finally block.
                s.Serialize(file, this);
            }
            finally {
                if(file != null){
                    file.Close();
                }
                this.Events = shown;
            }
        }

        internal void Clear()
        {
            // LastEventID is kept, so an event with that number is still dropped right after
            // clearing.
            this.Events.Clear();
        }
    }
}

/*
 * Sets the relay configuration to 0 and writes it to the device for each user whose expiry time
 * has passed, skipping devices already at 0 and any check made while the command manager is busy.
 * One list reset is raised on the users list if at least one write succeeded.
 */
using System;
using System.Windows.Forms;

namespace RE434_Manager.Logic
{
    public class UITasks
    {
        public static void CheckDeviceExpiry(CommandManager commManager)
        {
            bool shouldTriggerListReset = false;
            DateTime now = DateTime.Now;

            foreach(RemoteDeviceUser user in DeviceConfiguration.Instance.Users){
                if(user.Expires && now >= user.ExpiryDate && (user.RemoteDevice.RelayConf != 0) && (!commManager.Busy)){
                    // The old value is kept so the in-memory setting can be put back when the
                    // write fails.
                    ushort oldRelayConf = user.RemoteDevice.RelayConf;
                    user.RemoteDevice.RelayConf = 0;
                    if(!commManager.WriteDevice(user.RemoteDevice)){
                        user.RemoteDevice.RelayConf = oldRelayConf; // O dispositivo não pôde ser alterado
                    }
                    else{
                        shouldTriggerListReset = true;
                    }
                }
            }

            if (shouldTriggerListReset) {
                DeviceConfiguration.Instance.Users.TriggerListResetEvent();
            }
        }
    }
}

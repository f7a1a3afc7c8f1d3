using System;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using RE434_Manager;
using RE434_Manager.Logic;
using Xunit;

namespace Manager.Tests
{
    /// <summary>
    /// The receiver jobs, through CommandManager and SerialCommunication on the stand-in's port.
    /// </summary>
    public class ReceiverTests : ReceiverTest
    {
        [Fact]
        public void ReadDeviceStatusFillsAnEmptyConfigurationFromTheReceiver()
        {
            DeviceConfiguration.Instance = new DeviceConfiguration();
            CommandManager manager = new CommandManager(new SerialCommunication(Pumped(new SerialPort(Receiver.LinkPath))));
            RelayConfig relays = new RelayConfig();
            relays.SetRelayFunction(Relay.Relay2, 25);
            Assert.True(manager.SetRelayConfig(relays));
            Assert.True(manager.SetMasterDeviceIndex(1));
            Receiver.Store(0x0ABCDEF1, 0x8421);
            Receiver.Store(22, 0x0012);
            DeviceConfiguration read = new DeviceConfiguration();

            Assert.True(manager.ReadDeviceStatus(read));

            Assert.Equal(new uint[] { 0x0ABCDEF1, 22 }, read.Users.Select(u => u.SerialNumber).ToArray());
            Assert.Equal(0x0012, read.FindUser(22).RemoteDevice.RelayConf);
            Assert.Equal(25, read.RelayConfig.GetRelayFunction(Relay.Relay2));
            Assert.Equal(1, read.MasterDeviceIndex);
        }

        [Fact]
        public void StartSwitchesTheReceiverToNormalMode()
        {
            StartProgram();

            Assert.Contains("receiver: mode normal", ReceiverLog.ToString());
            Assert.False(Receiver.LearnMode);
        }

        [Fact]
        public void LearningTakesRemotesPressedTwice()
        {
            MainForm form = StartProgram();
            TurnOnAdminMode(form);
            Thread remotes = new Thread(delegate ()
            {
                while (!Receiver.LearnMode)
                {
                    Thread.Sleep(10);
                }
                Thread.Sleep(300);
                foreach (uint serial in new uint[] { 1001, 2002 })
                {
                    Receiver.Press(serial, 1);
                    Thread.Sleep(300);
                    Receiver.Press(serial, 2);
                    Thread.Sleep(300);
                }
                Receiver.Press(3003, 1);
                Thread.Sleep(300);
                form.BeginInvoke(new Action(delegate () { Click(form, "buttonEndLearnDevice_Click"); }));
            });
            remotes.Start();

            Click(form, "buttonLearnDevice_Click");

            Assert.False(Receiver.LearnMode);
            Assert.Equal(new uint[] { 1001, 2002 }, DeviceConfiguration.Instance.Users.Select(u => u.SerialNumber).ToArray());
            Assert.All(DeviceConfiguration.Instance.Users, u => Assert.Equal(0x8421, u.RemoteDevice.RelayConf));
            Assert.All(DeviceConfiguration.Instance.Users, u => Assert.True(u.Modified));
            Assert.Equal(new ushort[] { 1, 2 }, DeviceConfiguration.Instance.Users.Select(u => u.VisibleIndex).ToArray());
            Assert.Contains(Resource("MessageLearntRemote"), Log(form));
        }
    }
}

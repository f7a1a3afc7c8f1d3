using System.IO;
using System.Windows.Forms;
using RE434_Manager;
using RE434_Manager.Logic;
using Xunit;

namespace Manager.Tests
{
    public class MainFormTests : AppTest
    {
        [Fact]
        public void StartsInAnEmptyDirectoryAndSavesOnExit()
        {
            MainForm form = ShowMainForm();

            Assert.Same(DeviceConfiguration.Instance.Users, Get<DataGridView>(form, "dataGridViewDevices").DataSource);
            Assert.Same(DeviceEventLog.Instance.Events, Get<DataGridView>(form, "dataGridViewEvents").DataSource);
            Assert.False(Get<GroupBox>(form, "groupBoxRelayConfig").Visible);
            Assert.False(Get<Button>(form, "buttonLearnDevice").Visible);

            var answer = AnswerMessageBox(DialogResult.Yes);
            form.Close();
            answer.Join();

            Assert.True(File.Exists(Path.Combine(Dir, "DeviceConfiguration.dcf")));
            Assert.True(File.Exists(Path.Combine(Dir, "log.xml")));
        }
    }
}

using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using RE434_Manager;
using RE434_Manager.Logic;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Manager.Tests
{
    /// <summary>
    /// Each test runs in its own empty working directory, with the program's static instances
    /// (Config, DeviceConfiguration, DeviceEventLog) cleared.
    /// </summary>
    public abstract class AppTest : IDisposable
    {
        protected readonly string Dir;
        private readonly string previousDir = Directory.GetCurrentDirectory();

        protected AppTest()
        {
            Dir = Path.Combine(Path.GetTempPath(), "re434-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Dir);
            Directory.SetCurrentDirectory(Dir);
            typeof(Config).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            DeviceConfiguration.Instance = null;
            DeviceEventLog.Instance = null;
        }

        public virtual void Dispose()
        {
            foreach (Form form in new System.Collections.Generic.List<Form>(Application.OpenForms.Cast()))
            {
                form.Dispose();
            }
            Directory.SetCurrentDirectory(previousDir);
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }

        /// <summary>
        /// A MainForm shown as the program shows it; its Load has run.
        /// </summary>
        protected static MainForm ShowMainForm()
        {
            MainForm form = new MainForm();
            form.Show();
            Application.DoEvents();
            return form;
        }

        protected static RemoteDeviceUser AddUser(uint serial, string name, ushort relayConf)
        {
            RemoteDeviceUser user = new RemoteDeviceUser();
            user.RemoteDevice = new RemoteDevice { SerialNumber = serial, RelayConf = relayConf };
            user.Name = name;
            user.Description = name + " opis";
            DeviceConfiguration.Instance.Users.Add(user);
            return user;
        }

        /// <summary>
        /// Selects exactly the rows of these remotes in the remotes grid, as a user would.
        /// </summary>
        protected static void SelectRemotes(MainForm form, params uint[] serials)
        {
            DataGridView grid = Get<DataGridView>(form, "dataGridViewDevices");
            grid.ClearSelection();
            foreach (DataGridViewRow row in grid.Rows)
            {
                row.Selected = Array.IndexOf(serials, ((RemoteDeviceUser)row.DataBoundItem).SerialNumber) >= 0;
            }
        }

        protected static T Get<T>(object target, string field)
        {
            Type type = target.GetType();
            while (type.GetField(field, BindingFlags.NonPublic | BindingFlags.Instance) == null)
            {
                type = type.BaseType;
            }
            return (T)type.GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        /// <summary>
        /// A text from the program's resources, as it shows it.
        /// </summary>
        protected static string Resource(string name)
        {
            return (string)typeof(MainForm).Assembly.GetType("RE434_Manager.Properties.Resources")
                .GetProperty(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        /// <summary>
        /// Calls a form's event handler as a click would.
        /// </summary>
        protected static void Click(object target, string handler)
        {
            target.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(target, new object[] { null, EventArgs.Empty });
        }

        /// <summary>
        /// Waits on another thread for an open form that the predicate picks (a modal dialog or a
        /// MessageBox) and runs the action on that form's thread; after 20 s it gives up. If the
        /// action throws, the dialog is closed so the test fails instead of hanging.
        /// </summary>
        protected static Thread Answer(Func<Form, bool> pick, Action<Form> action)
        {
            Thread thread = new Thread(delegate ()
            {
                DateTime until = DateTime.Now.AddSeconds(20);
                while (DateTime.Now < until)
                {
                    foreach (Form form in Application.OpenForms.Cast())
                    {
                        if (form.Visible && pick(form))
                        {
                            form.BeginInvoke(new Action(delegate ()
                            {
                                try
                                {
                                    action(form);
                                }
                                catch
                                {
                                    form.Close();
                                    throw;
                                }
                            }));
                            return;
                        }
                    }
                    Thread.Sleep(50);
                }
            });
            thread.IsBackground = true;
            thread.Start();
            return thread;
        }

        protected static Thread AnswerMessageBox(DialogResult result)
        {
            return Answer(f => f.GetType().Name == "MessageBoxForm", f => f.DialogResult = result);
        }

        /// <summary>
        /// Fills Mono's open or save dialog with the path and accepts it; a null path cancels it.
        /// </summary>
        protected static Thread AnswerFileDialog(string path)
        {
            return Answer(f => f.GetType().Name == "DialogForm", delegate (Form f)
            {
                object dialog = f.GetType().GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
                if (path != null)
                {
                    Get<ComboBox>(dialog, "fileNameComboBox").Text = path;
                }
                typeof(FileDialog).GetMethod(path != null ? "OnClickOpenSaveButton" : "OnClickCancelButton", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(dialog, new object[] { null, EventArgs.Empty });
            });
        }

        /// <summary>
        /// Turns admin mode on as the user does: the admin button, then the default PIN typed into
        /// the PIN dialog.
        /// </summary>
        protected static void TurnOnAdminMode(MainForm form)
        {
            Thread answer = Answer(f => f is PinCodeForm, f =>
            {
                Get<TextBox>(f, "textBoxPin").Text = "Admin";
                Get<Button>(f, "buttonOK").PerformClick();
            });
            Click(form, "buttonInputPin_Click");
            answer.Join();
        }

        /// <summary>
        /// A remote with its user, as a saved configuration holds it.
        /// </summary>
        protected static RemoteDeviceUser Remote(uint serial, ushort deviceIndex, ushort number)
        {
            RemoteDeviceUser user = new RemoteDeviceUser();
            user.RemoteDevice = new RemoteDevice { SerialNumber = serial, DeviceIndex = deviceIndex, RelayConf = 0x8421 };
            user.VisibleIndex = number;
            user.Name = "User " + serial;
            return user;
        }

        /// <summary>
        /// Writes a configuration with these remotes to path ("DeviceConfiguration.dcf" is the one
        /// the program starts with) and returns it.
        /// </summary>
        protected static DeviceConfiguration SaveConfiguration(string path, params RemoteDeviceUser[] users)
        {
            DeviceConfiguration configuration = new DeviceConfiguration();
            foreach (RemoteDeviceUser user in users)
            {
                configuration.Users.Add(user);
            }
            configuration.Save(path);
            return configuration;
        }
    }

    static class FormCollectionExtensions
    {
        public static System.Collections.Generic.IEnumerable<Form> Cast(this FormCollection forms)
        {
            Form[] copy = new Form[forms.Count];
            for (int i = 0; i < copy.Length; i++)
            {
                copy[i] = forms[i];
            }
            return copy;
        }
    }
}

// Part of the DataReceived pump (what Mono lacks): runs the program's own Main in this process
// and attaches the pump to every SerialPort field of its open forms (MainForm.serialPort1), so the
// program receives from the stand-in as it would under .NET Framework.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace RE434_Manager.Stubs
{
    public static class Launcher
    {
        private static readonly Dictionary<Type, FieldInfo[]> portFields = new Dictionary<Type, FieldInfo[]>();

        /// <summary>
        /// Runs the program at path (its Main, on the calling thread, which should be STA) and
        /// returns its exit code.
        /// </summary>
        public static int Run(string path)
        {
            string fullPath = Path.GetFullPath(path);
            string directory = Path.GetDirectoryName(fullPath);

            // The program's own dependencies are next to it, not next to Receiver.exe.
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
            {
                string name = new AssemblyName(e.Name).Name;
                foreach (string extension in new[] { ".dll", ".exe" })
                {
                    string file = Path.Combine(directory, name + extension);
                    if (File.Exists(file))
                    {
                        return Assembly.LoadFrom(file);
                    }
                }
                return null;
            };

            // Mono raises its internal Application.FormAdded on the UI thread as a form's OnLoad
            // starts, before the Load handlers: the pump is then in place for MainForm_Load's
            // mode switch. The watcher below covers anything else.
            EventInfo formAdded = typeof(Application).GetEvent("FormAdded", BindingFlags.Static | BindingFlags.NonPublic);
            if (formAdded != null)
            {
                EventHandler handler = (sender, e) => AttachPorts(sender as Form);
                formAdded.GetAddMethod(true).Invoke(null, new object[] { handler });
            }

            Thread watcher = new Thread(WatchForms);
            watcher.IsBackground = true;
            watcher.Name = "SerialPort watcher";
            watcher.Start();

            return AppDomain.CurrentDomain.ExecuteAssembly(fullPath);
        }

        private static void WatchForms()
        {
            while (true)
            {
                try
                {
                    FormCollection forms = Application.OpenForms;
                    Form[] copy;
                    // Mono's Application.AddForm and RemoveForm lock the collection too.
                    lock (forms)
                    {
                        copy = new Form[forms.Count];
                        for (int i = 0; i < copy.Length; i++)
                        {
                            copy[i] = forms[i];
                        }
                    }
                    foreach (Form form in copy)
                    {
                        AttachPorts(form);
                    }
                }
                catch (Exception)
                {
                    // The collection changed under us; the next round sees it.
                }
                Thread.Sleep(50);
            }
        }

        /// <summary>Attaches the pump to the SerialPort fields of a form (any type in its hierarchy).</summary>
        public static void AttachPorts(Form form)
        {
            if (form == null)
            {
                return;
            }
            foreach (FieldInfo field in PortFields(form.GetType()))
            {
                DataReceivedPump.Attach(field.GetValue(form) as SerialPort);
            }
        }

        private static FieldInfo[] PortFields(Type type)
        {
            lock (portFields)
            {
                FieldInfo[] fields;
                if (!portFields.TryGetValue(type, out fields))
                {
                    List<FieldInfo> found = new List<FieldInfo>();
                    for (Type t = type; t != null && t != typeof(Form); t = t.BaseType)
                    {
                        foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            if (typeof(SerialPort).IsAssignableFrom(field.FieldType))
                            {
                                found.Add(field);
                            }
                        }
                    }
                    fields = found.ToArray();
                    portFields[type] = fields;
                }
                return fields;
            }
        }
    }
}

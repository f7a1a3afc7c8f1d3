/*
 * Base for tests that talk to a ReceiverStandIn over a serial link at Dir/ttyRE434. The
 * constructor writes config.xml naming that link as the COM port, with event sounds off, so a
 * MainForm built afterwards opens it. Every SerialPort passed to Pumped gets DataReceivedPump
 * attached and is detached again in Dispose. Helpers pump the message loop while waiting, answer
 * message boxes from a background thread and count entries in the receiver's log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Windows.Forms;
using RE434_Manager;
using RE434_Manager.Logic;
using RE434_Manager.Stubs;

namespace Manager.Tests
{
    /// <summary>
    /// A test with the receiver stand-in on a pseudo-terminal in the test's directory, named as
    /// the port in config.xml.
    /// </summary>
    public abstract class ReceiverTest : AppTest
    {
        protected readonly ReceiverStandIn Receiver;
        protected readonly StringWriter ReceiverLog = new StringWriter();
        private readonly List<SerialPort> ports = new List<SerialPort>();
        /// <summary>
        /// volatile because the test thread writes it while the answering thread's loop reads it.
        /// </summary>
        private volatile bool answering;

        protected ReceiverTest()
        {
            Receiver = new ReceiverStandIn(Path.Combine(Dir, "ttyRE434"));
            // Writes go through the synchronized wrapper; Count reads the underlying ReceiverLog.
            Receiver.Log = TextWriter.Synchronized(ReceiverLog);
            File.WriteAllText("config.xml", "<?xml version=\"1.0\"?><Config><ComPort>" + Receiver.LinkPath
                + "</ComPort><PlaySoundOnEvent>false</PlaySoundOnEvent></Config>");
        }

        public override void Dispose()
        {
            // Cleared first, so any answering thread leaves its loop after its current 100 ms
            // sleep.
            answering = false;
            base.Dispose();
            foreach (SerialPort port in ports)
            {
                DataReceivedPump.Detach(port);
            }
            Receiver.Dispose();
        }

        protected SerialPort Pumped(SerialPort port)
        {
            DataReceivedPump.Attach(port);
            // Recorded so that Dispose detaches the pump from every port the test used.
            ports.Add(port);
            return port;
        }

        /// <summary>
        /// The main window on the stand-in's port, the DataReceived pump on its serial port.
        /// </summary>
        protected MainForm StartProgram()
        {
            MainForm form = new MainForm();
            // The pump is attached before Show, because starting the window already sends commands
            // (ReceiverTests checks the switch to normal mode).
            Pumped(Get<SerialPort>(form, "serialPort1"));
            form.Show();
            Application.DoEvents();
            return form;
        }

        protected static CommandManager Manager(MainForm form)
        {
            return Get<CommandManager>(form, "commandManager");
        }

        /// <summary>
        /// Pumps the window's messages until the condition holds (10 s at most).
        /// </summary>
        protected static bool WaitFor(Func<bool> condition)
        {
            DateTime until = DateTime.Now.AddSeconds(10);
            while (!condition() && DateTime.Now < until)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            // One more DoEvents and check after the loop, so a condition met right at the deadline
            // still returns true; otherwise the result is false after about 10 s.
            Application.DoEvents();
            return condition();
        }

        /// <summary>
        /// Answers every MessageBox (the command retry question among them) until the test ends.
        /// </summary>
        protected void AnswerEveryMessageBox(DialogResult result)
        {
            answering = true;
            Thread thread = new Thread(delegate ()
            {
                while (answering)
                {
                    // Polls every 100 ms and recognises a box by its type name. DialogResult is
                    // set through BeginInvoke so it runs on the form's own thread, which closes
                    // the modal box.
                    foreach (Form form in Application.OpenForms.Cast())
                    {
                        if (form.Visible && form.GetType().Name == "MessageBoxForm")
                        {
                            form.BeginInvoke(new Action(delegate () { form.DialogResult = result; }));
                        }
                    }
                    Thread.Sleep(100);
                }
            });
            // Background, so a loop that is still running cannot keep the test process alive.
            thread.IsBackground = true;
            thread.Start();
        }

        protected static string Log(MainForm form)
        {
            // Pending messages are handled first, so text appended to richTextBox1 by queued calls
            // is already there.
            Application.DoEvents();
            return Get<RichTextBox>(form, "richTextBox1").Text;
        }

        protected int Count(string text)
        {
            string log = ReceiverLog.ToString();
            int count = 0;
            // Each search resumes one character after the last match, so overlapping matches are
            // counted: "aa" is found twice in "aaa".
            for (int i = log.IndexOf(text); i >= 0; i = log.IndexOf(text, i + 1))
            {
                count++;
            }
            return count;
        }
    }
}

/*
 * Starts the message loop with MainForm as the application's main window.
 */
using System;
using System.Windows.Forms;

namespace RE434_Manager
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new MainForm());
        }
    }
}

/*
 * Builds spreadsheets in the Excel XML format with the CarlosAg.ExcelXmlWriter library for users,
 * channel settings and logged events, and saves them where the user chooses. Each public Print
 * method creates a workbook, registers the bold heading style, adds one or two sheets, then hands
 * the book to SaveWithFileDialog. Every sheet has the same layout: a title row with the sheet name
 * and the current time, an empty row, a heading row, then one row per item. After saving,
 * Config.Instance.OpenReportAfterPrint decides whether the file is opened in Excel or a fallback
 * program.
 */
using System;
using System.Collections.Generic;
using CarlosAg.ExcelXmlWriter;
using System.Windows.Forms;
using System.Diagnostics;

namespace RE434_Manager.Logic
{
    public class ReportWriter
    {
        /// <summary>
        /// Style ID shared by CreateHeadingStyle and AddRow; heading cells only name it, so each
        /// new book must get the style through CreateHeadingStyle.
        /// </summary>
        static string HeadingStyle = "heading";
        static string UserList = "Lista pilotów";
        static string EventList = "Lista zdarzeń";
        static string RelayList = "Konfiguracja kanałów";

        public static void PrintUserConfiguration(List<RemoteDeviceUser> users)
        {
            Workbook book = new Workbook();
            CreateHeadingStyle(book);
            CreateUserConfiguration(book, users);
            SaveWithFileDialog(book, "Lista pilotów.xml");
        }

        /// <summary>
        /// Keeps only logged events whose DeviceSerialNumber matches the RemoteDevice serial number
        /// of one of the given users, in log order; each event scans the whole user list. An empty
        /// user list yields a sheet with headings only.
        /// </summary>
        public static void PrintEvents(List<RemoteDeviceUser> users)
        {
            List<RemoteDeviceEvent> events = new List<RemoteDeviceEvent>();
            foreach (RemoteDeviceEvent action in DeviceEventLog.Instance.Events)
            {
                if (users.Find(user => user.RemoteDevice.SerialNumber == action.DeviceSerialNumber) != null)
                {
                    events.Add(action);
                }
            }
            // events is a List of RemoteDeviceEvent, so this call binds to the IList overload
            // below instead of recursing.
            PrintEvents(events);
        }

        /// <summary>
        /// relays is a bit mask: a channel gets a row only if its Relay bit is set, so 0 gives a
        /// sheet with headings only.
        /// </summary>
        public static void PrintRelayConfig(int relays)
        {
            Workbook book = new Workbook();
            CreateHeadingStyle(book);
            CreateRelayConfiguration(book, relays);
            SaveWithFileDialog(book, "Konfiguracja kanałów.xml");
        }

        /// <summary>
        /// Puts the user sheet and then the channel sheet into one workbook.
        /// </summary>
        public static void PrintConfiguration(List<RemoteDeviceUser> users, int relays)
        {
            Workbook book = new Workbook();
            CreateHeadingStyle(book);
            CreateUserConfiguration(book, users);
            CreateRelayConfiguration(book, relays);
            SaveWithFileDialog(book, "Konfiguracja urządzenia.xml");
        }

        public static void PrintEvents(IList<RemoteDeviceEvent> actions)
        {
            Workbook book = new Workbook();
            CreateHeadingStyle(book);
            CreateEventsList(book, actions);
            SaveWithFileDialog(book, "Lista zdarzeń.xml");
        }

        static void CreateUserConfiguration(Workbook book, List<RemoteDeviceUser> users)
        {
            Worksheet sheet = book.Worksheets.Add(UserList);
            WorksheetRow titleRow = sheet.Table.Rows.Add();
            titleRow.Cells.Add(String.Format("{0} {1}", UserList, DateTime.Now.ToString()));
            AddRow(sheet, false);
            AddRow(sheet, true, "Użytkownik", "Opis", "Nr urzadzenia", "Przycisk 1", "Przycisk 2", "Przycisk 3", "Przycisk 4");
            foreach (RemoteDeviceUser user in users)
            {
                AddRow(sheet, false,
                    user.Name,
                    user.Description,
                    user.SerialNumber.ToString(),
                    GetUserConfigForButton(user, 1),
                    GetUserConfigForButton(user, 2),
                    GetUserConfigForButton(user, 3),
                    GetUserConfigForButton(user, 4));
            }
        }

        /// <summary>
        /// Picks the button's 4-bit group from RelayConf, button 1 in the lowest bits: for
        /// RelayConf 0x1234, button 1 gets 0x4, button 2 gets 0x3 and button 4 gets 0x1. A button
        /// number outside 1 to 4 passes 0.
        /// </summary>
        static string GetUserConfigForButton(RemoteDeviceUser user, int button)
        {
            int buttonsConfig = 0;
            if (button == 1)
                buttonsConfig = user.RemoteDevice.RelayConf & 0x000f;
            else if (button == 2)
                buttonsConfig = (user.RemoteDevice.RelayConf >> 4) & 0x000f;
            else if (button == 3)
                buttonsConfig = (user.RemoteDevice.RelayConf >> 8) & 0x000f;
            else if (button == 4)
                buttonsConfig = (user.RemoteDevice.RelayConf >> 12) & 0x000f;

            return Common.GetFunctionNamesForRelayConfig(buttonsConfig);
        }

        static void CreateRelayConfiguration(Workbook book, int relays)
        {
            Worksheet sheet = book.Worksheets.Add(RelayList);
            WorksheetRow titleRow = sheet.Table.Rows.Add();
            titleRow.Cells.Add(String.Format("{0} {1}", RelayList, DateTime.Now.ToString()));

            AddRow(sheet, false);
            AddRow(sheet, true, "Kanał", "Nazwa", "Funkcja");
            RelayConfig config = DeviceConfiguration.Instance.RelayConfig;
            // A function value of 0 prints "Bistabilne"; any other value is read as tenths of a
            // second, so 25 prints as 2.5 [s], with the current culture's decimal separator.
            if ((relays & (int)Relay.Relay1) != 0)
                AddRow(sheet, false, "1", config.GetRelayName(Relay.Relay1), config.GetRelayFunction(Relay.Relay1) == 0 ? "Bistabilne" : (config.GetRelayFunction(Relay.Relay1) * 0.1).ToString("0.0 [s]"));
            if ((relays & (int)Relay.Relay2) != 0)
                AddRow(sheet, false, "2", config.GetRelayName(Relay.Relay2), config.GetRelayFunction(Relay.Relay2) == 0 ? "Bistabilne" : (config.GetRelayFunction(Relay.Relay2) * 0.1).ToString("0.0 [s]"));
            if ((relays & (int)Relay.Relay3) != 0)
                AddRow(sheet, false, "3", config.GetRelayName(Relay.Relay3), config.GetRelayFunction(Relay.Relay3) == 0 ? "Bistabilne" : (config.GetRelayFunction(Relay.Relay3) * 0.1).ToString("0.0 [s]"));
            if ((relays & (int)Relay.Relay4) != 0)
                AddRow(sheet, false, "4", config.GetRelayName(Relay.Relay4), config.GetRelayFunction(Relay.Relay4) == 0 ? "Bistabilne" : (config.GetRelayFunction(Relay.Relay4) * 0.1).ToString("0.0 [s]"));
        }

        static void CreateEventsList(Workbook book, IList<RemoteDeviceEvent> events)
        {
            Worksheet sheet = book.Worksheets.Add(EventList);
            WorksheetRow titleRow = sheet.Table.Rows.Add();
            titleRow.Cells.Add(String.Format("{0} {1}", EventList, DateTime.Now.ToString()));

            AddRow(sheet, false);
            AddRow(sheet, true, "ID", "Data", "Użytkownik", "Zdarzenie", "Nr pilota");
            foreach (RemoteDeviceEvent action in events)
            {
                // Cells follow the heading order above: event number, time, user, started-relay
                // text and remote serial.
                AddRow(sheet, false, action.EventNumber.ToString(), action.EventTime.ToString(), action.UserName, action.StartedRelaysText, action.DeviceSerialNumber.ToString());
            }
        }

        static void CreateHeadingStyle(Workbook book)
        {
            WorksheetStyle headingStyle = book.Styles.Add(HeadingStyle);
            headingStyle.Font.Bold = true;
            headingStyle.Font.Size = 12;
        }

        static void SaveWithFileDialog(Workbook workbook, string defaultFileName)
        {
            SaveFileDialog save = new SaveFileDialog();
            save.Filter = "Excel file |*.xml";
            save.FileName = defaultFileName;
            // Cancelling the dialog saves nothing and opens nothing.
            if (save.ShowDialog() == DialogResult.OK)
            {
                workbook.Save(save.FileName);
                if (Config.Instance.OpenReportAfterPrint)
                {
                    try
                    {
                        // Starts Excel by executable name, quoting the path so spaces survive; if
                        // that throws, it falls back to Common.OpenOfficeExcelPath when that is
                        // not null, and a second failure is ignored.
                        Process.Start("EXCEL.EXE", "\"" + save.FileName + "\"");
                    }
                    catch
                    {
                        try
                        {
                            string path = Common.OpenOfficeExcelPath;
                            if (path != null)
                                Process.Start(path, "\"" + save.FileName + "\"");
                        }
                        catch
                        {
                            // nie udalo sie otworzyc pliku
                        }
                    }
                }
            }
        }

        static void AddRow(Worksheet sheet, bool heading, params string[] cells)
        {
            // With no cells this adds an empty spacer row; heading cells carry the style ID, other
            // cells are plain text.
            WorksheetRow row = sheet.Table.Rows.Add();
            foreach (string cell in cells)
            {
                if (heading)
                    row.Cells.Add(new WorksheetCell(cell, HeadingStyle));
                else
                    row.Cells.Add(cell);
            }
        }
    }
}

// Stand-in for the CarlosAg.ExcelXmlWriter library, which no registry here serves: only the
// members that ReportWriter calls, writing a real Excel 2003 XML spreadsheet (SpreadsheetML).
using System.Collections.Generic;
using System.Xml;

namespace CarlosAg.ExcelXmlWriter
{
    public class Workbook
    {
        const string ss = "urn:schemas-microsoft-com:office:spreadsheet";

        public WorksheetCollection Worksheets { get; } = new WorksheetCollection();
        public WorksheetStyleCollection Styles { get; } = new WorksheetStyleCollection();

        public void Save(string path)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            using (XmlWriter writer = XmlWriter.Create(path, settings))
            {
                writer.WriteProcessingInstruction("mso-application", "progid=\"Excel.Sheet\"");
                writer.WriteStartElement("", "Workbook", ss);
                writer.WriteAttributeString("xmlns", "ss", null, ss);
                writer.WriteStartElement("", "Styles", ss);
                foreach (WorksheetStyle style in Styles)
                {
                    writer.WriteStartElement("", "Style", ss);
                    writer.WriteAttributeString("ss", "ID", ss, style.ID);
                    writer.WriteStartElement("", "Font", ss);
                    if (style.Font.Bold)
                    {
                        writer.WriteAttributeString("ss", "Bold", ss, "1");
                    }
                    if (style.Font.Size > 0)
                    {
                        writer.WriteAttributeString("ss", "Size", ss, style.Font.Size.ToString());
                    }
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                foreach (Worksheet sheet in Worksheets)
                {
                    writer.WriteStartElement("", "Worksheet", ss);
                    writer.WriteAttributeString("ss", "Name", ss, sheet.Name);
                    writer.WriteStartElement("", "Table", ss);
                    foreach (WorksheetRow row in sheet.Table.Rows)
                    {
                        writer.WriteStartElement("", "Row", ss);
                        foreach (WorksheetCell cell in row.Cells)
                        {
                            writer.WriteStartElement("", "Cell", ss);
                            if (cell.StyleID != null)
                            {
                                writer.WriteAttributeString("ss", "StyleID", ss, cell.StyleID);
                            }
                            writer.WriteStartElement("", "Data", ss);
                            // Every cell is written with type String in this stub, whatever its
                            // text; the library lets a cell carry another data type, such as a
                            // number.
                            writer.WriteAttributeString("ss", "Type", ss, "String");
                            writer.WriteString(cell.Data);
                            writer.WriteEndElement();
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }
    }

    public class WorksheetCollection : List<Worksheet>
    {
        public Worksheet Add(string name)
        {
            Worksheet sheet = new Worksheet(name);
            Add(sheet);
            return sheet;
        }
    }

    public class Worksheet
    {
        public Worksheet(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public WorksheetTable Table { get; } = new WorksheetTable();
    }

    public class WorksheetTable
    {
        public WorksheetRowCollection Rows { get; } = new WorksheetRowCollection();
    }

    public class WorksheetRowCollection : List<WorksheetRow>
    {
        public WorksheetRow Add()
        {
            WorksheetRow row = new WorksheetRow();
            Add(row);
            return row;
        }
    }

    public class WorksheetRow
    {
        public WorksheetCellCollection Cells { get; } = new WorksheetCellCollection();
    }

    public class WorksheetCellCollection : List<WorksheetCell>
    {
        public WorksheetCell Add(string text)
        {
            WorksheetCell cell = new WorksheetCell(text, null);
            Add(cell);
            return cell;
        }
    }

    public class WorksheetCell
    {
        public WorksheetCell(string text, string styleID)
        {
            Data = text;
            StyleID = styleID;
        }

        public string Data { get; }
        public string StyleID { get; }
    }

    public class WorksheetStyleCollection : List<WorksheetStyle>
    {
        public WorksheetStyle Add(string id)
        {
            WorksheetStyle style = new WorksheetStyle(id);
            Add(style);
            return style;
        }
    }

    public class WorksheetStyle
    {
        public WorksheetStyle(string id)
        {
            ID = id;
        }

        public string ID { get; }
        public WorksheetFont Font { get; } = new WorksheetFont();
    }

    public class WorksheetFont
    {
        public bool Bold { get; set; }
        public int Size { get; set; }
    }
}

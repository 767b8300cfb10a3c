// Stand-in for Microsoft.Office.Interop.Word (Microsoft Word is a host program). Only the members
// the code calls. Instead of a Word window, the document the code builds (text, tables, fonts) is
// written as plain text to a file when the application is made visible:
// $WORD_STANDIN_OUTPUT (or %TEMP%/WordStandIn)/DocumentN.txt; the path is printed to the console.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Microsoft.Office.Interop.Word
{
    public enum WdDocumentType { wdTypeDocument = 0 }

    public enum WdDefaultTableBehavior { wdWord9TableBehavior = 1 }

    public enum WdLineStyle { wdLineStyleNone = 0, wdLineStyleSingle = 1 }

    public enum WdRowHeightRule { wdRowHeightExactly = 2 }

    public enum WdParagraphAlignment { wdAlignParagraphCenter = 1 }

    public enum WdAutoFitBehavior { wdAutoFitContent = 1 }

    public interface Application
    {
        bool Visible { get; set; }
        Documents Documents { get; }
    }

    public class ApplicationClass : Application
    {
        private static int documentNumber;
        private readonly Documents documents = new Documents();
        private bool visible;

        public Documents Documents { get { return documents; } }

        /// <summary>Showing Word writes every open document to its file.</summary>
        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                if (!value) return;

                string folder = Environment.GetEnvironmentVariable("WORD_STANDIN_OUTPUT");
                if (String.IsNullOrEmpty(folder)) folder = Path.Combine(Path.GetTempPath(), "WordStandIn");
                Directory.CreateDirectory(folder);
                foreach (Document document in documents.Items)
                {
                    if (document.FilePath == null)
                        document.FilePath = Path.Combine(folder, "Document" + (++documentNumber) + ".txt");
                    File.WriteAllText(document.FilePath, document.Render(), Encoding.UTF8);
                    Console.WriteLine("Word stand-in: document written to " + document.FilePath);
                }
            }
        }
    }

    public class Documents
    {
        internal readonly List<Document> Items = new List<Document>();

        /// <summary>
        /// The four arguments are ignored here, while Word uses them to pick the template, the
        /// document type and the new document's visibility.
        /// </summary>
        public Document Add(ref object Template, ref object NewTemplate, ref object DocumentType, ref object Visible)
        {
            Document document = new Document();
            Items.Add(document);
            return document;
        }
    }

    /// <summary>
    /// The document's text; each table stands in it as one marker character.
    /// </summary>
    public class Document
    {
        internal const char TableMark = '\u0007';
        internal readonly StringBuilder Text = new StringBuilder();
        internal string FilePath;
        private readonly Tables tables;

        public Document()
        {
            tables = new Tables(this);
        }

        public Tables Tables { get { return tables; } }

        public Range Range(ref object Start, ref object End)
        {
            int start = Start == null ? 0 : Convert.ToInt32(Start);
            int end = End == null ? Text.Length : Convert.ToInt32(End);
            return new Range(this, start, end);
        }

        internal int Clamp(int position)
        {
            return Math.Max(0, Math.Min(position, Text.Length));
        }

        internal string Render()
        {
            StringBuilder result = new StringBuilder();
            int table = 0;
            foreach (char c in Text.ToString())
            {
                if (c == TableMark)
                    result.AppendLine().Append(tables.Items[table++].Render());
                else
                    result.Append(c);
            }
            return result.ToString();
        }
    }

    public class Tables
    {
        private readonly Document document;
        internal readonly List<Table> Items = new List<Table>();

        internal Tables(Document document)
        {
            this.document = document;
        }

        /// <summary>Puts a table of empty cells at the start of the range.</summary>
        public Table Add(Range Range, int NumRows, int NumColumns, ref object DefaultTableBehavior, ref object AutoFitBehavior)
        {
            // Word replaces a range's text with the table unless the range is collapsed; this stub
            // keeps that text, inserts the table at the range's start and ignores both behavior
            // arguments.
            int position = document.Clamp(Range.Start);
            int index = 0;
            for (int i = 0; i < position; i++)
                if (document.Text[i] == Document.TableMark) index++;

            document.Text.Insert(position, Document.TableMark);
            Table table = new Table(document, NumRows, NumColumns);
            Items.Insert(index, table);
            return table;
        }

        internal int PositionOf(Table table)
        {
            int index = Items.IndexOf(table);
            for (int i = 0; i < document.Text.Length; i++)
                if (document.Text[i] == Document.TableMark && index-- == 0) return i;
            return -1;
        }
    }

    /// <summary>
    /// A span of the document's text, or the text of one table cell.
    /// </summary>
    public class Range
    {
        private readonly Document document;
        private readonly Cell cell;
        private int start;
        private int end;
        private readonly Font font = new Font();
        private readonly ParagraphFormat paragraphFormat = new ParagraphFormat();

        internal Range(Document document, int start, int end)
        {
            this.document = document;
            SetRange(start, end);
        }

        internal Range(Cell cell)
        {
            this.cell = cell;
        }

        /// <summary>
        /// A cell's range here starts at 0 and ends at the cell text's length, unlike Word, where
        /// it has positions in the document.
        /// </summary>
        public int Start { get { return cell == null ? start : 0; } }

        public int End { get { return cell == null ? end : cell.Text.Length; } }

        public string Text
        {
            get { return cell != null ? cell.Text : document.Text.ToString(start, end - start); }
            set
            {
                string text = value ?? "";
                if (cell != null)
                {
                    cell.Text = text;
                    return;
                }
                document.Text.Remove(start, end - start).Insert(start, text);
                end = start + text.Length;
            }
        }

        /// <summary>
        /// A document range gets new Font and ParagraphFormat objects that are never rendered, so
        /// setting them changes nothing, unlike Word, where they format the text.
        /// </summary>
        public Font Font { get { return cell != null ? cell.Font : font; } }

        public ParagraphFormat ParagraphFormat { get { return cell != null ? cell.ParagraphFormat : paragraphFormat; } }

        /// <summary>A cell's range stays on its cell.</summary>
        public void SetRange(int Start, int End)
        {
            if (cell != null) return;
            start = document.Clamp(Start);
            end = Math.Max(start, document.Clamp(End));
        }

        public void InsertAfter(string Text)
        {
            if (cell != null)
            {
                cell.Text += Text;
                return;
            }
            document.Text.Insert(end, Text);
            end += Text.Length;
        }

        /// <summary>
        /// Empty in this stub; Word selects the range in its window.
        /// </summary>
        public void Select()
        {
        }
    }

    public class Font
    {
        public string Name { get; set; }
        public float Size { get; set; }
    }

    public class ParagraphFormat
    {
        public WdParagraphAlignment? Alignment { get; set; }
    }

    public class Table
    {
        private readonly Document document;
        private readonly Rows rows;
        private readonly Borders borders = new Borders();

        internal Table(Document document, int rowCount, int columnCount)
        {
            this.document = document;
            rows = new Rows(rowCount, columnCount);
        }

        public Borders Borders { get { return borders; } }

        public Rows Rows { get { return rows; } }

        /// <summary>The table's marker in the document text.</summary>
        public Range Range
        {
            get
            {
                int position = document.Tables.PositionOf(this);
                return new Range(document, position, position + 1);
            }
        }

        /// <summary>
        /// Ignored here; Word fits the columns to their content.
        /// </summary>
        public void AutoFitBehavior(WdAutoFitBehavior Behavior)
        {
        }

        internal string Render()
        {
            StringBuilder result = new StringBuilder();
            foreach (Row row in rows.Items)
            {
                result.Append(borders.Enable != 0 ? "| " : "");
                List<string> cells = new List<string>();
                foreach (Cell cell in row.Cells.Items)
                    cells.Add(cell.Render());
                result.Append(String.Join(borders.Enable != 0 ? " | " : "\t", cells));
                result.AppendLine(borders.Enable != 0 ? " |" : "");
            }
            return result.ToString();
        }
    }

    public class Borders
    {
        public int Enable { get; set; }
        /// <summary>
        /// Only stored here, since rendering looks at Enable alone; Word sets the table's outer
        /// border lines.
        /// </summary>
        public WdLineStyle OutsideLineStyle { get; set; }
    }

    public class Rows
    {
        internal readonly List<Row> Items = new List<Row>();

        internal Rows(int rowCount, int columnCount)
        {
            for (int i = 0; i < rowCount; i++)
                Items.Add(new Row(columnCount));
        }

        /// <summary>Rows are numbered from 1.</summary>
        public Row this[int Index] { get { return Items[Index - 1]; } }
    }

    public class Row
    {
        private readonly Cells cells;

        internal Row(int columnCount)
        {
            cells = new Cells(columnCount);
        }

        public Cells Cells { get { return cells; } }
        /// <summary>
        /// Height and HeightRule are only stored here and never change the output; Word sets the
        /// row's height.
        /// </summary>
        public float Height { get; set; }
        public WdRowHeightRule HeightRule { get; set; }
    }

    public class Cells
    {
        internal readonly List<Cell> Items = new List<Cell>();

        internal Cells(int columnCount)
        {
            for (int i = 0; i < columnCount; i++)
                Items.Add(new Cell());
        }

        /// <summary>Cells are numbered from 1.</summary>
        public Cell this[int Index] { get { return Items[Index - 1]; } }
    }

    public class Cell
    {
        internal string Text = "";
        internal readonly Font Font = new Font();
        internal readonly ParagraphFormat ParagraphFormat = new ParagraphFormat();

        public Range Range { get { return new Range(this); } }

        /// <summary>The text, preceded by its font and alignment where the code set them.</summary>
        internal string Render()
        {
            string format = Font.Name == null ? "" : String.Format("{0} {1}pt", Font.Name, Font.Size);
            if (ParagraphFormat.Alignment == WdParagraphAlignment.wdAlignParagraphCenter)
                format += (format.Length > 0 ? ", " : "") + "center";
            return format.Length > 0 ? "[" + format + "] " + Text : Text;
        }
    }
}

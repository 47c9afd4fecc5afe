using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.UI;

namespace PriviTro
{
    /// <summary>
    /// Builds the HTML table of a page tag: the columns are declared with AddTableHeader (each
    /// spanning columnLength cells), then each row's cells are added to their columns with
    /// AddTableText or AddDropDown and written by RenderTableBodyLine; cells of columns that were
    /// not declared (hidden columns) are left out. Render closes the table and Html holds it.
    /// Cell and text attributes are a class name, "class:…", "style:…" or a colour "#RRGGBB".
    /// </summary>
    public class HtmlBuilder : IDisposable
    {
        private class Column
        {
            public string Name, Caption;
            public int Length;
            public readonly List<Action> Cells = new List<Action>();
            public int Used;
        }

        private readonly StringWriter Writer = new StringWriter();
        private readonly List<Column> Columns = new List<Column>();
        private string TableName = string.Empty, RowClass = string.Empty, RowId = string.Empty, RowAction = string.Empty;
        private bool Opened;

        public HtmlBuilder()
        {
            HtmlWriter = new HtmlTextWriter(Writer);
        }

        /// <summary>The writer of the table, for content of its own between rows.</summary>
        public HtmlTextWriter HtmlWriter { get; }

        /// <summary>The table once rendered.</summary>
        public string Html { get; private set; } = string.Empty;

        public void SetTableName(string Name, Dictionary<string, string> Query) => TableName = Name;

        public void AddTableHeader(string Name, int columnLength = 1) => AddTableHeader(Name, Name, columnLength);

        public void AddTableHeader(string Name, string Caption, int columnLength = 1) =>
            Columns.Add(new Column { Name = Name, Caption = Caption, Length = Math.Max(columnLength, 1) });

        /// <summary>Opens the table for the tag and, with WithHeader, writes the column captions; false when no column was declared.</summary>
        public bool RenderTableHeader(Dictionary<string, string> Query, string Tagging, bool WithHeader = true)
        {
            if (Columns.Count == 0)
                return false;
            HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Id, TableName == string.Empty ? Tagging : TableName);
            HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Table);
            if (WithHeader)
            {
                HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Thead);
                HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Tr);
                foreach (var Column in Columns)
                {
                    if (Column.Length > 1)
                        HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Colspan, Column.Length.ToString());
                    HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Th);
                    HtmlWriter.WriteEncodedText(Column.Caption);
                    HtmlWriter.RenderEndTag();
                }
                HtmlWriter.RenderEndTag();
                HtmlWriter.RenderEndTag();
            }
            HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Tbody);
            Opened = true;
            return true;
        }

        public void SetRowId(string Id) => RowId = Id;

        public void SetRowAction(string Action) => RowAction = Action;

        /// <summary>
        /// Adds a cell to the column: the row's class, the cell's and the text's attribute, the
        /// text (HTML), a second text with its attribute, the cell's title and the cells it spans.
        /// </summary>
        public void AddTableText(string Name, string RowClass, string CellAttribute, string TextAttribute, string Text, string SubText = "", string SubTextAttribute = "", string Title = "", int columnLength = 0) =>
            AddCell(Name, RowClass, CellAttribute, Title, columnLength, () =>
            {
                Write(TextAttribute, Text);
                if (!string.IsNullOrEmpty(SubText))
                {
                    HtmlWriter.WriteBreak();
                    Write(SubTextAttribute, SubText);
                }
            });

        /// <summary>Adds a cell with a drop-down list of the items, the selected one chosen, and its script handlers.</summary>
        public void AddDropDown(string Name, string CellAttribute, string[] Items, string Selected, string Title, string OnFocus, string OnClick, string OnChange, string OnBlur, bool Enabled, int ColumnSpan = 0) =>
            AddCell(Name, string.Empty, CellAttribute, Title, ColumnSpan, () =>
            {
                foreach (var Handler in new[] { ("onfocus", OnFocus), ("onclick", OnClick), ("onchange", OnChange), ("onblur", OnBlur) })
                    HtmlWriter.AddAttribute(Handler.Item1, Handler.Item2);
                if (!Enabled)
                    HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
                HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Select);
                foreach (var Item in Items ?? new string[0])
                {
                    if (Item == Selected)
                        HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Selected, "selected");
                    HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Option);
                    HtmlWriter.WriteEncodedText(Item);
                    HtmlWriter.RenderEndTag();
                }
                HtmlWriter.RenderEndTag();
            });

        private void AddCell(string Name, string RowClass, string CellAttribute, string Title, int ColumnSpan, Action Content)
        {
            var Column = Columns.FirstOrDefault(Entry => Entry.Name == Name);
            if (Column == null)
                return;
            if (this.RowClass == string.Empty)
                this.RowClass = RowClass ?? string.Empty;
            Column.Used += Math.Max(ColumnSpan, 1);
            Column.Cells.Add(() =>
            {
                Attribute(CellAttribute);
                if (!string.IsNullOrEmpty(Title))
                    HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Title, Title);
                if (ColumnSpan > 1)
                    HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Colspan, ColumnSpan.ToString());
                HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Td);
                Content();
                HtmlWriter.RenderEndTag();
            });
        }

        private void Attribute(string Value)
        {
            if (string.IsNullOrEmpty(Value))
                return;
            if (Value.StartsWith("style:"))
                HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Style, Value.Substring(6));
            else if (Value.StartsWith("#"))
                HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Style, "background-color:" + Value);
            else
                HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Class, Value.StartsWith("class:") ? Value.Substring(6) : Value);
        }

        private void Write(string Attribute, string Text)
        {
            if (string.IsNullOrEmpty(Attribute))
            {
                HtmlWriter.Write(Text);
                return;
            }
            this.Attribute(Attribute);
            HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Span);
            HtmlWriter.Write(Text);
            HtmlWriter.RenderEndTag();
        }

        /// <summary>Writes the row of the cells added since the last row, each column filled up to its cells.</summary>
        public void RenderTableBodyLine()
        {
            Attribute(RowClass);
            if (RowId != string.Empty)
                HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Id, RowId);
            if (RowAction != string.Empty)
                HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Onclick, RowAction);
            HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Tr);
            foreach (var Column in Columns)
            {
                Column.Cells.ForEach(Cell => Cell());
                for (; Column.Used < Column.Length; Column.Used++)
                {
                    HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Td);
                    HtmlWriter.RenderEndTag();
                }
                Column.Cells.Clear();
                Column.Used = 0;
            }
            HtmlWriter.RenderEndTag();
            RowClass = RowId = RowAction = string.Empty;
        }

        /// <summary>Closes the table; Html then holds it.</summary>
        public void Render()
        {
            if (Opened)
            {
                HtmlWriter.RenderEndTag();
                HtmlWriter.RenderEndTag();
            }
            Opened = false;
            HtmlWriter.Flush();
            Html = Writer.ToString();
        }

        public void Dispose()
        {
            HtmlWriter.Dispose();
            Writer.Dispose();
        }
    }
}

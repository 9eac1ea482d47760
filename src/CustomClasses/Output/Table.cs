/*
 * Renders a DataTable as plain text in left-justified columns. ToString first scans every cell and
 * every column name to find the widest string in each column. It then writes a header row and one
 * line per DataRow, padding each cell with spaces to that width plus 4 and ending every line with
 * CRLF.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;

namespace ObsaTec.CustomClasses.Output
{
    public class Table : DataTable
    {
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            int[] maxColumnsWidth = new int[this.Columns.Count];

            // Widths come from each cell's ToString, so a DBNull cell counts as an empty string.
            foreach(DataRow row in this.Rows)
            {
                for(int i = 0; i < this.Columns.Count; i++)
                {
                    int colWidth = row[i].ToString().Length;
                    if(maxColumnsWidth[i] < colWidth)
                    {
                        maxColumnsWidth[i] = colWidth;
                    }
                }
            }

            for(int i = 0; i < this.Columns.Count; i++)
            {
                int colWidth = this.Columns[i].ColumnName.Length;
                if (maxColumnsWidth[i] < colWidth)
                {
                    maxColumnsWidth[i] = colWidth;
                }
            }

            for(int i = 0; i < this.Columns.Count; i++)
            {
                string cell = this.Columns[i].ColumnName;
                // For a column "Id" whose widest value is "12345", the width is 5, so the header
                // and every cell in that column are padded to 9 characters.
                sb.Append(Table.PadLeft(cell, maxColumnsWidth[i] + 4));
            }
            sb.Append("\r\n");

            foreach (DataRow row in this.Rows)
            {
                for (int i = 0; i < this.Columns.Count; i++)
                {
                    string cell = row[i].ToString();
                    sb.Append(Table.PadLeft(cell, maxColumnsWidth[i] + 4));
                }
                sb.Append("\r\n");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Despite its name, this method appends spaces on the right, so text ends up
        /// left-justified: "ab" with maxLength 6 becomes "ab" plus 4 spaces. ToString always passes
        /// at least the text's length plus 4, so the count of spaces is never negative.
        /// </summary>
        private static string PadLeft(string text, int maxLength)
        {
            int actualLen = maxLength - text.Length;

            return text + new String(' ', actualLen);
        }
    }
}

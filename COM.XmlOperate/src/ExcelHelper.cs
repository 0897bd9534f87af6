using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ClosedXML.Excel;

namespace COM.XmlOperate
{
    /// <summary>
    /// 导出: writes a grid's rows to an Excel workbook, one sheet with the grid's visible columns of its
    /// column layout (ColumnLayout.xml, group = function id) in display order: their headers, then one
    /// line a row, each cell the row's property of the column's name, in the column's display format.
    /// </summary>
    public static class ExcelHelper
    {
        /// <summary>
        /// Exports list to file. True when the file was written (result tells where); false with the
        /// reason in result when the grid has no layout, there is nothing to write or the file can't be written.
        /// </summary>
        public static bool GetExprotLst(int funcID, string datagridName, IEnumerable list, string file, out string result)
        {
            try
            {
                MyGrid grid = FormatterHelper.GetGrid(funcID, datagridName);
                if (grid == null)
                {
                    result = "没有找到表格" + datagridName + "的列设置";
                    return false;
                }
                if (list == null)
                {
                    result = "没有数据";
                    return false;
                }
                List<MyGrid.Column> columns = grid.ColumnList.Where(c => c.Visible).OrderBy(c => c.DisplayIndex).ToList();
                using (XLWorkbook book = new XLWorkbook())
                {
                    IXLWorksheet sheet = book.Worksheets.Add(datagridName);
                    for (int col = 0; col < columns.Count; col++)
                    {
                        sheet.Cell(1, col + 1).Value = columns[col].HeaderText;
                    }
                    int line = 1;
                    foreach (object item in list)
                    {
                        line++;
                        for (int col = 0; col < columns.Count; col++)
                        {
                            PropertyInfo property = item.GetType().GetProperty(columns[col].ColName);
                            sheet.Cell(line, col + 1).Value = Format(property?.GetValue(item, null), columns[col].DisplayFormat);
                        }
                    }
                    using (FileStream stream = new FileStream(file, FileMode.Create, FileAccess.Write))
                    {
                        book.SaveAs(stream);
                    }
                }
                result = "导出成功：" + file;
                return true;
            }
            catch (Exception ex)
            {
                result = ex.Message;
                return false;
            }
        }

        /// <summary>A value as the grid shows it: with the column's format ("N2" or "{0:N2}"), dates as yyyy-MM-dd.</summary>
        private static string Format(object value, string format)
        {
            if (value == null)
            {
                return string.Empty;
            }
            if (!string.IsNullOrEmpty(format))
            {
                return format.Contains("{") ? string.Format(format, value) : value is IFormattable f ? f.ToString(format, null) : value.ToString();
            }
            return value is DateTime date ? date.ToString("yyyy-MM-dd") : value.ToString();
        }
    }
}

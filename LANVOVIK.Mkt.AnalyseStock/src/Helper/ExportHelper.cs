/*
 * Exports the rows of a grid held by a dynamic stock object to a tab-separated UTF-8 text file.
 * ExportRealTime reads each grid item's bound property values by reflection, in column order. It
 * then builds a fresh table whose schema comes from CreateRealTimeColumns: fourteen string columns
 * followed by an Int64 _row column. The values are copied into that table and written out. The
 * table sits in a static field that each call replaces, so CreateRealTimeColumns must run after
 * the table is created and before any row is made.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Data;
using System.Linq;
using Alnonex.Framework.H5Service;
using Alnonex.Framework.H5Common;
using Alnonex.Framework.H5Common.Service.H5;
using LANVOVIK.Controls;
namespace LANVOVIK.Mkt.AnalyseStock.Helper
{
    class ExportHelper
    {
        /// <summary>
        /// Holds the table of the latest export; ExportRealTime replaces it at the start of each
        /// call.
        /// </summary>
        private static DataTable dtRealTime;

        #region 导出实时弹框数据
        internal static void ExportRealTime(dynamic CurrentStock, dynamic path)
        {

            // Resolved at runtime through dynamic binding, so an object without a dg member fails
            // here before any file is touched.
            var dataGrid = CurrentStock.dg;
            dtRealTime = H5DataBase.CreateDataTable("L2RealTime");
            // Columns must exist before NewRow is called, because each new row takes the table's
            // schema at that moment.
            CreateRealTimeColumns();
            List<List<dynamic>> sourcedata = new List<List<dynamic>>();
            for (int i = 0; i < dataGrid.Items.Count; i++)
            {
                List<dynamic> list = new List<dynamic>();
                object item = dataGrid.Items[i];
                foreach (var gridColumn in dataGrid.Columns)
                {
                    var binding = gridColumn.Binding;
                    // Columns without a binding path add no value, so a value's list position
                    // follows bound columns only and maps to table columns purely by position.
                    if (binding != null && binding.Path != null)
                    {
                        // The path is looked up as one property name on the item's type; a dotted
                        // path or a null item yields null for that cell.
                        var property = item == null ? null : item.GetType().GetProperty((string)binding.Path.Path);
                        list.Add(property == null ? null : property.GetValue(item, null));
                    }
                }
                sourcedata.Add(list);
            }
            // One row a grid row: its bound values in column order, then its index in _row.
            for (int i = 0; i < sourcedata.Count; i++)
            {
                DataRow row = dtRealTime.NewRow();
                // The last table column is _row, so at most fourteen values are copied: a grid
                // with sixteen bound columns loses its last two, and one with ten leaves the rest
                // DBNull.
                for (int j = 0; j < sourcedata[i].Count && j < dtRealTime.Columns.Count - 1; j++)
                {
                    // Non-null values are stored as their Convert.ToString text, matching the
                    // string column types.
                    row[j] = sourcedata[i][j] == null ? (object)DBNull.Value : Convert.ToString(sourcedata[i][j]);
                }
                row["_row"] = i;
                dtRealTime.Rows.Add(row);
            }
            // Written as text, tab-separated, under a header row of the column names.
            using (StreamWriter writer = new StreamWriter((string)path, false, System.Text.Encoding.UTF8))
            {
                writer.WriteLine(string.Join("\t", dtRealTime.Columns.Cast<DataColumn>().Select(c => c.ColumnName)));
                foreach (DataRow row in dtRealTime.Rows)
                {
                    // DBNull cells come out as empty fields, and _row as the row's zero-based
                    // index.
                    writer.WriteLine(string.Join("\t", row.ItemArray));
                }
            }
        }

        #endregion

        #region 实时win创建列
        /// <summary>
        /// The order here fixes which grid value lands in which column; _row must stay last, since
        /// ExportRealTime reserves the final column for it.
        /// </summary>
        private static void CreateRealTimeColumns()
        {
            var PriceColumn = H5DataBase.createDataColumn("现价", "System.String");
            var ChgRatioColumn = H5DataBase.createDataColumn("涨跌幅", "System.String");
            var ChgFeeColumn = H5DataBase.createDataColumn("涨跌额", "System.String");
            var PreCloseColumn = H5DataBase.createDataColumn("昨收", "System.String");
            var ChgSpeedColumn = H5DataBase.createDataColumn("涨速", "System.String");
            var AmpRatioColumn = H5DataBase.createDataColumn("振幅", "System.String");
            var CapColumn = H5DataBase.createDataColumn("总市值", "System.String");
            var PECColumn = H5DataBase.createDataColumn("市盈率", "System.String");
            var FloatCapColumn = H5DataBase.createDataColumn("流通市值", "System.String");
            var EquityColumn = H5DataBase.createDataColumn("股本", "System.String");
            var CaptialColumn = H5DataBase.createDataColumn("流通股", "System.String");
            var ROEColumn = H5DataBase.createDataColumn("ROE", "System.String");
            var RANKSCALEColumn = H5DataBase.createDataColumn("规模", "System.String");
            var EPSColumn = H5DataBase.createDataColumn("EPS", "System.String");
            var ROWColumn = H5DataBase.createDataColumn("_row", "System.Int64");

            dtRealTime.Columns.Add(PriceColumn);
            dtRealTime.Columns.Add(ChgRatioColumn);
            dtRealTime.Columns.Add(ChgFeeColumn);
            dtRealTime.Columns.Add(PreCloseColumn);
            dtRealTime.Columns.Add(ChgSpeedColumn);
            dtRealTime.Columns.Add(AmpRatioColumn);
            dtRealTime.Columns.Add(CapColumn);
            dtRealTime.Columns.Add(PECColumn);
            dtRealTime.Columns.Add(FloatCapColumn);
            dtRealTime.Columns.Add(EquityColumn);
            dtRealTime.Columns.Add(CaptialColumn);
            dtRealTime.Columns.Add(ROEColumn);
            dtRealTime.Columns.Add(RANKSCALEColumn);
            dtRealTime.Columns.Add(EPSColumn);
            dtRealTime.Columns.Add(ROWColumn);
        }
        #endregion
    }
}

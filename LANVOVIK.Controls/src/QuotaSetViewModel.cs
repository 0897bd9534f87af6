/*
 * Supports choosing which columns a quote grid shows. Its properties read colors, column lists and
 * the grid configuration through QuotationModel, and their setters go through AssignmentProperty.
 * GetAllColumnsNameDic maps each display name to whether that column is shown, comparing the full
 * set CManCols with the shown set ManCols. SaveColumnsResult and DefaultColumnsResult rebuild
 * ManCols, from showColName or from the static Basic/Extend columns, then write the configuration
 * through the ManipulateDG singleton.
 */
using COM.CommonViewModels;
using COM.XmlOperate;
using HSUCF.WPF.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;

namespace LANVOVIK.Controls
{
    public class QuotaSetViewModel : ViewModelBase
    {
        private Dictionary<string, bool> columnsNameDic;

        public QuotaSetViewModel(ConfigDatagrid stockCol)
        {
        }
        /// <summary>
        /// 获取所有栏位的数据
        /// </summary>
        public void GetAllColumnsNameDic(ConfigDatagrid stockCols)
        {
            // Keyed by the column object, so the same ConfigCol appearing twice in CManCols would
            // throw on Add.
            Dictionary<ConfigCol,string> dicColumns = new Dictionary<ConfigCol, string>();
            foreach (ConfigCol col in stockCols.CManCols)
            {
                // IndexOf > 0 requires the character to occur but not as the first character; a
                // header that starts with it goes to the else branch unchanged.
                if (col.ColumnHeader .IndexOf("买") > 0 || col.ColumnHeader.IndexOf("卖") > 0)
                {
                    if (col.ColumnHeader.IndexOf("档") > 0)
                    {
                        // Keeps the text before the last 五 and appends index + 4 + (character
                        // before 五 - '0'), then 档. Example: "委买1五档" gives index 3, so 3 + 4 + 1 =
                        // 8 and the result is "委买18档". If 五 is missing, Substring throws.
                        int index = col.ColumnHeader.LastIndexOf("五");
                        string resultName = col.ColumnHeader.Substring(0, index) + (index + 4 + col.ColumnHeader[index - 1] - '0') + "档";
                        dicColumns.Add(col, resultName);
                    }
                    else
                    {
                        dicColumns.Add(col,col.ColumnHeader);
                    }
                }
                else
                    dicColumns.Add(col, col.ColumnHeader);
            }
            // Sorts by display name and re-keys by it, so two columns ending with the same name
            // raise ArgumentException; each value is true when that column object is in ManCols.
            dic_ColumnsName = dicColumns.OrderBy(q => q.Value).ToDictionary(q => q.Value, q => stockCols.ManCols.Contains(q.Key));
        }


        /// <summary>
        /// 红颜色
        /// </summary>
        public SolidColorBrush brushRise { get => QuotationModel.RiseBrush; set => AssignmentProperty("brushRise", value); }

        /// <summary>
        /// 边框颜色
        /// </summary>
        public SolidColorBrush borderBrushColor { get => QuotationModel.BorderBrushColor; set => AssignmentProperty("borderBrushColor", value); }

        /// <summary>
        /// 绿颜色
        /// </summary>
        public SolidColorBrush brushDrop { get => QuotationModel.DropBrush; set => AssignmentProperty("brushDrop", value); }

        /// <summary>
        /// 灰颜色
        /// </summary>
        public SolidColorBrush brushPar { get => QuotationModel.ParBrush; set => AssignmentProperty("brushPar", value); }

        /// <summary>
        /// Like the brushes above, these forward to QuotationModel, and each setter passes its own
        /// property name as a string to AssignmentProperty.
        /// </summary>
        public SolidColorBrush rowSelectBackground { get => QuotationModel.RowSelectBackground; set => AssignmentProperty("rowSelectBackground", value); }

        public SolidColorBrush firstRowBackground { get => QuotationModel.FirstRowBackground; set => AssignmentProperty("firstRowBackground", value); }

        public SolidColorBrush firstColumnBackground { get => QuotationModel.FirstColumnBackground; set => AssignmentProperty("firstColumnBackground", value); }

        public SolidColorBrush arrowColor { get => QuotationModel.ArrowColor; set => AssignmentProperty("arrowColor", value); }
        /// <summary>
        /// 列名列表 -- 固定第一栏为 “序号”
        /// </summary>
        public ObservableCollection<string> showColName { get => QuotationModel.showColName; set => AssignmentProperty("showColName", value); }
        //  初始化时告知窗口栏位
        public ObservableCollection<string> allColName { get => QuotationModel.allColName; set => AssignmentProperty("allColName", value); }
        public Dictionary<string, string> allColumns { get => QuotationModel.allColumns; set => AssignmentProperty("allColumns", value); }
        public ObservableCollection<string> BasicColumns { get => QuotationModel.BasicColumns; set => AssignmentProperty("BasicColumns", value); }
        public ObservableCollection<string> ExtendColumns { get => QuotationModel.ExtendColumns; set => AssignmentProperty("ExtendColumns", value); }
        public Dictionary<string, bool> dic_ColumnsName { get => QuotationModel.dic_ColumnsName; set => AssignmentProperty("dic_ColumnsName", value); }
        public List<string> listFontFamily { get => QuotationModel.listFontFamily; set => AssignmentProperty("listFontFamily", value); }
        public Dictionary<string, string> showColItem { get => QuotationModel.showColItem; set => AssignmentProperty("showColItem", value); }
        public ConfigDatagrid stockColumn { get => QuotationModel.stockCols; set => AssignmentProperty("stockColumn", value); }
        public ObservableCollection<string> QuotationFiled { get => QuotationModel.QuotationFiled; set => AssignmentProperty("QuotationFiled", value); }
        /// <summary>
        /// 设置栏位列表
        /// </summary>
        /// <param name="columns"></param>
        /// <param name="columnList"></param>
        public void SetColumnList(List<string> columns, ObservableCollection<string> columnList)
        {
            // Clearing happens before the count check, so fewer than three columns leave
            // columnList empty rather than unchanged: two columns give an empty list, and three
            // give all three in order.
            columnList.Clear();
            if (columns.Count < 3)
            {
                return;
            }
            foreach (string column in columns)
            {
                columnList.Add(column);
            }
        }
        /// <summary>
        /// 获取从配置文件中读取到的所有栏位
        /// </summary>
        /// <param name="columns"></param>
        /// <returns></returns>
        private Dictionary<string, string> GetBasicColumns(List<ConfigCol> columns)
        {
            return columns.Where(q => q.StaticSettings == true && q.ColumnFilter == "Basic").ToDictionary(q => q.ColumnFilter, t => t.ColumnHeader);
        }
        private Dictionary<string, string> GetExtendColumns(List<ConfigCol> columns)
        {
            // Keys come from ColumnFilter, so two static non-Basic columns with the same filter
            // value raise ArgumentException.
            return columns.Where(q => q.StaticSettings == true && q.ColumnFilter != "Basic").ToDictionary(q => q.ColumnFilter, t => t.ColumnHeader);
        }
        /// <summary>
        /// 保存栏位选择结果
        /// </summary>
        public void SaveColumnsResult()
        {
            // ManCols is rebuilt from scratch. Every CManCols entry whose header equals a name in
            // showColName is marked Hide and appended in showColName order. Names with no matching
            // column are dropped, and a header shared by several columns adds each of them.
            stockColumn.ManCols.Clear();
            List<ConfigCol> cols = new List<ConfigCol>();
            showColName.ToList().ForEach(q =>
            {
                stockColumn.CManCols.Where(c => c.ColumnHeader == q).ToList().ForEach(t =>
                {
                    t.IsRowHide = "Hide";
                    cols.Add(t);
                });
            });
            cols.ForEach(q => stockColumn.ManCols.Add(q));
                // Runs after ManCols is refilled, so the written file reflects the new selection.
                ManipulateDG.GetInstance().SaveDatagridConfigFile();
        }
        /// <summary>
        /// 恢复默认选择
        /// </summary>
        public void DefaultColumnsResult()
        {
            // 将配置文件展示行情名字清空
            showColName.Clear();
            // Both lists are emptied first so the defaults replace the current choice instead of
            // adding to it.
            stockColumn.ManCols.Clear();
            // 获取静态配置栏位
            var colsList = stockColumn.CManCols.Where(q => q.StaticSettings == true && (q.ColumnFilter == "Basic" || q.ColumnFilter == "Extend"));
            // 将静态配置栏位添加到“展示栏位”队列
            colsList.ToList().ForEach(q => showColName.Add(q.ColumnHeader));
            // Headers are looked up again in CManCols, so any column sharing a header with a
            // static Basic or Extend column, static or not, is also marked Hide and added.
            showColName.ToList().ForEach(q =>
            {
                stockColumn.CManCols.Where(c => c.ColumnHeader == q).ToList().ForEach(t =>
                {
                    t.IsRowHide = "Hide";
                    stockColumn.ManCols.Add(t);
                });
            });
            // 写入配置文件
            ManipulateDG.GetInstance().SaveDatagridConfigFile();
        }
    }
}

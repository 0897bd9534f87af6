/*
 * Turns compact numeric time and date strings into display text, builds WPF DataGrid columns from
 * a stored grid layout, and reads typed values from DataTable rows. Column building starts at
 * DisplayDatagrid, which looks up a MyGroup by function id and a MyGrid by name through
 * MyColumnLayout. It then hands each visible column, in DisplayIndex order, to one creator per
 * column type. Text columns take their cell style from three shared static styles that
 * InitHorAliStyle fills from application resources, so it should run before DisplayDatagrid.
 * GetGrid and GetT2OutParaDic reuse the same lookup to read column values instead of building
 * columns.
 */
using COM.XmlOperate.KeyValueCvt;
using HSUCF.WPF.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;

namespace COM.XmlOperate
{
    

    public static class FormatterHelper
    {
        /// <summary>
        /// Cell styles handed out by String2Horali. They stay null until InitHorAliStyle finds the
        /// resources, and a null CellStyle leaves the grid's default cell style in place.
        /// </summary>
        private static Style rightCell = null;
        private static Style leftCell = null;
        private static Style centerCell = null;
        /// <summary>
        /// One converter instance shared by every text column whose layout gives a converter
        /// parameter; each binding passes its own parameter to it.
        /// </summary>
        private static IValueConverter cvtTrade = new String2TradeValue();


        /// <summary>
        /// Expands a digit-only time of up to six digits into HH:mm:ss, padding missing parts with
        /// zeros on the left. A null input throws on Length. A non-digit first character in a
        /// string of six or more throws from Convert.ToDecimal.
        /// </summary>
        public static string DealTime(this String time)
        {
            // Only the first five or six characters are read here; anything after them is ignored.
            if (time.Length >= 6)
            {
                String hour;
                String min;
                String sec;
                // A leading digit above 2 cannot start a two-digit hour, so it is read as a
                // one-digit hour: "930150" gives 09:30:15 and the final 0 is dropped.
                if (Convert.ToDecimal(time.Substring(0, 1)) > 2)//一位小时
                {
                    hour = "0" + time.Substring(0, 1);
                    min = time.Substring(1, 2);
                    sec = time.Substring(3, 2);
                    return hour + ":" + min + ":" + sec;
                }
                else//两位小时
                {
                    hour = time.Substring(0, 2);
                    min = time.Substring(2, 2);
                    sec = time.Substring(4, 2);
                    return hour + ":" + min + ":" + sec;
                }
            }
            else
            {
                #region 
                // Shorter strings are read as right-aligned HMMSS: "93015" gives 09:30:15, "3015"
                // gives 00:30:15, "915" gives 00:09:15, "15" gives 00:00:15 and "5" gives
                // 00:00:05. Five characters always get a one-digit hour, whatever the first digit.
                if (time.Length == 5)
                {
                    string hour = "0" + time.Substring(0, 1);
                    string min = time.Substring(1, 2);
                    string sec = time.Substring(3, 2);
                    return hour + ":" + min + ":" + sec;
                }
                else if (time.Length == 4)
                {
                    string hour = "00";
                    string min = time.Substring(0, 2);
                    string sec = time.Substring(2, 2);
                    return hour + ":" + min + ":" + sec;
                }
                else if (time.Length == 3)
                {
                    string hour = "00";
                    string min = "0" + time.Substring(0, 1);
                    string sec = time.Substring(1, 2);
                    return hour + ":" + min + ":" + sec;
                }
                else if (time.Length == 2)
                {
                    string hour = "00";
                    string min = "00";
                    string sec = time.Substring(0, 2);
                    return hour + ":" + min + ":" + sec;
                }
                else if (time.Length == 1)
                {
                    string hour = "00";
                    string min = "00";
                    string sec = "0" + time.Substring(0, 1);
                    return hour + ":" + min + ":" + sec;
                }
                else
                {
                    // An empty string comes back unchanged.
                    return time;
                }
                #endregion
            }
        }
        /// <summary>
        /// Inserts dashes after the fourth and sixth characters of an eight-character string (a
        /// 4-2-2 split) without checking for digits. Any other length, empty included, is returned
        /// as is, and null throws on Length.
        /// </summary>
        public static string DealDate(this string date)
        {
            if (date.Length == 8)
            {
                string year = date.Substring(0, 4);
                string month = date.Substring(4, 2);
                string day = date.Substring(6, 2);
                return year + "-" + month + "-" + day;
            }
            else
            {
                return date;
            }
        }

        /// <summary>
        /// Matching is exact and case-sensitive; any other value, null included, falls back to the
        /// center style.
        /// </summary>
        private static Style String2Horali(string str)
        {
            switch (str)
            {
                case "Left":
                    return leftCell;
                case "Right":
                    return rightCell;
                case "Center":
                    return centerCell;
                default:
                    return centerCell;

            }
        }

        /// <summary>
        /// FindResource throws when a key is missing; the exception is logged, and styles assigned
        /// before the failure keep their new values. A resource that is not a Style becomes null
        /// through the as cast.
        /// </summary>
        public static void InitHorAliStyle()
        {
            try
            {
                leftCell = Application.Current.FindResource("leftTradeCell") as System.Windows.Style;
                rightCell = Application.Current.FindResource("rightTradeCell") as System.Windows.Style;
                centerCell = Application.Current.FindResource("centerTradeCell") as System.Windows.Style;
            }
            catch (Exception e1)            
            {
                HSUCF.WPF.Core.UcfContext.LogError(e1.ToString (), null );
            }
            
        }

        /// <summary>
        /// Appends to the given collection without clearing it, so a second call duplicates the
        /// columns. A missing group, grid or column list ends the call with nothing added.
        /// </summary>
        public static void DisplayDatagrid(ObservableCollection<DataGridColumn> columns, string datagridName, int funcID)
        {
            MyColumnLayout myColumnLayout = MyColumnLayout.CreateInstance();
            MyGroup tempGroup = myColumnLayout.FindGroupByName(funcID.ToString());
            if (tempGroup == null)
            {
                return;
            }
            MyGrid tempGrid = tempGroup.FindGridByName(datagridName);
            if (tempGrid == null || tempGrid.ColumnList == null)
            {
                return;
            }
            // The sort is stable, so columns with DisplayIndex 2, 0, 1 are added as 0, 1, 2.
            // Hidden columns are skipped after sorting and leave gaps without shifting the others.
            var query = from t in tempGrid.ColumnList orderby t.DisplayIndex select t;
            foreach (var item in query)
            {
                if (item.Visible == true)
                {
                    DataGridColumn newColumn;
                    // Any ColType without its own case becomes a read-only text column.
                    switch (item.ColumnType)
                    {
                        case ColType.TextBlock:
                            newColumn = CreatTextBlockColumn(item);
                            break;
                        case ColType.Button:
                            newColumn = CreatButtonColumn(item);
                            break;
                        case ColType.CheckBox:
                            newColumn = CreatCheckBoxColumn(item);
                            break;
                        case ColType.TextBox:
                            newColumn = CreatTextBoxColumn(item);
                            break;
                        default:
                            newColumn = CreatTextBlockColumn(item);
                            break;
                    }
                    columns.Add(newColumn);
                    
                }
            }

        }

        /// <summary>
        /// Two-way binding with PropertyChanged writes each toggle back to the source at once.
        /// Unlike the other creators this one sets no header, and sorting is off whatever CanSort
        /// says.
        /// </summary>
        private static DataGridColumn CreatCheckBoxColumn(MyGrid.Column item)
        {
            DataTemplate cellTemplate = new DataTemplate();
            Binding bind = new Binding(item.ColName);
            bind.Mode = BindingMode.TwoWay;
            bind.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            FrameworkElementFactory viewFactory = new FrameworkElementFactory(typeof(HSUCF.WPF.Controls.HsCheckBox));
            viewFactory.SetValue(HsCheckBox.IsCheckedProperty, bind);
            cellTemplate.VisualTree = viewFactory;
            DataGridTemplateColumn dataGridTemplateColumn = new DataGridTemplateColumn
            {
                Width = item.Width,
                CanUserSort = false,
                CellTemplate = cellTemplate,
            };
            return dataGridTemplateColumn;
        }

        /// <summary>
        /// With LostFocus the source is updated only when the box loses focus, not on each
        /// keystroke. Sorting is always off.
        /// </summary>
        private static DataGridColumn CreatTextBoxColumn(MyGrid.Column item)
        {       
            DataTemplate cellTemplate = new DataTemplate();
            Binding bind = new Binding(item.ColName);
            bind.Mode = BindingMode.TwoWay;
            bind.UpdateSourceTrigger = UpdateSourceTrigger.LostFocus;
            FrameworkElementFactory viewFactory = new FrameworkElementFactory (typeof(HSUCF.WPF.Controls.HsTextBox ));
            viewFactory.SetValue ( HsTextBox.TextProperty,bind );
            cellTemplate.VisualTree= viewFactory;
            DataGridTemplateColumn dataGridTemplateColumn = new DataGridTemplateColumn
            {
                Width = item.Width,
                Header = item.HeaderText,
                CanUserSort = false,
                CellTemplate = cellTemplate,
            };
            return dataGridTemplateColumn;
        }

        /// <summary>
        /// The button shows the column value one-way and takes the column's width as its own.
        /// </summary>
        private static DataGridColumn CreatButtonColumn(MyGrid.Column item)
        {
            DataTemplate cellTemplate = new DataTemplate();
            Binding bind = new Binding(item.ColName);
            bind.Mode = BindingMode.OneWay;
            bind.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            FrameworkElementFactory button = new FrameworkElementFactory(typeof(HSUCF.WPF.Controls.HsButton));
            button.SetValue(HsButton.ContentProperty, bind);
            button.SetValue(HsButton.WidthProperty, item.Width);
            cellTemplate.VisualTree = button;
            DataGridTemplateColumn dataGridTemplateColumn = new DataGridTemplateColumn
            {
                Width = item.Width,
                Header = item.HeaderText,
                CanUserSort = false,
                CellTemplate = cellTemplate,
            };
            return dataGridTemplateColumn;
        }

        /// <summary>
        /// Sorting is turned off only when CanSort is false; otherwise the grid's default applies.
        /// </summary>
        private static  DataGridColumn CreatTextBlockColumn(MyGrid.Column item)
        {
            DataGridTextColumn column = new DataGridTextColumn();
            column.Width = item.Width;
            column.Header = item.HeaderText;
            column.CellStyle = String2Horali(item.Halignment );
            if (!item.CanSort)
            {
                column.CanUserSort = false;
            }
            Binding bind = new Binding(item.ColName);
            // Any parameter other than an empty string attaches the shared converter, so a null
            // CoverterPara does too. When both are set, WPF applies the converter first and then
            // DisplayFormat as StringFormat to its result.
            if (item.CoverterPara != string.Empty)
            {
                bind.Converter= cvtTrade;
                bind.ConverterParameter = item.CoverterPara;
            }
            bind.Mode = BindingMode.OneWay;
            bind.StringFormat = item.DisplayFormat;
            column.Binding = bind;

            return column;
        }

        /// <summary>
        /// Returns null when the group exists but the grid does not. The two lookups are chained
        /// with no null check, so if FindGroupByName returns null the call throws
        /// NullReferenceException.
        /// </summary>
        public static MyGrid GetGrid(int funcID, string datagridName)
        {
            MyColumnLayout myColumnLayout = MyColumnLayout.CreateInstance();
            MyGrid tempGrid = myColumnLayout.FindGroupByName(funcID.ToString()).FindGridByName(datagridName);

            return tempGrid;
        }

        /// <summary>
        /// Maps each requested name to the ColValue of the first layout column with that ColName,
        /// or to an empty string when none matches. A duplicate name in listAttr makes Add throw
        /// ArgumentException.
        /// </summary>
        public static Dictionary<string, string> GetT2OutParaDic(int funcID, string datagridName, IEnumerable <string> listAttr)
        {
            Dictionary<string, string> temp = new Dictionary<string, string>();

            

            MyGrid tempGrid = GetGrid(funcID, datagridName);
            foreach (var item in listAttr)
            {
                var result = tempGrid.ColumnList.FirstOrDefault(t => t.ColName == item);
                if (result != null)
                {
                    temp.Add(item, result.ColValue);
                }
                else
                {
                    temp.Add(item, string.Empty);
                }

            }
            return temp;
        }

        /// <summary>
        /// Yields an empty string when colName is empty or the table lacks the column; a DBNull
        /// cell also converts to an empty string.
        /// </summary>
        public static string GetColStringValue(this DataTable dt, DataRow row, string colName)
        {
            string result = string.Empty;
           
            if (colName != string.Empty && dt.Columns.Contains(colName))
            {
                result = row[colName].ToString();
            }
            return result;
        }

        /// <summary>
        /// Parses with the current culture; a missing column, empty cell or unparseable text gives
        /// 0, because TryParse sets the out value to 0 on failure.
        /// </summary>
        public static decimal GetColDecimalValue(this DataTable dt, DataRow row, string colName)
        {
            decimal result = 0;
            if (dt.Columns.Contains(colName))
            {
                decimal.TryParse(row[colName].ToString(), out result);
            }
            return result;
        }
        /// <summary>
        /// A result of 0 is replaced by defaultValue when isUseDefault is true. A real 0, a missing
        /// column and failed parsing all reach 0 first, so with the defaults each returns 1. Unlike
        /// its neighbours this is not an extension method.
        /// </summary>
        public static Int64 GetColLongValue(DataTable dt, DataRow row, string colName, int defaultValue = 1, bool isUseDefault = true)
        {
            Int64 result = 0;
            if (dt.Columns.Contains(colName))
            {
                Int64.TryParse(row[colName].ToString(), out result);
            }
            if (result == 0 && isUseDefault)
            {
                result = defaultValue;
            }
            return result;
        }
        /// <summary>
        /// Same rule for int: text beyond the int range, such as "3000000000", fails TryParse,
        /// becomes 0 and then defaultValue.
        /// </summary>
        public static int GetColIntValue(this DataTable dt, DataRow row, string colName, int defaultValue = 1, bool isUseDefault = true)
        {
            int result = 0;
            if (dt.Columns.Contains(colName))
            {
                int.TryParse(row[colName].ToString(), out result);
            }
            if (result==0&&isUseDefault)
            {
                result = defaultValue;
            }
            return result;
        }

    }
}

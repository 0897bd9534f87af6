using Alnonex.Framework.H5Common;
using HSUCF.WPF.Core;
using System.Windows;
using System.Windows.Media;

namespace LANVOVIK.Controls.Dialog.Model
{
    /// <summary>
    /// Alignment and font weight are held as strings, so bindings rely on WPF type converters to
    /// parse them. A value they cannot parse fails that binding. Brushes stay null until assigned.
    /// </summary>
    public class QuotaModel: ViewModelBase
    {
        /// <summary>
        /// 列对齐方式
        /// </summary>
        public string ColumnAlignment { get; set; }

        /// <summary>
        /// 列字体颜色
        /// </summary>
        public SolidColorBrush ColumnFontColor { get; set; }

        /// <summary>
        /// 列字体
        /// </summary>
        public string ColumnFontFamily { get; set; }

        /// <summary>
        /// 列字体大小
        /// </summary>
        public double ColumnFontSize { get; set; }

        /// <summary>
        /// 列字体加粗
        /// </summary>
        public string ColumnFontWeight { get; set; }

        /// <summary>
        /// 单元格对齐方式
        /// </summary>
        public string CellAlignment { get; set; }

        /// <summary>
        /// 单元格字体颜色
        /// </summary>
        public SolidColorBrush CellFontColor { get; set; }

        /// <summary>
        /// 单元格字体
        /// </summary>
        public string CellFontFamily { get; set; }

        /// <summary>
        /// 单元格字体大小
        /// </summary>
        public double CellFontSize { get; set; }

        /// <summary>
        /// 单元格字体加粗
        /// </summary>
        public string CellFontWeight { get; set; }
    }
}

using System;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using COM.Model;
using HSUCF.WPF.Core;

namespace LANVOVIK.Mkt.AnalyseStock.View.Common
{
    /// <summary>The K-line view's settings.</summary>
    public static class Config
    {
        public static class KLine
        {
            /// <summary>Bars shown at first.</summary>
            public const int DEFAULT_VISIBLE_COUNT = 120;
            /// <summary>Most bars an export takes.</summary>
            public const int EXPORT_FILE_MAX_COUNT = 10000;
            /// <summary>Milliseconds given to the clipboard before the export file is written.</summary>
            public const int TXT_CLIPBOARD_DELAY = 100;
            /// <summary>The folder under the export folder that K-line texts go to.</summary>
            public const string TXT_SAVE_FILE_LINK = "\\KLine\\";
        }

        public static class FilePath
        {
            public static readonly string FileDir = AppDomain.CurrentDomain.BaseDirectory;
            public const string ResoourseFile = "Export";
        }

        public static class StockList
        {
            /// <summary>The market whose goods have local resources to check on a double click.</summary>
            public const string IMarketCode = "CTS";
        }

        public static class Context
        {
            public static bool IsSimpleZh()
            {
                return CultureInfo.CurrentUICulture.Name == "zh-CN";
            }
        }
    }

    /// <summary>The layout's click listener: a click on a listened element publishes its goods.</summary>
    public class LayoutManager
    {
        public static LayoutManager layoutManager = new LayoutManager();

        public void ListenClick(UIElement element, Stock stock)
        {
            element.MouseLeftButtonUp += (s, e) => UcfContext.EventAggregator.Publish(stock, false, stock.ProdCode);
        }
    }
}

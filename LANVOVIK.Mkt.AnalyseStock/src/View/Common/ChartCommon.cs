using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using HSUCF.WPF.Core;

namespace LANVOVIK.Mkt.AnalyseStock.View.Common
{
    /// <summary>The chart views' colours.</summary>
    public static class Colors
    {
        public static readonly Brush AxisBackground = new SolidColorBrush(Color.FromRgb(17, 17, 17));
    }

    /// <summary>Text and date reading of field values.</summary>
    public static class constant
    {
        /// <summary>A text that compares with strings by content.</summary>
        public class cstring
        {
            private readonly string value;

            private cstring(string value)
            {
                this.value = value ?? "";
            }

            public static implicit operator cstring(string value) => new cstring(value);
            public static bool operator ==(cstring a, string b) => (a?.value ?? "") == (b ?? "");
            public static bool operator !=(cstring a, string b) => !(a == b);
            public override bool Equals(object obj) => obj != null && obj.ToString() == value;
            public override int GetHashCode() => value.GetHashCode();
            public override string ToString() => value;
        }

        /// <summary>The value as text ("" for null).</summary>
        public static string CStr(object value)
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture) ?? "";
        }

        public static DateTime CDate(object value)
        {
            return value is DateTime time ? time : DateTime.Parse(CStr(value), CultureInfo.InvariantCulture);
        }
    }

    /// <summary>The chart views' texts by key; a key it does not hold reads as itself.</summary>
    public static class Lang
    {
        private static readonly Dictionary<string, string> texts = new Dictionary<string, string>
        {
            { "hqtz_dwmn", "周期" },
            { "hqtz_tctz", "画线工具" },
            { "hqtz_lstsk", "历史走势" },
            { "hqtz_klinedata", "K线数据" },
            { "hqtz_Date", "日期" },
            { "hqtz_DateTime", "时间" },
            { "hqtz_month", "月" },
            { "hqtz_DQFS", "当前分时" },
            { "hqtz_queding", "确定" },
            { "hqtz_tcycts", "提示" },
            { "hqtz_qx_export_ts", "K线数量过多，不能导出" },
            { "hqtz_ykshxz_ts_no_in", "请先选择商品" },
            { "hqtz_export_stock_bank", "导出商品" },
            { "src_notice", "提示" },
            { "src_has_not_operate", "不能进行此操作" },
        };

        public static string Get(string key)
        {
            return texts.TryGetValue(key, out string text) ? text : key;
        }
    }

    /// <summary>The language of the chart texts: the keys of the info panel's captions.</summary>
    public class Language
    {
        public static Language _instance = new Language();

        public string[] InfoPanelKeys { get; } = { "Date", "Open", "High", "Low", "Close", "Volume", "MA5", "MA10", "MA20", "MA60", "MA120" };
    }

    /// <summary>Reads a property of an instance by name.</summary>
    public static class InstancedType<T>
    {
        public static object InstanceProp(T instance, string name)
        {
            return typeof(T).GetProperty(name)?.GetValue(instance, null);
        }
    }

    public static class MessageBoxEx
    {
        public static MessageBoxResult Show(string message, string caption, MessageBoxButton button, MessageBoxImage image, MessageBoxResult defaultResult)
        {
            return MessageBox.Show(message, caption, button, image, defaultResult);
        }

        /// <summary>The OK button's text stays WPF's own.</summary>
        public static MessageBoxResult Show(string message, string caption, MessageBoxButton button, MessageBoxImage image, MessageBoxResult defaultResult, string okText)
        {
            return MessageBox.Show(message, caption, button, image, defaultResult);
        }
    }

    /// <summary>The volume display modes and the volume series' viewport setting.</summary>
    public static class ValueUtils
    {
        public const int OldVolume = 0;
        public const int NewVolume = 1;
        public const bool IsViewportSensitive = true;
    }

    public enum InfoPanelPositionEnum
    {
        Top
    }

    public static class BindingCheckExtensions
    {
        /// <summary>Logs the user's click on a menu item or button by its name.</summary>
        public static void SetBindingCheck(this FrameworkElement element, string name)
        {
            UcfContext.LogInfo("[K线] " + name);
        }
    }

    /// <summary>The K-line chart's panel layout (rows, margins, sizes) and its indicator setting.</summary>
    public class PictureConfig
    {
        public double PanelMarginTop { get; set; } = 5;
        public double PanelMarginBottom { get; set; } = 5;
        public double LeftOffset { get; set; } = 75;
        public bool UseMinRowHeight { get; set; }
        public int ChartPanelRows { get; set; } = 2;
        public string KLinePanelSize { get; set; } = "200,190";
        public int ScaleAlignment { get; set; }
        public int PanelSizeMode { get; set; }
        public bool ShowIndiators { get; set; } = true;
        public PanelSizes PanelSizes { get; } = new PanelSizes();
    }

    /// <summary>The heights of the chart's panels, top first.</summary>
    public class PanelSizes
    {
        public List<double> Heights { get; } = new List<double>();

        /// <summary>Takes the heights from a comma-separated list ("200,190").</summary>
        public void SetInfo(string sizes)
        {
            Heights.Clear();
            foreach (string size in (sizes ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                Heights.Add(double.Parse(size, CultureInfo.InvariantCulture));
        }
    }

    public class XmlManager
    {
        public static XmlManager Instance { get; } = new XmlManager();

        private readonly PictureConfig pictureConfig = new PictureConfig();

        public PictureConfig GetPictureConfig()
        {
            return pictureConfig;
        }

        /// <summary>The folder exports go to: the user's desktop.</summary>
        public string GetDefaultDesktop()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
        }
    }
}

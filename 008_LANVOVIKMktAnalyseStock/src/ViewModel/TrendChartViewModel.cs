using ModulusFE;
using LANVOVIK.Controls.BaseClass;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using LANVOVIK.Mkt.AnalyseStock.Model;
using COM.Model;
using Alnonex.Framework.H5Common;

namespace LANVOVIK.Mkt.AnalyseStock.ViewModel
{
    /// <summary>
    /// 分时
    /// </summary>
    public partial class TrendChartViewModel : KLineBase
    {
        /// <summary>
        /// 走势类型
        /// </summary>
        public enum TrendType
        {
            /// <summary>
            /// Each value equals the number of days shown, so (int)TrendType.FiveDay gives 5 days.
            /// Keep the numbers in step with the names.
            /// </summary>
            OneDay = 1,
            TwoDay = 2,
            ThreeDay = 3,
            FourDay = 4,
            FiveDay = 5,
            SixDay = 6,
            SevenDay = 7,
            EightDay = 8,
            NineDay = 9
        }
        public event InitialComplete initialComplete;
        private InitialComplete initialCompleteHandler;
        /// <summary>
        /// CurrentStock is a ALRIFENStock, while preStock and most request methods take a
        /// COM.Model.Stock.
        /// </summary>
        public COM.Model.ALRIFENStock CurrentStock { get; set; }

        public List<TrendInfo> StockTrendInfo { get; set; }

        //权息数据
        private List<TrendInfo> exRightTrendInfo;

        public string OptionalBtContent { get; set; }

        public string CurStockName { get; set; }

        //分时坐标第一行显示数据
        public string MIHeader { get; set; }

        public ObservableCollection<PeriodModel> OblistPeriod { get; set; }

        public ObservableCollection<ALRIFENStock> OptionalStocks { get; set; }
        public ObservableCollection<string> TrendTypes { get; set; }

        public Dictionary<string, string> PeriodTypeDic;
        private Dictionary<string,string> MulteTypeDic;
        private Dictionary<string, string> ExcelColTitleDic;
        private Dictionary<string, string> ExcelFenbiColTitleDic;

        //交易分段
        public List<TradeSection> TradeSectList { get; set; }
        public ObservableCollection<string> StrMulteTypeList { get; set; }

        private ObservableCollection<PeriodModel> periodList;
        private List<TradeSection> tradeSections;

        private string str_Optional;
        private string str_AddOptional;
        private string str_DeleteOptional;
        private string str_menuAddOptn;
        private string str_menuDeleteOptn;


        public  MulteType CurMulteType;
        /// <summary>
        /// Until it is set, this field holds default(TrendType), which is 0 and matches none of the
        /// named members.
        /// </summary>
        public TrendType CurTrendType;

        /// <summary>
        /// These brushes are static, shared by every chart, and never frozen. They stay tied to the
        /// thread that first touched this type, so any use from another dispatcher thread throws.
        /// </summary>
        private static readonly Brush ChartPanelBackground;
        private static readonly Brush InfoPanelBackground;
        private static readonly Brush ScrollerTrackButtonsBackground;
        private static readonly Brush TrendStroke;
        private static readonly Brush ThumbBackground;
        private static readonly Brush infoPanelBackgroundBrush;
        private static readonly Brush infoPanelBorderBrush;
        private static readonly Brush CrosssHairStrokeBrush;
        private static readonly Brush CrosssHairBackgroudBrush;
        private static readonly Brush CrosssHairBoderBrush;
        private static readonly Brush TitleBarBackground;
        private static readonly Brush TitleBarBorderBrush;

        private COM.Model.Stock preStock;

        /// <summary>
        /// The static brushes are already built by the time this constructor runs, because the
        /// static constructor always runs first.
        /// </summary>
        public TrendChartViewModel()
        {
        }
        private void InitContextMenu()
        {
            return ;
        }

        /// <summary>
        /// Runs once, before the first instance or static member is used. It reads
        /// Application.Current.Resources, so a host without a running WPF Application (such as a
        /// test runner) fails here. The exception surfaces as a TypeInitializationException, and
        /// the type stays unusable for the rest of the process.
        /// </summary>
        static TrendChartViewModel()
        {
            // ChartPanelBackground, TrendStroke and TitleBarBackground all take the same
            // "AppContentBackground" resource, so they are the same brush object. Changing that
            // resource changes all three.
            ChartPanelBackground = (Brush)(Application.Current.Resources)["AppContentBackground"];
            // FromRgb always gives an opaque colour (alpha 255).
            InfoPanelBackground = new SolidColorBrush(Color.FromRgb(17, 17, 17));
            // Alpha 120 of 255 gives about 47% opacity, so the chart shows through the scroller
            // track buttons.
            ScrollerTrackButtonsBackground = new SolidColorBrush(Color.FromArgb(120, 58, 62, 69));
            TrendStroke = (Brush)(Application.Current.Resources)["AppContentBackground"];
            // Alpha 80 of 255 gives about 31% opacity, so the scroll thumb stays faint.
            ThumbBackground = new SolidColorBrush(Color.FromArgb(80, 172, 166, 166));
            // Alpha 255 is fully opaque, the same as FromRgb(18, 18, 18).
            infoPanelBackgroundBrush = new SolidColorBrush(Color.FromArgb(255, 18, 18, 18));
            infoPanelBorderBrush = new SolidColorBrush(Color.FromRgb(30, 30, 30));
            CrosssHairStrokeBrush = new SolidColorBrush(Color.FromRgb(98, 98, 98));
            // Fully opaque (alpha 255), so the crosshair label hides the chart beneath it.
            CrosssHairBackgroudBrush = new SolidColorBrush(Color.FromArgb(255, 23, 43, 85));
            CrosssHairBoderBrush = new SolidColorBrush(Color.FromRgb(46, 66, 109));
            TitleBarBackground = (Brush)Application.Current.Resources["AppContentBackground"];
            TitleBarBorderBrush = new SolidColorBrush(Color.FromRgb(39, 44, 50));
        }

        #region 选中留下的股票信息

        /// <summary>
        /// 选中留下的股票信息
        /// </summary>
        public void ChangeOptionalContentEvent(object sender, System.EventArgs e)
        {
        }
        #endregion 选中留下的股票信息

        /// <summary>
        /// 刷新产品名称
        /// </summary>
        public void RefreshStockName(COM.Model.Stock stock)
        {
        }
        #region 属性字段
        private DateTime currentDate;
        //交易日历
        public DateTime MarketDate { get; set; }
        #endregion 属性字段

        /// <summary>
        /// 分时数据绘制
        /// </summary>
        /// <param name="curstock">切换股票</param>
        public void RefreshCurrentStock(COM.Model.ALRIFENStock curstock)
        {
            
        }

        private void GetTrendOneDay(List<TrendInfo> localData,COM.Model.Stock curstock ,List<TrendInfo> trendInfoList)
        {
        }

        private void DrawTrendLine(List<TrendInfo> stockTrendInfo)
        {
        }

        /// <summary>
        /// 发送数据请求并回调
        /// </summary>
        public void GetTrendSomeDay(COM.Model.Stock stock, SpotData spotdata, uint date, uint crc, uint min_time, Action<List<TrendInfo>> callback)
        {
        }

        /// <summary>
        /// 从服务器上获取分过日数据
        /// </summary>
        private void RequestTrendFiveAndFive(COM.Model.Stock stock, SpotData spotdata, uint date, int days, uint crc, uint min_time, Action<List<TrendInfo>> callback)
        {
        }

        /// <summary>
        /// 从服务器上获取分过日数据
        /// </summary>
        private void RequestTrendFiveAndOne(COM.Model.Stock stock, SpotData spotdata, uint date, uint offset, uint crc, uint min_time, Action<List<TrendInfo>> callback)
        {
        }

        /// <summary>
        /// 从服务器上获取n天数据
        /// </summary>
        private void RequestTrendFive(COM.Model.Stock stock, SpotData spotdata, int days, Action<List<TrendInfo>> callback)
        {
        }

        /// <summary>
        /// 本地分时图1天，5chart画
        /// </summary>
        private void RequestTrendOneAndOne(COM.Model.Stock stock, SpotData spotdata,
            uint firstDate, uint firstOffset, uint secondDate, uint secondOffset, uint crc,
            uint min_time, Action<List<TrendInfo>> callback)
        {
        }

        /// <summary> 存盘 </summary> <param name="trendInfoList"></param>
        private void SaveToDataBase(List<TrendInfo> trendInfoList)
        {
        }

        #region 转换实体遍历
        /// <summary>
        /// 分时数据获取
        /// </summary>
        /// <param name="spotdata"></param>
        /// <param name="date"></param>
        /// <param name="offset"></param>
        /// <param name="crc"></param>
        /// <param name="min_time"></param>
        /// <returns></returns>
        private List<TrendInfo> GetTrendData(SpotData spotdata, uint date, uint offset, uint crc, uint min_time)
        {
            return null;
        }

        /// <summary>
        /// 获取特定股票走势
        /// </summary>
        /// <param name="spotdata"></param>
        /// <returns></returns>
        private List<TrendInfo> Get5TrendData(SpotData spotdata)
        {
            return null;
        }
        #endregion

        /// <summary>
        /// 权息流程中的分时数据获取
        /// </summary>
        /// <param name="curstock">股票</param>
        public void GetTrendDataByTrendTypeChange(COM.Model.ALRIFENStock curstock)
        {
        }

        #region 切换走势类型
        /// <summary>
        /// 切换走势类型
        /// </summary>
        /// <param name="typeName"></param>
        public void SetCurTrendType(String typeName)
        {
            

        }
        #endregion 切换走势类型

        #region 转换日期类型
        /// <summary>
        /// 转换日期类型
        /// </summary>
        /// <param name="str_Type"></param>
        /// <returns></returns>
        public MulteType ConvertToMulteType(string str_Type)
        {

            return default(MulteType);
        }
        #endregion

        #region 图表和面板，按鼠标滚轮放大缩小样式
        /// <summary>
        ///  图表和面板，按鼠标滚轮放大缩小样式
        /// </summary>
        /// <param name="chart">代表的是当前的控件</param>

        public void SetStyle(StockChartX chart)
        {
            return;
        }

        /// <summary>
        /// 图表和面板，按鼠标滚轮放大缩小样式
        /// </summary>
        /// <param name="panel">面板</param>

        public void SetStyle(ChartPanel panel)
        {
            return;
        }
        #endregion

        /// <summary>
        /// 保存走势数据
        /// </summary>
        /// <param name="trendList"></param>
        /// <param name="curStock"></param>
        /// <returns></returns>
        public List<TrendInfo> copy(List<Trend> trendList, COM.Model.Stock curStock)
        {
            return null;
        }

        /// <summary>
        /// 设置添加到条件股的按钮状态
        /// </summary>
        public void SetOptionalBTContent()
        {
        }

        /// <summary>
        /// 按下条件股按钮
        /// </summary>
        public void ClickOptionalBT()
        {           
       
           return;
        }
        //isExportBusy状态工具
        private bool isExportBusy=false;
        /// <summary>
        /// 异步导出
        /// </summary>
        public void AsyncExprotRealTime2Excel(string path)
        {
        }
        /// <summary>
        /// 同步导出
        /// </summary>
        /// <param name="path"></param>
        private void SyncExprotRealTime(string path)
        {
        }

        //isTimeLineBusy状态工具
        private bool isTimeLineBusy=false;
        /// <summary>
        /// 异步导出
        /// </summary>
        public void AsyncExportTimeLine(string path)
        {
        }

        #region 导出5分钟分时
        /// <summary>
        /// 导出5分钟分时
        /// </summary>
        private void SyncExportTimeLine(string path)
        {
        }
        #endregion 导出5分钟分时

        internal void DealVisibility(string txt)
        {
        }

        //isFenbiBusy状态工具
        private bool isFenbiBusy=false;
        #region 导出成功分笔数据
        /// <summary>
        /// 导出成功分笔数据
        /// </summary>
        public void AsyncExprotFenBi2Excel(string fileName)
        {
        }

        private void SyncExportFenbi2Excel(string fileName)
        {
        }
        #endregion 导出成功分笔数据
    }

}

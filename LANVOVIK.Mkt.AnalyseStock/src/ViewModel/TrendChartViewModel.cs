/*
 * Backs an intraday price chart for one security at a time: RefreshCurrentStock records the
 * security and the trade day, then fetches minute points through ChartData.GetTrend, either for
 * that single day or for several days collected by walking backwards. The points are stored in
 * StockTrendInfo and the initialComplete event is raised so the view can redraw. Each entry of the
 * day-count menu sets CurTrendType and refetches for CurrentStock. The watchlist button and
 * context menu go through the shared OptionalViewModel and then refresh the button text. The
 * exports run on background tasks and report their result in a message box. Every fetch and export
 * reads currentDate, so RefreshCurrentStock must run first; until it does, currentDate is
 * default(DateTime).
 */
using ModulusFE;
using HSUCF.WPF.Core;
using Alnonex.Framework.H5Sdk;
using LANVOVIK.Mkt.AnalyseStock.Resource;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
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
        /// <summary>
        /// Raised by DrawTrendLine only after StockTrendInfo has been replaced, so handlers read
        /// the new points.
        /// </summary>
        public event InitialComplete initialComplete;
        private InitialComplete initialCompleteHandler;
        /// <summary>
        /// CurrentStock is a CCERStock, while preStock and most request methods take a
        /// COM.Model.Stock.
        /// </summary>
        public COM.Model.CCERStock CurrentStock { get; set; }

        /// <summary>
        /// Replaced as a whole on each draw rather than edited in place. It holds one day's
        /// minutes, or several days concatenated oldest first.
        /// </summary>
        public List<TrendInfo> StockTrendInfo { get; set; }

        //权息数据
        private List<TrendInfo> exRightTrendInfo;

        public string OptionalBtContent { get; set; }

        public string CurStockName { get; set; }

        //分时坐标第一行显示数据
        public string MIHeader { get; set; }

        public ObservableCollection<PeriodModel> OblistPeriod { get; set; }

        public ObservableCollection<CCERStock> OptionalStocks { get; set; }
        public ObservableCollection<string> TrendTypes { get; set; }

        /// <summary>
        /// Maps each day-menu label to a TrendType member name, for example "5日" to "FiveDay". It
        /// is filled by the constructor and read by SetCurTrendType.
        /// </summary>
        public Dictionary<string, string> PeriodTypeDic;
        /// <summary>
        /// Maps the three adjustment labels to MulteTypeID member names. ConvertToMulteType reads
        /// it.
        /// </summary>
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


        /// <summary>
        /// Starts as MET_Di in the constructor. ConvertToMulteType produces values of this type but
        /// does not assign this field.
        /// </summary>
        public  MulteType CurMulteType;
        /// <summary>
        /// Chooses between the single-day fetch and the multi-day walk in
        /// GetTrendDataByTrendTypeChange. The enum value doubles as the day count.
        /// </summary>
        public TrendType CurTrendType;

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

        /// <summary>
        /// Holds the security shown before the latest RefreshCurrentStock.
        /// </summary>
        private COM.Model.Stock preStock;

        public TrendChartViewModel()
        {
            this.PeriodTypeDic = new Dictionary<string, string>();
            this.MulteTypeDic = new Dictionary<string, string>();
            this.ExcelColTitleDic = new Dictionary<string, string>();
            this.ExcelFenbiColTitleDic = new Dictionary<string, string>();
            this.str_Optional = ApplicationConstant.STR_Optional;
            this.str_AddOptional = ApplicationConstant.CONST_STR_AddOptional;
            this.str_DeleteOptional = ApplicationConstant.CONST_STR_DeleteOptional;
            this.str_menuAddOptn = ApplicationConstant.CONST_STR_menuAddOptn;
            this.str_menuDeleteOptn = ApplicationConstant.CONST_STR_menuDeleteOptn;
            // Both start as the button text rather than the menu texts. ChangeOptionalContentEvent
            // therefore matches neither of its branches until a menu item sets MIHeader.
            this.OptionalBtContent = this.str_AddOptional;
            this.MIHeader = this.str_AddOptional;
            this.OptionalStocks = new ObservableCollection<CCERStock>();
            this.StockTrendInfo = new List<TrendInfo>();
            this.CurMulteType = MulteType.MET_Di;
            this.CurTrendType = TrendType.OneDay;
            // The time chart's menu: one to nine days.
            this.TrendTypes = new ObservableCollection<string>();
            // The first entry is the cycle heading, so the list ends with ten entries: the heading
            // and nine day counts.
            this.OblistPeriod = new ObservableCollection<PeriodModel> { new PeriodModel(ApplicationConstant.MenuName_Cycle) };
            foreach (TrendType type in Enum.GetValues(typeof(TrendType)))
            {
                // For TrendType.FiveDay the label is "5日". It is stored as the key for "FiveDay",
                // and its PeriodModel is created unchecked, because only OneDay starts checked.
                string name = (int)type + "日";
                this.TrendTypes.Add(name);
                this.PeriodTypeDic.Add(name, type.ToString());
                // The lambda captures name, which is declared inside the loop body, so each
                // command keeps its own label. A click sets the type and then refetches with
                // whatever CurrentStock holds at that moment.
                this.OblistPeriod.Add(new PeriodModel(name, type.ToString(), type == TrendType.OneDay, new RelayCommand(delegate (object a)
                {
                    this.SetCurTrendType(name);
                    this.GetTrendDataByTrendTypeChange(this.CurrentStock);
                })));
            }
            this.StrMulteTypeList = new ObservableCollection<string>();
            this.MulteTypeDic.Add("不复权", "MulteTypeDiEx");
            this.MulteTypeDic.Add("前复权", "MulteTypeForwardEx");
            this.MulteTypeDic.Add("后复权", "MulteTypeBackWardEx");
            this.ExcelColTitleDic.Add("time", "时间");
            this.ExcelColTitleDic.Add("price", "价格");
            this.ExcelColTitleDic.Add("avg_price", "均价");
            this.ExcelColTitleDic.Add("amount", "成交量");
            this.ExcelColTitleDic.Add("balance", "成交额");
            this.ExcelFenbiColTitleDic.Add("time", "时间");
            this.ExcelFenbiColTitleDic.Add("price", "价格");
            this.ExcelFenbiColTitleDic.Add("amount", "成交量");
            this.ExcelFenbiColTitleDic.Add("direction", "方向");
            this.InitContextMenu();
        }
        private void InitContextMenu()
        {
            // The same menu as the K-line's: add, options, delete, on this chart's goods.
            base.GetContextMenu().Items.Clear();
            // The command sets MIHeader before calling ChangeOptionalContentEvent, because that
            // method chooses add or delete by comparing MIHeader. The options item has no command.
            base.GetContextMenu().Items.Add(new MenuItem { Header = this.str_menuAddOptn, Command = new RelayCommand(delegate (object a) { this.MIHeader = this.str_menuAddOptn; this.ChangeOptionalContentEvent(this, EventArgs.Empty); }) });
            base.GetContextMenu().Items.Add(new MenuItem { Header = ApplicationConstant.CONST_STR_menuOption });
            base.GetContextMenu().Items.Add(new MenuItem { Header = this.str_menuDeleteOptn, Command = new RelayCommand(delegate (object a) { this.MIHeader = this.str_menuDeleteOptn; this.ChangeOptionalContentEvent(this, EventArgs.Empty); }) });
        }

        /// <summary>
        /// Runs once, on the first use of the type. It reads Application.Current.Resources, so a
        /// WPF Application must already exist by then.
        /// </summary>
        static TrendChartViewModel()
        {
            ChartPanelBackground = (Brush)(Application.Current.Resources)["AppContentBackground"];
            InfoPanelBackground = new SolidColorBrush(Color.FromRgb(17, 17, 17));
            ScrollerTrackButtonsBackground = new SolidColorBrush(Color.FromArgb(120, 58, 62, 69));
            TrendStroke = (Brush)(Application.Current.Resources)["AppContentBackground"];
            ThumbBackground = new SolidColorBrush(Color.FromArgb(80, 172, 166, 166));
            infoPanelBackgroundBrush = new SolidColorBrush(Color.FromArgb(255, 18, 18, 18));
            infoPanelBorderBrush = new SolidColorBrush(Color.FromRgb(30, 30, 30));
            CrosssHairStrokeBrush = new SolidColorBrush(Color.FromRgb(98, 98, 98));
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
            // As the K-line's: the add item adds the goods shown, the delete item removes it, and
            // the button's text follows whether the goods is in the watchlist.
            OptionalViewModel optional = StockManager.GetInstance().OptionalViewModel;
            // The add branch runs only if the base class's list does not already hold the
            // security. The delete branch has no membership check. Both branches read
            // base.CurrentStock and base.OptionalStocks, which are the base class's members rather
            // than the same-named properties declared here.
            if (base.CurrentStock != null && this.MIHeader == this.str_menuAddOptn && !base.OptionalStocks.Contains(base.CurrentStock))
            {
                optional.AddOptionalStock(base.CurrentStock);
            }
            else if (base.CurrentStock != null && this.MIHeader == this.str_menuDeleteOptn)
            {
                optional.DeleteOptionalStock(base.CurrentStock);
            }
            this.SetOptionalBTContent();
        }
        #endregion 选中留下的股票信息

        /// <summary>
        /// 刷新产品名称
        /// </summary>
        public void RefreshStockName(COM.Model.Stock stock)
        {
            // As the K-line's: the same goods under a new name is drawn again.
            if (this.CurrentStock != null && this.CurrentStock.ProdCode == stock.ProdCode && this.CurrentStock.ProdName != stock.ProdName)
            {
                // A new CCERStock wrapping stock goes through the full refresh. That refresh moves
                // the old security into preStock and fetches the trend again.
                this.RefreshCurrentStock(new CCERStock(stock));
            }
        }
        #region 属性字段
        /// <summary>
        /// The trade day that fetches and exports use. RefreshCurrentStock sets it, and
        /// GetTrendSomeDay, RequestTrendFive, copy and SyncExportTimeLine read it.
        /// </summary>
        private DateTime currentDate;
        //交易日历
        public DateTime MarketDate { get; set; }
        #endregion 属性字段

        /// <summary>
        /// 分时数据绘制
        /// </summary>
        /// <param name="curstock">切换股票</param>
        public void RefreshCurrentStock(COM.Model.CCERStock curstock)
        {
            // A null security leaves all state, including preStock and currentDate, untouched.
            if (curstock == null)
            {
                return;
            }
            this.preStock = this.CurrentStock;
            this.CurrentStock = curstock;
            // The trade day shown: the market's date when it is set, else today.
            this.currentDate = this.MarketDate == default(DateTime) ? DateTime.Today : this.MarketDate.Date;
            base.SetKLineStock(curstock);
            this.CurStockName = curstock.ProdName;
            this.SetOptionalBTContent();
            // The fetch comes last, so currentDate and the new security are already in place when
            // GetTrendSomeDay reads them.
            this.GetTrendDataByTrendTypeChange(curstock);
        }

        /// <summary>The day's points are the server's (trendInfoList); no day is stored here (localData).</summary>
        private void GetTrendOneDay(List<TrendInfo> localData,COM.Model.Stock curstock ,List<TrendInfo> trendInfoList)
        {
            // Only the server's list is used. The other two arguments play no part in the result.
            this.DrawTrendLine(trendInfoList);
        }

        /// <summary>Keeps the points to draw and tells the chart.</summary>
        private void DrawTrendLine(List<TrendInfo> stockTrendInfo)
        {
            this.StockTrendInfo = stockTrendInfo;
            this.initialComplete?.Invoke();
        }

        /// <summary>
        /// 发送数据请求并回调
        /// </summary>
        public void GetTrendSomeDay(COM.Model.Stock stock, SpotData spotdata, uint date, uint crc, uint min_time, Action<List<TrendInfo>> callback)
        {
            // date is yyyyMMdd, 0 for the trade day shown (today until it is set).
            DateTime day = date == 0 ? this.currentDate : DateTime.ParseExact(date.ToString(), "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
            List<TrendInfo> trendInfoList;
            // A failed request is logged and turned into an empty list. Callers then get a list
            // back rather than an exception, and RequestTrendFive counts that day as empty.
            try
            {
                trendInfoList = ChartData.GetTrend(stock.ProdCode, stock.HqTypeCode, day);
            }
            catch (Exception ex)
            {
                UcfContext.LogError(ex.ToString(), "分时数据请求失败");
                trendInfoList = new List<TrendInfo>();
            }
            // The callback runs synchronously before the method returns, so callers can rely on
            // its effect straight after the call.
            callback(trendInfoList);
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
            // The days with points, newest last, back from the trade day shown; a week of days
            // without any (a holiday) ends the search.
            List<List<TrendInfo>> found = new List<List<TrendInfo>>();
            int empty = 0;
            // Worked case for days = 3: D has points (found 1, empty 0); D-1 and D-2 have none
            // (empty 2); D-3 has points (found 2, empty reset to 0); D-4 has points (found 3, so
            // the loop stops). Seven calendar days in a row without points stop the loop with
            // fewer days than asked.
            for (DateTime day = this.currentDate; found.Count < days && empty < 7; day = day.AddDays(-1))
            {
                List<TrendInfo> points = null;
                // The date is passed as yyyyMMdd digits, so it is nonzero and GetTrendSomeDay
                // parses that exact day instead of using currentDate.
                this.GetTrendSomeDay(stock, spotdata, uint.Parse(day.ToString("yyyyMMdd")), 0, 0, list => points = list);
                if (points.Count > 0)
                {
                    // Days are inserted at the front because the walk runs backwards. The list
                    // therefore reads oldest first.
                    found.Insert(0, points);
                    empty = 0;
                }
                else
                {
                    empty++;
                }
            }
            // The per-day lists are joined into one list in oldest-to-newest order. With no day
            // found, the result is empty.
            callback(found.SelectMany(d => d).ToList());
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
        public void GetTrendDataByTrendTypeChange(COM.Model.CCERStock curstock)
        {
            if (curstock == null)
            {
                return;
            }
            if (this.CurTrendType == TrendType.OneDay)
            {
                // A date of 0 makes GetTrendSomeDay use currentDate, and the result is drawn as a
                // single day.
                this.GetTrendSomeDay(curstock, null, 0, 0, 0, list => this.GetTrendOneDay(null, curstock, list));
            }
            else
            {
                // The enum value is the day count, for example SixDay gives 6. The joined
                // multi-day list is passed straight to DrawTrendLine.
                this.RequestTrendFive(curstock, null, (int)this.CurTrendType, this.DrawTrendLine);
            }
        }

        #region 切换走势类型
        /// <summary>
        /// 切换走势类型
        /// </summary>
        /// <param name="typeName"></param>
        public void SetCurTrendType(String typeName)
        {
            // A name of the days menu ("5日"); any other leaves the type as it is.
            TrendType type;
            // "5日" looks up "FiveDay", which Enum.TryParse turns into TrendType.FiveDay. A null
            // label, a label not in the dictionary or a failed parse keeps the current type.
            if (typeName != null && this.PeriodTypeDic.ContainsKey(typeName) && Enum.TryParse(this.PeriodTypeDic[typeName], out type))
            {
                this.CurTrendType = type;
            }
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
            // As the K-line's: an unknown name gives backward adjustment.
            if (!this.MulteTypeDic.ContainsKey(str_Type))
            {
                // A null str_Type would throw from ContainsKey rather than reach this return.
                return MulteType.MET_He;
            }
            string text = this.MulteTypeDic[str_Type];
            // "不复权" maps to "MulteTypeDiEx" and yields MET_Di. "前复权" yields MET_Qj. "后复权", and any
            // value matching neither name, yields MET_He.
            if (text == MulteTypeID.MulteTypeDiEx.ToString())
            {
                return MulteType.MET_Di;
            }
            return text == MulteTypeID.MulteTypeForwardEx.ToString() ? MulteType.MET_Qj : MulteType.MET_He;
        }
        #endregion

        #region 图表和面板，按鼠标滚轮放大缩小样式
        /// <summary>
        ///  图表和面板，按鼠标滚轮放大缩小样式
        /// </summary>
        /// <param name="chart">代表的是当前的控件</param>

        public void SetStyle(StockChartX chart)
        {
            // A null chart is ignored. Only the background and crosshair colours are set here.
            if (chart != null)
            {
                chart.Background = ChartPanelBackground;
                chart.CrossHairBackground = CrosssHairBackgroudBrush;
                chart.CrossHairBorderBrush = CrosssHairBoderBrush;
            }
        }

        /// <summary>
        /// 图表和面板，按鼠标滚轮放大缩小样式
        /// </summary>
        /// <param name="panel">面板</param>

        public void SetStyle(ChartPanel panel)
        {
            // A null panel is ignored. Besides the colours, this turns on the canvas, turns off
            // panning and lays the info items out horizontally.
            if (panel != null)
            {
                panel.TrendStroke = TrendStroke;
                panel.InfoPanelForeground = infoPanelBorderBrush;
                panel.InfoPanelItemsBorderBrush = InfoPanelBackground;
                panel.InfoPanelItemsBackground = TitleBarBorderBrush;
                panel.CanvasIsEnabled = true;
                panel.PanOption = AllowedPanOption.None;
                panel.InfoPanelItemsOrientation = InfoPanelItemsOrientation.Horizontal;
            }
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
            // The server's minutes of the trade day shown, each at its time.
            return trendList.Select(m => new TrendInfo(this.currentDate.AddHours(m.min_time / 100).AddMinutes(m.min_time % 100), m)).ToList();
        }

        /// <summary>
        /// 设置添加到条件股的按钮状态
        /// </summary>
        public void SetOptionalBTContent()
        {
            // With no security set, the button text stays as it was.
            if (base.CurrentStock != null)
            {
                this.OptionalBtContent = base.OptionalStocks.Contains(base.CurrentStock) ? this.str_DeleteOptional : this.str_AddOptional;
            }
        }

        /// <summary>
        /// 按下条件股按钮
        /// </summary>
        public void ClickOptionalBT()
        {
            // As the K-line's button: adds the goods shown, or removes it while the watchlist
            // keeps at least one other.
            if (base.CurrentStock == null)
            {
                return;
            }
            OptionalViewModel optional = StockManager.GetInstance().OptionalViewModel;
            // The choice follows the button text, which SetOptionalBTContent keeps in step with
            // membership of the base class's list.
            if (this.OptionalBtContent == this.str_AddOptional)
            {
                optional.AddOptionalStock(base.CurrentStock);
            }
            else if (base.OptionalStocks.Count >= 2)
            {
                optional.DeleteOptionalStock(base.CurrentStock);
            }
            this.SetOptionalBTContent();
        }
        //isExportBusy状态工具
        private bool isExportBusy=false;
        /// <summary>
        /// 异步导出
        /// </summary>
        public void AsyncExprotRealTime2Excel(string path)
        {
            // The task is not awaited. The caller returns at once and learns the outcome only
            // through the message box shown from the task.
            Task.Factory.StartNew(() => this.SyncExprotRealTime(path));
        }
        /// <summary>
        /// 同步导出
        /// </summary>
        /// <param name="path"></param>
        private void SyncExprotRealTime(string path)
        {
            // A return value of 0 is counted as success and any other value as failure.
            // CurrentStock is read when the task runs, not when the export was requested.
            bool ok = RealTime.RequestExportsDaaFile(this.CurrentStock.ProdCode, this.CurrentStock.HqTypeCode, path) == 0;
            MessageBox.Show(ok ? ApplicationConstant.CONST_STR_ExprotSuccess : ApplicationConstant.CONST_STR_ExportFail);
        }

        //isTimeLineBusy状态工具
        private bool isTimeLineBusy=false;
        /// <summary>
        /// 异步导出
        /// </summary>
        public void AsyncExportTimeLine(string path)
        {
            // Fire-and-forget like the real-time export. The result is reported by the message box
            // in SyncExportTimeLine.
            Task.Factory.StartNew(() => this.SyncExportTimeLine(path));
        }

        #region 导出5分钟分时
        /// <summary>
        /// 导出5分钟分时
        /// </summary>
        private void SyncExportTimeLine(string path)
        {
            // The 5-minute bars of the trade day shown.
            string day = this.currentDate.ToString("yyyyMMdd");
            // The range runs from 0000 to 2359 on currentDate's digits, so it covers the whole
            // trade day. A return value of 0 means success.
            bool ok = RequestFileHelper.RequestExportToFile(path, this.CurrentStock.ProdCode, Peroid.Peroid_Minute5, day + "0000", day + "2359", SelfType.SELF_INT) == 0;
            MessageBox.Show(ok ? ApplicationConstant.CONST_STR_ExprotSuccess : ApplicationConstant.CONST_STR_ExportFail);
        }
        #endregion 导出5分钟分时

        internal void DealVisibility(string txt)
        {
            // As the K-line's: items whose visibility reads txt show, the others collapse.
            foreach (PeriodModel item in this.OblistPeriod)
            {
                // Each item is compared by the text of its own current visibility: "Visible",
                // "Collapsed" or "Hidden". With txt "Visible", visible items stay and hidden ones
                // collapse. A collapsed item comes back only when txt is "Collapsed".
                item.Visibility = item.Visibility.ToString() == txt ? Visibility.Visible : Visibility.Collapsed;
            }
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

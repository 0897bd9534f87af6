/*
 * Shows a candlestick chart with a volume panel underneath, up to five moving averages on the
 * price panel and one selectable indicator on the volume panel, and handles the menus, mouse,
 * watchlist and export actions around it. The constructor applies the layout configuration. The
 * Loaded handler subscribes to the event aggregator and requests data, and the Unloaded handler
 * undoes the subscription. initialCompleteEvent assigns the period and stock to KLineChartContol
 * and then calls InitChart. InitChart creates or reuses the two panels, refills PrimarySeries and
 * re-attaches the averages. The volume series and all averages read from PrimarySeries. Handlers
 * that touch _topPanel or _volumePanel depend on InitChart having run with data at least once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using HSUCF.WPF.Core;
using LANVOVIK.Mkt.AnalyseStock.Command;
using LANVOVIK.Mkt.AnalyseStock.ViewModel;
using COM.Model;
using ModulusFE;
using Alnonex.Framework.H5Common;
using Alnonex.Framework.H5Service;
using ModulusFE.Indicators;
using System.Windows.Input;
using System.Windows.Threading;
using COM.Interface;
using LANVOVIK.Mkt.AnalyseStock.Executer;
using LANVOVIK.Mkt.AnalyseStock.View.Common;

namespace LANVOVIK.Mkt.AnalyseStock.View
{
    /// <summary>
    /// KLineChart.xaml 的交互逻辑
    /// </summary>
    public partial class KLineChart : UserControl, IHandle<TrendInfo>, IHandle<MarketKey>
    {
        //价格图
        private ChartPanel _topPanel;
        //成交量图
        private ChartPanel _volumePanel;
        /// <summary>
        /// Set in InitChart to the volume panel's primary series and pointed at PrimarySeries
        /// there; Mi_ChangeAmount_Click toggles its viewport sensitivity.
        /// </summary>
        private Series _volumeSeries;

        //k线图
        private Kentity _lastInfo;
        private Kentity _curDateInfo;

        //价格图均线指标
        private SimpleMovingAverage _ma120;
        /// <summary>
        /// Like _ma120 above, this and the next three averages are created once in InitChart with a
        /// period equal to the number in their name, kept across reloads, and re-sourced from
        /// PrimarySeries on every InitChart call.
        /// </summary>
        private SimpleMovingAverage _ma60;
        private SimpleMovingAverage _ma20;
        private SimpleMovingAverage _ma10;
        private SimpleMovingAverage _ma5;

        /// <summary>
        /// Caches the two panels under the keys "_topPanel" and "_volumePanel". Both start as null
        /// on the first InitChart, so later calls reuse the same panels instead of adding another
        /// volume panel each time.
        /// </summary>
        private Dictionary<string, ChartPanel> _panelDict;
        //指标面板集合
        private MACD _macd;
        /// <summary>
        /// Each indicator field is replaced with a new instance every time AddIndicator handles its
        /// name, so only the latest instance is referenced here.
        /// </summary>
        private KDJ _kdj;
        private BIAS _bias;
        private RelativeStrengthIndex _rsi;
        private BollingerBands _boll;
        private WilliamsPctR _wr;
        private AccumulativeSwingIndex _asi;
        private VR _vr;
        private ARBR _arbr;
        private DPO _dpo;
        private TRIX _trix;
        private DMA _dma;
        private BBI _bbi;
        private MTM _mtm;
        private OnBalanceVolume _obv;

        //自定义指标颜色
        private static readonly Color IndicatorColor1 = Color.FromRgb(0x99, 0x48, 0x97);
        private static readonly Color IndicatorColor2 = Color.FromRgb(0xf0, 0xf8, 0x88);
        private static readonly Color IndicatorColor3 = Color.FromRgb(0xe6, 0xe6, 0xe6);

        private InfoPanelPositionEnum Infopanel_Flag = InfoPanelPositionEnum.Top;

        private int _defaultVisibleCount = Config.KLine.DEFAULT_VISIBLE_COUNT;

        /// <summary>
        /// Set to true in the Loaded handler.
        /// </summary>
        private bool _loaded;
        //已经绘制
        private bool _initcharted = false;
        /// <summary>
        /// Mirrors klineChart.ShowCrossHair: true with 1 on mouse down, false with 0 when the mouse
        /// leaves.
        /// </summary>
        private bool crossHairsVisibility;
        /// <summary>
        /// InitChart replaces this initial "Date" with the localized hqtz_Date or hqtz_DateTime
        /// text, depending on the period.
        /// </summary>
        private string PanelDate = "Date";

        /// <summary>
        /// infopanel关键词映射
        /// </summary>
        private Dictionary<String, String> InfopanelDic = null;
        /// <summary>
        /// Filled in InitialConfig from Language._instance.InfoPanelKeys; AddMa uses its length as
        /// the upper bound on key positions it accepts.
        /// </summary>
        private string[] InfoPanelCaptions = null;
        //默认数量单位
        private string TenThousandUnit = "万手";
        private string BillonUnit = "亿手";
        private string str_UpAndDown;
        private string str_RealTimeExport;
        private string str_KlineData;
        /// <summary>
        /// CopyKentityList appends to this list without clearing it. GetCurTime and GetLeftOffset
        /// read its last element through Last(), which throws InvalidOperationException when the
        /// list is empty.
        /// </summary>
        private List<Kentity> kentityList;

        /// <summary>
        /// Stroke colours for the five averages, applied only when InitChart first creates each
        /// one.
        /// </summary>
        private static readonly Color Ma5StrokeColor = Color.FromRgb(230, 230, 230);
        private static readonly Color Ma10StrokeColor = Color.FromRgb(240, 248, 136);
        private static readonly Color Ma20StrokeColor = Color.FromRgb(135, 72, 114);
        private static readonly Color Ma60StrokeColor = Color.FromRgb(128, 204, 214);
        private static readonly Color Ma120StrokeColor = Color.FromRgb(11, 226, 174);

        /// <summary>
        /// Mi_Export_Click returns immediately unless this is 0.
        /// </summary>
        private int IndexStock;//代表是第几只
        /// <summary>
        /// When non-null, unchecking mi_ChangeAmount sends AddHistryKLine instead of switching to
        /// the new volume mode.
        /// </summary>
        private DateTime? histryDateTime = null;//记录k线历史日期时间

        public KLineViewModel ViewModel
        {
            // Returns null when DataContext holds anything other than a KLineViewModel.
            get { return DataContext as KLineViewModel; }
            set { DataContext = value; }
        }

        public KLineChart()
        {
            InitializeComponent();
            // Type name plus hash code gives each instance its own session key, as long as the
            // hash codes differ.
            string _ctrlName = this.GetType().Name + "_" + this.GetHashCode();

            CurrentApp.Session.RegisterControl(_ctrlName, this);
            // Must follow InitializeComponent, because InitialConfig writes to named menu items
            // and to KLineChartContol's config.
            InitialConfig();
            // Drawing setup, event subscription and the first data request are deferred to the
            // Loaded handler.
            this.Loaded += KLineChartContol_Loaded;

            LayoutManager.layoutManager.ListenClick(tabView, new Stock("KLINE_EDIT_CLICK", "KLINE_EDIT_CLICK"));
        }
        /// <summary>
        /// 保存初始配置
        /// </summary>
        private void InitialConfig()
        {
            //k线数组保存方法
            kentityList = new List<Kentity>();
            //所有菜单的字符
            miPeriod.Header = Lang.Get("hqtz_dwmn");
            // Menu headers are looked up by language key, so the displayed text follows the active
            // language.
            mi_DrawLineTool.Header = Lang.Get("hqtz_tctz");
            mi_HistoryTrendChart.Header = Lang.Get("hqtz_lstsk");
            mi_KLineListData.Header = Lang.Get("hqtz_klinedata");
            InfoPanelCaptions = Common.Language._instance.InfoPanelKeys;
            // Copies layout values from the picture configuration into the chart config before the
            // first draw; the panel sizes are passed in through SetInfo rather than assigned.
            PictureConfig picconfig = XmlManager.Instance.GetPictureConfig();
            KLineChartContol.Config.PanelMarginTop = picconfig.PanelMarginTop;
            KLineChartContol.Config.PanelMarginBottom = picconfig.PanelMarginBottom;
            KLineChartContol.Config.LeftOffset = picconfig.LeftOffset;
            KLineChartContol.Config.UseMinRowHeight = picconfig.UseMinRowHeight;
            KLineChartContol.Config.ChartPanelRows = picconfig.ChartPanelRows;
            KLineChartContol.Config.PanelSizes.SetInfo(picconfig.KLinePanelSize);
            KLineChartContol.Config.ScaleAlignment = picconfig.ScaleAlignment;
            KLineChartContol.Config.PanelSizeMode = picconfig.PanelSizeMode;
        }

        /// <summary>
        /// infoPanel单击刷新界面刷新数据事件
        /// </summary>
        private void klineChart_InfoPanelUpdated(object sender, ModulusFE.StockChartX.InfoPanelUpdatedEventArgs e)
        {

        }

        /// <summary>
        /// 当flag为true时，表示加载的K线有具体时间，这时候就先加载缓存的K线图然后再加载具体的K线图，不为true时，直接加载日时的K线图
        /// </summary>
        public void initialCompleteEvent(KLine stockKLineInfo)
        {
            // Period and stock must be set before InitChart, because InitChart picks the date
            // caption from the period.
            KLineChartContol.CurrentKLineChart.Peroid = ViewModel.KlineType;
            KLineChartContol.CurrentStock = ViewModel.CurrentStock;
            InitChart(stockKLineInfo);
        }

        /// <summary>
        /// 绘制数据完成后执行，绘制完成之后返回的事件
        /// </summary>
        public void klineChart_ChartLoaded(object sender, EventArgs e)
        {
            // Also called directly from the Loaded handler with null arguments, which this method
            // ignores.
            pictureCountChange();
        }
        #region--设置收盘时间段
        public void setCloseTime(Stock curstock)
        {
            // Runs only when both the market code and the genus market code are "CBG". It builds a
            // new, empty time series, wraps it in a 5-period average and passes the average's
            // result to PrimarySeries.SetSource.
            if (curstock.MarketCode == "CBG" && curstock.GenusMarketCode == "CBG")
            {
                XTimeSeries klineItems = new XTimeSeries { ICompareable = new XTimeDataItemComparer() };
                SimpleMovingAverage small = new SimpleMovingAverage();
                small.Periods = 5;
                small.Source = klineItems;
                KLineChartContol.PrimarySeries.SetSource(small.Result);
            }
        }
        #endregion
        /// <summary>
        /// 绘图
        /// </summary>
        public void InitChart(KLine stockKLineInfo)
        {
            // An empty K-line set returns before any panel work, so on a first call _topPanel and
            // _volumePanel stay null.
            if (stockKLineInfo.Count == 0)
            {
                return;
            }

            // Day, 5-day, week and month periods, plus any period not listed, get the date
            // caption; minute and hour periods get the date-time caption.
            switch (KLineChartContol.CurrentKLineChart.Peroid)
            {
                case Peroid.PERIOD_DAY:
                case Peroid.PERIOD_5DAYS:
                case Peroid.PERIOD_WEEK:
                case Peroid.PERIOD_MONTH:
                    PanelDate = Lang.Get("hqtz_Date");
                    break;
                case Peroid.PERIOD_MIN:
                case Peroid.PERIOD_MIN5:
                case Peroid.PERIOD_MIN15:
                case Peroid.PERIOD_MIN30:
                case Peroid.PERIOD_HOUR:
                    PanelDate = Lang.Get("hqtz_DateTime");
                    break;
                default:
                    PanelDate = Lang.Get("hqtz_Date");
                    break;
            }

            
            if (_panelDict == null)
            {
                _panelDict = new Dictionary<string, ChartPanel>(2);
                _panelDict.Add("_topPanel", null);
                _panelDict.Add("_volumePanel", null);
            }
            // The first call stores the main panel and a newly added top-positioned panel. Later
            // calls find both in the dictionary and reuse them.
            _topPanel = _panelDict["_topPanel"] = _panelDict["_topPanel"] ?? klineChart.MainChartPanel;
            _volumePanel = _panelDict["_volumePanel"] = _panelDict["_volumePanel"] ?? klineChart.AddChartPanel(ChartPanel.PositionType.Top);
            // Must follow the panel assignments, because this line and SetChartPanelsSize both
            // dereference _volumePanel.
            _volumeSeries = _volumePanel.ViewPrimarySeries;
            SetChartPanelsSize();
            // The ?? keeps averages that already exist, so their periods and stroke brushes carry
            // over between reloads.
            _ma5 = _ma5 ?? new SimpleMovingAverage(5) { Stroke = new SolidColorBrush(Ma5StrokeColor) };
            _ma10 = _ma10 ?? new SimpleMovingAverage(10) { Stroke = new SolidColorBrush(Ma10StrokeColor) };
            _ma20 = _ma20 ?? new SimpleMovingAverage(20) { Stroke = new SolidColorBrush(Ma20StrokeColor) };
            _ma60 = _ma60 ?? new SimpleMovingAverage(60) { Stroke = new SolidColorBrush(Ma60StrokeColor) };
            _ma120 = _ma120 ?? new SimpleMovingAverage(120) { Stroke = new SolidColorBrush(Ma120StrokeColor) };
            // Detaches the averages and clears the top captions before the data swap, so
            // PrimarySeries is refilled with no average attached; SetMaState(true) re-attaches
            // them afterwards.
            SetMaState(false);

            // Removes whatever captions remain on both panels before the new captions are built in
            // AddMa.
            Clear();

            _ma5.Source = KLineChartContol.PrimarySeries;
            _ma10.Source = KLineChartContol.PrimarySeries;
            _ma20.Source = KLineChartContol.PrimarySeries;
            _ma60.Source = KLineChartContol.PrimarySeries;
            _ma120.Source = KLineChartContol.PrimarySeries;

            _topPanel.CrossHair.YAxis.DockPanel.Background = LANVOVIK.Mkt.AnalyseStock.View.Common.Colors.AxisBackground;
            _volumePanel.CrossHair.YAxis.DockPanel.Background = LANVOVIK.Mkt.AnalyseStock.View.Common.Colors.AxisBackground;

            // IsDataUpdated stays false while Items are cleared and refilled. It is set back to
            // true only after the averages are re-added and _initcharted is marked, which brackets
            // the whole bulk change.
            KLineChartContol.IsDataUpdated = false;
            KLineChartContol.PrimarySeries.Items.Clear();
            // The item list is replaced wholesale. The volume series is then pointed at the same
            // PrimarySeries, so both panels show the same bars.
            KLineChartContol.PrimarySeries.Items.AddRange(stockKLineInfo.KentityList);
            _volumeSeries.SetSource(KLineChartContol.PrimarySeries);
            SetMaState(true);
            _initcharted = true;
            KLineChartContol.IsDataUpdated = true;
            KLineChartContol.SetScaleAlignment();


            // Runs a full, synchronous garbage collection and waits for finalizers on the calling
            // thread after each redraw.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// 修改涨跌额和涨跌幅
        /// </summary>
        private void CreatChangeRate(Kentity curkline, Kentity prekline, DateTime klineDate)
        {
            // The comparestatus field of the current bar, as text.
            constant.cstring Comparestr = constant.CStr(curkline.Value("comparestatus"));
            // Entered when a previous bar exists with a different DateTime, or when comparestatus
            // is non-empty. Fields are still written only when prekline is not null.
            if ((prekline != null && prekline.CompareTo(curkline.DateTime) != 0) || Comparestr != "")
            {
                string backChange = "";
                if (prekline != null)
                {
                    // An empty previous close sets change, Changes and ChangeRatio to 0.
                    if (prekline["close"].IsEmpty)
                    {
                        curkline["change"] = 0;
                        curkline["Changes"] = curkline["change"];
                        curkline["ChangeRatio"] = 0;
                        backChange = "0      0.00%";
                    }
                    else
                    {
                        // Change is current close minus previous close, rounded to 3 decimals. For
                        // example, 10.50 after 10.00 gives 0.500; the percentage 0.500*100/10.00
                        // rounded to 2 places is 5.00, stored as "+5.00".
                        curkline["change"] = decimal.Round(curkline["close"].AsMoney() - prekline["close"].AsMoney(), 3);//涨跌额
                        backChange = constant.CStr(curkline["change"]) + "      ";
                        decimal changed = 0;
                        // Changes is copied only when the previous close is non-zero. With a zero
                        // previous close, changed stays 0 and ChangeRatio becomes "0".
                        if (prekline["close"].AsMoney() != 0)
                        {
                            curkline["Changes"] = curkline["change"];
                            changed = Math.Round(curkline["change"].AsMoney() * 100 / prekline["close"].AsMoney(), 2);
                        }
                        // Positive ratios get an explicit "+". Zero and negative ratios are stored
                        // as they are, and only this branch appends the comparestatus text to
                        // backChange.
                        if (changed > 0)
                        {
                            curkline["ChangeRatio"] = "+" + constant.CStr(changed);
                            backChange += curkline["ChangeRatio"].AsString() + "%";

                        }
                        else
                        {
                            curkline["ChangeRatio"] = constant.CStr(changed);
                            backChange += constant.CStr(curkline["ChangeRatio"]) + "%    " + Comparestr;
                        }

                    }
                    // Whenever a previous bar is present, ExchangeRatio is reset to 0.00, whatever
                    // the close values were.
                    curkline["ExchangeRatio"] = 0.00;
                }
            }
        }

        /// <summary>
        /// 填充k线
        /// </summary>
        public void CopyKentityList(List<Kentity> kentylistSource, int sharesPerHand)
        {
            DateTime klineDate = DateTime.Now;
            // Only stocks with GrpNo 99 are copied; a null CurrentStock also returns here.
            if (KLineChartContol.CurrentStock == null || KLineChartContol.CurrentStock.GrpNo != 99)
            {
                return;
            }

            if (kentylistSource.Count < 0)
            {
                return;
            }
            // Each source row becomes a new Kentity whose field names are the lower-case or
            // renamed forms of the source keys. The copy is appended to kentityList.
            foreach (Kentity kentity in kentylistSource)
            {
                Kentity entity = new Kentity();
                DateTime ctime;
                // Dates containing the localized month text have it replaced with "-" before
                // parsing. DateTime.Parse throws FormatException on unreadable text, which ends
                // the loop with the earlier rows already appended.
                if (constant.CStr(kentity.fieldValue["date"]).Contains(Lang.Get("hqtz_month")))
                {
                    ctime = DateTime.Parse(constant.CStr(kentity.fieldValue["date"]).Replace(Lang.Get("hqtz_month"), "-"));
                }
                else
                {
                    ctime = DateTime.Parse(constant.CStr(kentity.fieldValue["date"]));
                }
                entity.addField("DateTime", enumFieldType.Ft_Date, ctime);

                entity.addField("open", enumFieldType.ft_varchar, kentity.fieldValue["OPEN"]);
                entity.addField("high", enumFieldType.ft_varchar, kentity.fieldValue["HIGH"]);
                entity.addField("low", enumFieldType.ft_varchar, kentity.fieldValue["LOW"]);
                entity.addField("close", enumFieldType.ft_varchar, kentity.fieldValue["CLOSE"]);
                entity.addField("open", enumFieldType.ft_varchar, kentity.fieldValue["OPEN"]);
                entity.addField("change", enumFieldType.ft_varchar, kentity.fieldValue["changes"]);
                entity.addField("Changes", enumFieldType.ft_varchar, kentity.fieldValue["changes"]);
                entity.addField("ChangeRatio", enumFieldType.ft_varchar, kentity.fieldValue["CHANGERATIO"]);
                entity.addField("volume", enumFieldType.ft_varchar, kentity.fieldValue["volume"]);
                entity.addField("amount", enumFieldType.ft_varchar, kentity.fieldValue["amount"]);
                entity.addField("avgvolume", enumFieldType.ft_varchar, kentity.fieldValue["avgvolume"]);
                entity.addField("avgamount", enumFieldType.ft_varchar, kentity.fieldValue["avgamount"]);
                //解决没有性能字段时的报错问题
                if (kentity.fieldValue["TSCORE"] != null)
                    entity.addField("TSCORE", enumFieldType.ft_varchar, kentity.fieldValue["TSCORE"]);
                else
                    entity.addField("TSCORE", enumFieldType.ft_varchar, "0.00");
                // IsLsRecordCodeKline is written as 0 for every copied row.
                entity.addField("IsLsRecordCodeKline", enumFieldType.ft_number, 0);
                entity.addField("ExchangeRatio", enumFieldType.ft_varchar, kentity.fieldValue["ExchangeRatio"]);
                entity.addField("CHANGERATIO", enumFieldType.ft_varchar, kentity.fieldValue["CHANGERATIO"]);
                entity.addField("comparestatus", enumFieldType.ft_varchar, kentity.fieldValue["COMPARESTATUS"]);
                entity.addField("Amplitude", enumFieldType.ft_varchar, kentity.fieldValue["Amplitude"]);

                // TIME is copied only for the PERIOD_BYS period.
                if (KLineChartContol.CurrentKLineChart.Peroid == Peroid.PERIOD_BYS)
                {
                    entity.addField("TIME", enumFieldType.ft_varchar, kentity.fieldValue["TIME"]);
                }
                kentityList.Add(entity);
                klineDate = constant.CDate(kentity.fieldValue["date"]).AddDays(1);
            }
        }

        #region--实时数据接受
        /// <summary>
        /// K线接受实时数据
        /// </summary>
        public void MsgHandle(TrendInfo value, string srcHandleID = null)
        {

        }

        #region--均线操作

        private void SetMaState(bool state)
        {
            // true attaches all five averages and rebuilds the captions; false detaches them and
            // clears every caption on the top panel.
            if (state)
                AddMa();
            else
                RemoveMa();
        }

        private void RemoveMa()
        {
            _topPanel.Indicators.Remove(_ma5, false);
            _topPanel.Indicators.Remove(_ma10, false);
            _topPanel.Indicators.Remove(_ma20, false);
            _topPanel.Indicators.Remove(_ma60, false);
            _topPanel.Indicators.Remove(_ma120, false);
            // Clearing here drops the average captions from AddMa together with any other captions
            // on the top panel.
            _topPanel.Captions.Clear();
        }

        private void AddMa()
        {
            KLineChart klineChart = this;

            klineChart._topPanel.Indicators.Add(klineChart._ma5);

            klineChart._topPanel.Indicators.Add(klineChart._ma10);

            klineChart._topPanel.Indicators.Add(klineChart._ma20);

            klineChart._topPanel.Indicators.Add(klineChart._ma60);

            klineChart._topPanel.Indicators.Add(klineChart._ma120);

            string[] infoPanelCaptions = klineChart.InfoPanelCaptions;

            Language languge = Common.Language._instance;

            // Reads InfoPanelKeys from the same Language instance again, this time through
            // InstancedType. The cast uses as, so a value that is not a string array becomes null
            // and the foreach below throws.
            String[] keys = InstancedType<Language>.InstanceProp(languge, "InfoPanelKeys") as String[];

            int keysIndex = 0;

            List<String> checkKeys = new List<string>();

            String spacing = "   ";
            // A key is kept if it is non-empty, its index is below the length of
            // InfoPanelCaptions, and it contains "MA" (case-sensitive). For example, keys
            // ["Open","MA5","","MA10"] with three captions keep only "MA5", because MA10 sits at
            // index 3 and empty keys still advance the index.
            foreach (String key in keys)
            {

                if (!"".Equals(key) && keysIndex < infoPanelCaptions.Length)
                {

                    if (key.IndexOf("MA") != -1)
                    {
                        checkKeys.Add(key);
                    }
                }
                keysIndex++;
            }
            int checkKeysSize = checkKeys.Count;
            // 累计字符串
            String singleSpacing = "";
            // Every caption except the first and the last gets three leading spaces. For example,
            // MA5, MA10 and MA20 become "MA5", "   MA10" and "MA20"; a single key gets no spacing.
            for (int i = 0; i < checkKeysSize; i++)
            {
                if (i > 0)
                {
                    singleSpacing = spacing;
                }
                else
                {
                    singleSpacing = "";
                }
                String key = checkKeys[i];
                if (checkKeysSize - 1 == i) singleSpacing = "";
                if (!"".Equals(key))
                {
                    // Each caption evaluates Source.close on the top panel and formats it with
                    // thousands separators and up to four decimals.
                    klineChart._topPanel.Captions.Add(new Caption(singleSpacing + key, new PropEvalInfo(_topPanel, "Source.close", "{0:#,#0.####}"), KLineChartControl.CaptionStyle));
                }
            }

        }

        #endregion

        private void KLineChart_MouseEnter(object sender, MouseEventArgs e)
        {
            Cursor = Cursors.Cross;
        }
        private void KLineChart_MouseLeave(object sender, MouseEventArgs e)
        {
            Cursor = Cursors.Arrow;
            crossHairsVisibility = false;
            // Leaving the chart hides the crosshair and restores the arrow cursor;
            // KLineChart_MouseDown shows the crosshair again.
            klineChart.ShowCrossHair = 0;
        }
        #endregion
        /// <summary>
        /// 光标
        /// </summary>
        private void KLineChart_MouseDown(object sender, MouseButtonEventArgs e)
        {
            crossHairsVisibility = true;
            klineChart.ShowCrossHair = 1;
        }

        private void tc_Indicator_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Whichever tab is selected, the volume panel height becomes 100. Its indicators are
            // then cleared, and the indicator named by the selected item's Tag is added.
            if (tc_Indicator.SelectedIndex != 2)
            {
                _volumePanel.Height = 100;
            }
            else if (tc_Indicator.SelectedIndex == 2)
            {
                _volumePanel.Height = 100;
            }
            _volumePanel.Indicators.Clear();
            // No selection, or a Tag that is not a string, passes null. Null matches no case in
            // AddIndicator, so the panel is left without an indicator.
            AddIndicator((tc_Indicator.SelectedItem as ListBoxItem)?.Tag as string, _volumePanel);
        }

        #region 实时更新标题信息
        /// <summary>
        /// 实时更新标题信息
        /// </summary>
        public void UpdateKLineData(TrendInfo value)
        {
        }
        #endregion

        public decimal GetTruePrice(Stock stock)
        {
            // Only the day and 5-day periods return the last quotation price; every other period
            // returns 0.
            switch (KLineChartContol.CurrentKLineChart.Peroid)
            {
                case Peroid.PERIOD_DAY:
                case Peroid.PERIOD_5DAYS: return KLineChartContol.CurrentViewOfSystem.Quotation.Last;
                default: return 0;
            }
        }
        /// <summary>
        /// Works out the change and percentage into a local string. For example, last 10.50 with
        /// close 10.00 gives a change of 0.5 and 0.5*100/10.00 = 5.00, producing "0.5", eight
        /// spaces, then "+5%". A zero close leaves the percentage at 0 with no sign.
        /// </summary>
        void CreatChangeRate(decimal lastPx, decimal closePx, DateTime klineDate)
        {
            {
                decimal backChange = lastPx - closePx;
                string backChangeStr = string.Format("{0:#,#0.###}", backChange);
                decimal changed = 0;
                if (closePx != 0)
                    changed = Math.Round(backChange * 100 / closePx, 2);
                backChangeStr += "        ";
                if (changed > 0)
                {
                    backChangeStr += "+" + string.Format("{0:#,#0.###}%", changed);
                }
                else
                {
                    backChangeStr += string.Format("{0:#,#0.###}%", changed);
                }
            }
        }
        /// <summary>
        /// Picks the timestamp for an incoming update relative to the time of the last bar. With no
        /// last bar it returns curDt unchanged.
        /// </summary>
        private DateTime GetCurTime(Alnonex.Framework.H5Common.Peroid KType, DateTime? dtLast, DateTime curDt)
        {
            DateTime updateDate = DateTime.Now;
            if (dtLast == null)//如果没有k线，使用当前时间
            {
                return curDt;
            }
            // A gap above 0.9 of a day (77,760 seconds) is treated as daily. The result is curDt's
            // date, or curDt itself for PERIOD_BYS. If that equals the last bar's date, the last
            // bar's own time is kept instead.
            if ((TimeSpan.TicksPerDay * 0.9) < curDt.Ticks - dtLast.Value.Ticks)//如果大于0.9天默认认为是日线
            {
                updateDate = curDt.Date;
                if (Alnonex.Framework.H5Common.Peroid.PERIOD_BYS == KLineChartContol.CurrentKLineChart.Peroid)
                {
                    updateDate = curDt;
                }
                if (dtLast.Value.Date == updateDate)
                {
                    updateDate = dtLast.Value;
                }
            }
            else
            {
                {
                    // For shorter gaps, unless the period's text equals the localized hqtz_DQFS
                    // text, the result is the last time plus the period's numeric value in
                    // minutes. For example, a value of 15 after a bar at 10:00 gives 10:15.
                    if (constant.CStr(KType).Trim() != Lang.Get("hqtz_DQFS").Trim())
                    {
                        updateDate = dtLast.Value.AddMinutes((double)KType);
                        // For a period value of 60, the last bar's time is kept when it is exactly
                        // on the hour and the last kentityList row differs from it in day or hour,
                        // or falls in hour 12 or 13.
                        if (60 == (int)KType)
                        {
                            if (dtLast.HasValue)
                            {
                                Kentity entity = kentityList.Last();
                                if ((entity.DateTime.Day != dtLast.Value.Day || entity.DateTime.Hour != dtLast.Value.Hour ||
                                    (entity.DateTime.Hour == 12 || entity.DateTime.Hour == 13)) &&
                                    dtLast.Value.Minute == 0)
                                {
                                    updateDate = dtLast.Value;
                                }

                            }
                        }
                    }
                }
            }
            return updateDate;
        }

        #region 切换K线的刷新状态
        /// <summary>
        /// 切换K线的刷新状态
        /// </summary>
        private void sb_klineType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            //隐藏信息栏
            if (Alnonex.Framework.H5Common.Peroid.PERIOD_BYS == KLineChartContol.CurrentKLineChart.Peroid)
            {
                UpdatePeriod(Alnonex.Framework.H5Common.Peroid.PERIOD_DAY);
            }
        }
        #endregion

        private void Clear()
        {
            // Removes captions one at a time from the end of each panel until none remain.
            while (_topPanel.Captions.Count > 0)
            {
                _topPanel.Captions.RemoveAt(_topPanel.Captions.Count - 1);
            }
            while (_volumePanel.Captions.Count > 0)
            {
                _volumePanel.Captions.RemoveAt(_volumePanel.Captions.Count - 1);
            }
        }

        #region 创建面板及添加面板
        /// <summary>
        /// Creates a fresh indicator for the given name and adds it to the given panel; an unknown
        /// or null name does nothing. MACD, WR and TRIX give their named bar style the high, low
        /// and open bar types, while BOLL restricts its "Price" style to close. Each loop stops at
        /// the first matching style.
        /// </summary>
        private void AddIndicator(string indicatorName, ChartPanel _chartPanel)
        {
            switch (indicatorName)
            {
                case "MACD":
                    {
                        _macd = new MACD();

                        _chartPanel.Indicators.Add(_macd);

                        foreach (SeriesBarStyle _barStyle in _chartPanel.ViewPrimarySeries.SeriesBarStyles)
                        {
                            if (constant.CStr("MACD-Histogram").Equals(_barStyle.Value))
                            {
                                _barStyle.BarTypeFlags = StandSeriesBarType.AllowHigh | StandSeriesBarType.AllowLow | StandSeriesBarType.AllowOpen;
                                break;
                            }
                        }

                        break;
                    }
                case "KDJ":
                    {
                        _kdj = new KDJ();
                        _chartPanel.Indicators.Add(_kdj);
                        break;
                    }
                case "BIAS":
                    {
                        _bias = new BIAS();
                        _chartPanel.Indicators.Add(_bias);
                        break;
                    }
                case "RSI":
                    {
                        _rsi = new RelativeStrengthIndex();
                        _chartPanel.Indicators.Add(_rsi);
                        break;
                    }
                case "BOLL":
                    {
                        // BOLL uses two standard deviations and WR uses 14 periods; the other
                        // indicators keep their defaults.
                        _boll = new BollingerBands()
                        {
                            NumStdDev = 2
                        };
                        _chartPanel.Indicators.Add(_boll);

                        foreach (SeriesBarStyle _barStyle in _chartPanel.ViewPrimarySeries.SeriesBarStyles)
                        {

                            if (constant.CStr("Price").Equals(_barStyle.Value))
                            {
                                _barStyle.BarTypeFlags = StandSeriesBarType.AllowClose;
                                break;
                            }
                        }
                        break;
                    }
                case "WR":
                    {
                        _wr = new WilliamsPctR()
                        {
                            Periods = 14
                        };

                        _chartPanel.Indicators.Add(_wr);

                        foreach (SeriesBarStyle _barStyle in _chartPanel.ViewPrimarySeries.SeriesBarStyles)
                        {
                            if (constant.CStr("Williams %R").Equals(_barStyle.Value))
                            {
                                _barStyle.BarTypeFlags = StandSeriesBarType.AllowHigh | StandSeriesBarType.AllowLow | StandSeriesBarType.AllowOpen;
                                break;
                            }
                        }
                        break;
                    }
                case "ASI":
                    {
                        _asi = new AccumulativeSwingIndex();
                        _chartPanel.Indicators.Add(_asi);
                        break;
                    }
                case "VR":
                    {

                        _vr = new VR();
                        _chartPanel.Indicators.Add(_vr);

                        break;
                    }
                case "ARBR":
                    {
                        _arbr = new ARBR();
                        _chartPanel.Indicators.Add(_arbr);
                        break;
                    }
                case "DPO":
                    {
                        _dpo = new DPO();
                        _chartPanel.Indicators.Add(_dpo);
                        break;
                    }
                case "TRIX":
                    {

                        _trix = new TRIX();
                        _chartPanel.Indicators.Add(_trix);

                        foreach (SeriesBarStyle _barStyle in _chartPanel.ViewPrimarySeries.SeriesBarStyles)
                        {
                            if (constant.CStr("TRIX-Histogram").Equals(_barStyle.Value))
                            {
                                _barStyle.BarTypeFlags = StandSeriesBarType.AllowHigh | StandSeriesBarType.AllowLow | StandSeriesBarType.AllowOpen;
                                break;
                            }
                        }
                        break;
                    }
                case "DMA":
                    {
                        _dma = new DMA();
                        _chartPanel.Indicators.Add(_dma);
                        break;
                    }
                case "BBI":
                    {
                        _bbi = new BBI();
                        _chartPanel.Indicators.Add(_bbi);
                        break;
                    }
                case "MTM":
                    {
                        _mtm = new MTM();
                        _chartPanel.Indicators.Add(_mtm);
                        break;
                    }
                case "OBV":
                    {
                        _obv = new OnBalanceVolume();
                        _chartPanel.Indicators.Add(_obv);
                        break;
                    }
            }
        }
        /// <summary>
        /// 在创建好的chartpanel面板上面加载指标
        /// </summary>
        /// <param name="panelName"></param>
        private ChartPanel AddChartpanel(string panelName)
        {
            // Adds a new top-positioned panel to klineChart, then reapplies the fixed heights of
            // the price and volume panels before returning it.
            ChartPanel panel = klineChart.AddChartPanel(ChartPanel.PositionType.Top);
            SetChartPanelsSize();
            return panel;
        }
        #endregion
        private void SetChartPanelsSize()
        {
            // Fixed heights of 200 for the price panel and 190 for the volume panel; both panels
            // must already exist.
            _topPanel.ActualPanelHeight = 200;
            _volumePanel.ActualPanelHeight = 190;
        }

        /// <summary>
        /// 改变k线数量柱子的数量
        /// </summary>
        private void pictureCountChange()
        {
            // Rescales the visible bars; used after drawing, after a picture-count change and on
            // market-key messages.
            KLineChartContol.ScaleDataMouse();
        }

        /// <summary>
        /// 设置菜单项选中状态
        /// </summary>
        /// <param name="content">菜单项Tag</param>
        private void setSelectedItem(string content)
        {
            // Selects the item whose Tag matches content only when the picture config's
            // ShowIndiators is set. All other items, and every item when it is off, are
            // deselected.
            foreach (ListBoxItem item in tc_Indicator.Items)
            {
               
                if ((item.Tag as string) == content && XmlManager.Instance.GetPictureConfig().ShowIndiators)
                {
                    item.IsSelected = true;


                }
                else
                {
                    item.IsSelected = false;
                }
            }
            // The selection handler is called directly with null event arguments so the volume
            // panel's indicator is rebuilt from the new selection.
            tc_Indicator_SelectionChanged(this, null);
        }

        private void bt_optional_Click(object sender, RoutedEventArgs e)
        {
            //添加删除自选股监听事件
            bt_optional.SetBindingCheck("自选股按钮");
            // Without MaketData in the session, only an information message is shown and the
            // watchlist is left unchanged.
            MaketData maket_data = CurrentApp.Session.Get<MaketData>("MaketData") as MaketData;
            if (maket_data == null)
            {
                MessageBoxResult msg =
                  MessageBoxEx.Show(Lang.Get("hqtz_ykshxz_ts_no_in"), "提示", MessageBoxButton.OK, MessageBoxImage.Information, MessageBoxResult.OK, Lang.Get("hqtz_queding"));
            }
            else
            {
                // Unless the chart's stock matches the active stock by code and market, the
                // chart's own stock is passed to the watchlist.
                Stock stock = KLineChartContol.CurrentStock;
                if (KLineChartContol.CurrentStock.ProdCode == maket_data.ActiveStock.ProdCode && KLineChartContol.CurrentStock.MarketCode == maket_data.ActiveStock.MarketCode)
                {
                    stock = maket_data.ActiveStock;
                }
                if (CurrentApp.Session["AppConfigReader"] != null && (CurrentApp.Session["AppConfigReader"] is AppConfigReader))
                {
                    AppConfigReader appReader = CurrentApp.Session["AppConfigReader"] as AppConfigReader;
                    // Tries to delete the stock from the watchlist first and only tries to add it
                    // if deletion returns false, so one click toggles membership. The button
                    // colour is refreshed after whichever call succeeds.
                    if (appReader.MotifySelectStock(stock, TradeType.Del))
                    {
                        ChangeSelectedColor();
                       
                    }
                    else if (appReader.MotifySelectStock(stock, TradeType.Add))
                    {
                        ChangeSelectedColor();
                       
                    }

                }

            }
        }

        private void ChangeSelectedColor()
        {
            MaketData maket_data = CurrentApp.Session.Get<MaketData>("MaketData") as MaketData;
            if (CurrentApp.Session["AppConfigReader"] != null && (CurrentApp.Session["AppConfigReader"] is AppConfigReader))
            {
                AppConfigReader appReader = CurrentApp.Session["AppConfigReader"] as AppConfigReader;
                // Uses the same stock choice as the click handler: ActiveStock when it matches the
                // chart's stock by code and market, otherwise the chart's stock. The background
                // then depends on whether that stock is in the watchlist.
                if (KLineChartContol.CurrentStock.ProdCode == maket_data.ActiveStock.ProdCode && KLineChartContol.CurrentStock.MarketCode == maket_data.ActiveStock.MarketCode)
                {
                    bt_optional.Background = appReader.IsSelectedStock(maket_data.ActiveStock) ? new SolidColorBrush(Color.FromArgb(255, 255, 155, 23)) : new SolidColorBrush(Color.FromArgb(255, 58, 94, 137));
                }
                else
                {
                    bt_optional.Background = appReader.IsSelectedStock(KLineChartContol.CurrentStock) ? new SolidColorBrush(Color.FromArgb(255, 255, 155, 23)) : new SolidColorBrush(Color.FromArgb(255, 58, 94, 137));
                }
            }
        }

        #region--切换5日，和分析家数
        private void sb_analyseCount_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A null selection is passed as an empty string to GetPicCount. The rescale that
            // follows applies the new count.
            ViewModel.PictureCount = ViewModel.GetPicCount(sb_analyseCount.SelectedItem as string ?? "");
            pictureCountChange();
        }
        #endregion

        private void klineChart_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

            List<string> checkData = new List<string>();
            // checkData holds the product name only when both the market and genus market codes
            // equal Config.StockList.IMarketCode; otherwise an empty list is sent with
            // CheckLocalStockRes.
            if (KLineChartContol.CurrentStock.MarketCode ==Config.StockList.IMarketCode && KLineChartContol.CurrentStock.GenusMarketCode == Config.StockList.IMarketCode)
                checkData.Add(KLineChartContol.CurrentStock.ProdName);
            IExecuteCommand QuotationExecute = CurrentApp.GetDynObject<IExecuteCommand>("QuotationExecute");
            if (QuotationExecute != null)
            {
                QuotationExecute.ExecuteCommand(QuotationCommand.CheckLocalStockRes, checkData as Object);
            }
        }

        private void klineChart_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Gives the chart keyboard focus on a left-button press; the right-button handler
            // below does the same.
            klineChart.Focus();
        }

        #region 鼠标滚轮时k线随着变化
        /// <summary>
        /// 鼠标滚轮时k线随着变化
        /// </summary>
        private void KLineChartContol_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            int delta = e.Delta;
            // Wheel down (negative delta) passes false; wheel up or a zero delta passes true.
            if (delta < 0)
            {
                ChangeAnalyseStock(false);
            }
            else
            {
                ChangeAnalyseStock(true);
            }
        }

        private void ChangeAnalyseStock(bool isUpward)
        {
            string gotoDate = "", gotoTime = "";
            // Day, 5-day, week and month periods and PERIOD_NONE leave the date and time empty.
            // Intraday periods read them from the last hit-test info and left-pad them with zeros
            // to 8 and 6 digits, so a time of "93000" becomes "093000".
            if (Alnonex.Framework.H5Common.Peroid.PERIOD_DAY == KLineChartContol.CurrentKLineChart.Peroid         //日k
            || Alnonex.Framework.H5Common.Peroid.PERIOD_5DAYS == KLineChartContol.CurrentKLineChart.Peroid        //5日k
            || Alnonex.Framework.H5Common.Peroid.PERIOD_WEEK == KLineChartContol.CurrentKLineChart.Peroid         //周k
            || Alnonex.Framework.H5Common.Peroid.PERIOD_MONTH == KLineChartContol.CurrentKLineChart.Peroid        //月k
            || Alnonex.Framework.H5Common.Peroid.PERIOD_NONE == KLineChartContol.CurrentKLineChart.Peroid)
            {
                gotoDate = "";
                gotoTime = "";
            }
            else
            {
                gotoDate = constant.CStr(KLineChartContol.LastHitInfoRequest.Value("date"));
                gotoTime = constant.CStr(KLineChartContol.LastHitInfoRequest.Value("time"));

                gotoDate = gotoDate.PadLeft(8, '0');
                gotoTime = gotoTime.PadLeft(6, '0');
            }
        }

        #endregion
        private void KLineChartContol_Loaded(object sender, RoutedEventArgs e)
        {
            // In order: mark the control loaded, apply the CBG close-time source, rescale, hook
            // LayoutUpdated, subscribe so the IHandle methods receive messages, then pass a new
            // KLine to LoadCurrentStockKline.
            _loaded = true;
            setCloseTime(KLineChartContol.CurrentStock);
            klineChart_ChartLoaded(null, null);
            this.LayoutUpdated += KLineChart_LayoutUpdated;
            UcfContext.EventAggregator.Subscribe(this);
            KLine kLine = new KLine("");
            LoadCurrentStockKline(kLine);
        }

        private void SetCalenderXAxisDateTimeFormat()
        {
            switch (KLineChartContol.CurrentKLineChart.Peroid)
            {
                case Peroid.PERIOD_DAY:
                case Peroid.PERIOD_5DAYS:
                case Peroid.PERIOD_WEEK:
                case Peroid.PERIOD_MONTH:
                    break;
                case Peroid.PERIOD_MIN:
                case Peroid.PERIOD_MIN5:
                case Peroid.PERIOD_MIN15:
                case Peroid.PERIOD_MIN30:
                case Peroid.PERIOD_HOUR:
                    break;
                default:
                    break;
            }
        }


        #region--市场键
        void IHandle<MarketKey>.MsgHandle(MarketKey value, string srcHandleID)
        {
            // A SYSTEM market key with the value UPDATE_EQUIPMENT reloads the current stock's
            // K-lines; any other market key only rescales the bars.
            if (value.MarketCode == "SYSTEM" && value.Value.Equals("UPDATE_EQUIPMENT"))
            {
                KLine kLine = new KLine("");
                LoadCurrentStockKline(kLine);
            }
            else
            {
                pictureCountChange();
            }
        }
        #endregion

        #region--上下拖动改变状态
        private void Mi_AddOrRemove_Click(object sender, RoutedEventArgs e)
        {
            // The context-menu add/remove item reuses the watchlist button handler with the same
            // arguments.
            bt_optional_Click(sender, e);
        }

        private void Mi_ChangeTime_Click(object sender, RoutedEventArgs e)
        {
            CommonAnalyseFun commonFun = CommonAnalyseFun.Instance.IsMainSystem;
            // When the main-system check asks for a message, it is shown with the
            // src_has_not_operate text appended and nothing else happens. The INDEX product in the
            // Market market is also ignored.
            if (commonFun.showMsg)
            {
                MessageBoxEx.Show(commonFun.message + Lang.Get("src_has_not_operate"), Lang.Get("src_notice"), MessageBoxButton.OK, MessageBoxImage.Information, MessageBoxResult.OK);
                return;
            }
            if (KLineChartContol.CurrentStock.ProdCode == "INDEX" && KLineChartContol.CurrentStock.MarketCode == "Market")
            {
                return;
            }
            // miPeriod goes through SetBindingCheck only after both checks pass.
            miPeriod.SetBindingCheck("切换缠论分析时间");
        }
        private void Mi_Export_Click(object sender, RoutedEventArgs e)
        {
            Mi_Export.SetBindingCheck("K线导出");
            // Export continues only when IndexStock is 0, shakeBackVerify returns false, there are
            // between 2 and EXPORT_FILE_MAX_COUNT bars, and the stock has GrpNo 99. Too many bars
            // shows a message first.
            if (this.IndexStock != 0)
                return;
            if (shakeBackVerify())
            {
                return;
            } 
            try
            {
                if (KLineChartContol.PrimarySeries.Count < 2)
                {
                    return;
                }
                if (KLineChartContol.PrimarySeries.Count > Config.KLine.EXPORT_FILE_MAX_COUNT)
                {
                    MessageBoxEx.Show(Lang.Get("hqtz_qx_export_ts"), Lang.Get("hqtz_tcycts"), MessageBoxButton.OK, MessageBoxImage.Information, MessageBoxResult.OK, Lang.Get("hqtz_queding"));
                    return;
                }
                if (KLineChartContol.CurrentStock == null || KLineChartContol.CurrentStock.GrpNo != 99)
                {
                    return;
                }
                // Tags the layout-manager stock in the session with the export-verify marker and
                // writes it back. An ExportFile handler is then registered under the period name
                // only once and receives the current stock.
                Stock readStock = CurrentApp.Session.Get<Stock>(spintrend.DefLayoutMgrID);
                readStock.Tag = spintrend.KLineDrawChartFileExportVerify;
                CurrentApp.Session[spintrend.DefLayoutMgrID] = readStock;

                if (CurrentApp.Session.GetDynGoods<ExportFile>(spintrend.PeroidName + "ExportFile") == null)
                {
                    CurrentApp.Session.Get<EventExecutor>("EventExecutor").Register<ExportFile>(new ExportFile(), spintrend.PeroidName + "ExportFile", true);
                }
                ExportFile exportFile = CurrentApp.Session.GetDynGoods<ExportFile>(spintrend.PeroidName + "ExportFile");
                exportFile.SetData(KLineChartContol.CurrentStock);
            }
            finally
            {
            }
        }
        private void ExportRealTime()
        {
            if (Alnonex.Framework.H5Common.Peroid.PERIOD_NONE == KLineChartContol.CurrentKLineChart.Peroid)
            {
                return;
            }
            TrendInfo currentTrendValue = KLineChartContol.CurrentViewOfSystem;
            if (currentTrendValue == null)
            {
                return;
            }
            //构建请求定制
            if (KLineChartContol.CurrentKLineChart.UpDownTimes == 0)
            {
                KLineChartContol.CurrentKLineChart.UpDownTimes = 1;
            }
            if (0 != KLineChartContol.CurrentKLineChart.UpDownTimes)	//向下补齐
            {
                KLineChartContol.CurrentKLineChart.UpDownTimes++;
                KLine kLine = new KLine("");
                LoadingKLine(KLineChartContol.CurrentKLineChart.UpDownTimes, KLineChartContol.CurrentKLineChart.TimeSpanStartDate, ((DateTime)KLineChartContol.CurrentKLineChart.TimeSpanEndDate).AddDays(-1), kLine, "");
            }
        }

        private void ExportKLine()
        {
            FileTools fileTool = new FileTools();
           
            // The clipboard text is the stock info followed by two carriage returns. With
            // simplified Chinese and the stock-bank export tag, WriteStockInfo(false) replaces it
            // without the trailing returns.
            string strRealTime = WriteStockInfo() + "\r\r";
            if (Config.Context.IsSimpleZh())
            {
                //简体需要转为复制粘贴板转为unicode否则中文字符无法复制
                if (Mi_Export.Tag != null && constant.CStr(Mi_Export.Tag) == Lang.Get("hqtz_export_stock_bank"))
                {
                    strRealTime = WriteStockInfo(false);
                }
                Clipboard.SetDataObject(UtilFuncs.ConvertString(strRealTime), true);
            }
            else
            {
                //繁体使用复制粘贴板否则粘贴时乱码
                Clipboard.SetText(strRealTime);
            }
            DateTime previousDateTime;
            DateTime NowDate = DateTime.Now;

            // Spins on the calling thread, posting empty background dispatcher operations that
            // only return 0, until the elapsed time reaches TXT_CLIPBOARD_DELAY. Milliseconds is
            // the 0–999 component of the elapsed TimeSpan, not TotalMilliseconds.
            while (DateTime.Now.Subtract(NowDate).Milliseconds < Config.KLine.TXT_CLIPBOARD_DELAY)
            {
                previousDateTime = DateTime.Now;
                while (DateTime.Now.Subtract(previousDateTime).Milliseconds < Config.KLine.TXT_CLIPBOARD_DELAY)
                {
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(delegate { return 0; }), null);
                }
            }
            
            // Files go under the default desktop path from XmlManager, or under the configured
            // resource path when that is empty, followed by TXT_SAVE_FILE_LINK.
            string homepage = XmlManager.Instance.GetDefaultDesktop();
            if (String.IsNullOrEmpty(homepage))
            {
                homepage = Config.FilePath.FileDir + Config.FilePath.ResoourseFile;
            }
            string savedir = homepage + Config.KLine.TXT_SAVE_FILE_LINK;
            string savename = "";
            // The name is code, product name and today's yyyyMMdd plus ".txt". When name and code
            // are equal ignoring case, a space replaces the name.
            if (KLineChartContol.CurrentStock.ProdName.ToLower() != KLineChartContol.CurrentStock.ProdCode.ToLower())
            {
                savename = KLineChartContol.CurrentStock.ProdCode + KLineChartContol.CurrentStock.ProdName + DateTime.Now.ToString("yyyyMMdd") + ".txt";
            }
            else
            {
                savename = KLineChartContol.CurrentStock.ProdCode + " " + DateTime.Now.ToString("yyyyMMdd") + ".txt";
            }
            // File name rules: "*" becomes "8", "?" becomes "9", and \ / : [ ] < > are removed,
            // as is "." everywhere except in the ".txt" extension.
            savename = savename.Replace("*", "8");
            savename = savename.Replace("?", "9");
            savename = savename.Replace("\\", "");
            savename = savename.Replace("/", "");
            savename = savename.Replace(":", "");
            savename = savename.Replace("[", "");
            savename = savename.Replace("]", "");
            // Cuts the 4-character ".txt" suffix, removes dots from the rest and appends ".txt"
            // again; for example "AB.C.txt" becomes "ABC.txt".
            savename = savename.Substring(0, savename.Length - 4).Replace(".", "") + ".txt";
            savename = savename.Replace("<", "");
            savename = savename.Replace(">", "");

            //触发事件
            ReadInfo reader = new ReadInfo();
            // Stores a ReadInfo keyed File_Complete, holding a timestamp value, under
            // Source_File_Complete. It then raises down_load with the key, file name, market, code
            // and folder joined by "/".
            reader.Key = "File_Complete";
            LANVOVIK.Mkt.AnalyseStock.Executer.PropEvaluator.SetBindingProperty(reader, "Value", DateTime.Now.ToString("yyyyMMddHHmmssMMMfff"));
            CurrentApp.Session["Source_" + reader.Key] = reader;
            CallBackEvent("down_load", reader.Key + "/" + savename + "/" + KLineChartContol.CurrentStock.MarketCode + "/" + KLineChartContol.CurrentStock.ProdCode + "/" + savedir);
            // Simplified Chinese writes the converted text. Otherwise the raw text is written, and
            // for the stock-bank tag WriteStockInfo(false) is inserted at one row past the text's
            // line count.
            if (Config.Context.IsSimpleZh())
            {
                fileTool.WriteStrToLocal(savedir + savename, UtilFuncs.ConvertString(strRealTime));
            }
            else {
                fileTool.WriteStrToLocal(savedir + savename, strRealTime);
                //如果是复制股票就写第一行否则不写
                if (Mi_Export.Tag != null && constant.CStr(Mi_Export.Tag) == Lang.Get("hqtz_export_stock_bank"))
                {
                    fileTool.WriteStartRowIndex(savedir + savename, strRealTime.Split('\n').Length + 1, this.WriteStockInfo(false));
                }
            }
        }
        #endregion

        private void Mi_ChangeAmount_Click(object sender, RoutedEventArgs e)
        {
            // Checked: historical layout, old volume mode and the ValueUtils viewport flag on the
            // volume series. Unchecked: sends AddHistryKLine when a history date is recorded,
            // otherwise switches to new volume mode. ScaleDataMouse follows each volume-mode
            // switch.
            if (mi_ChangeAmount.IsChecked == true)
            {
                HisLayoutKline();
                KLineChartContol.VolumeContol = ValueUtils.OldVolume;
                KLineChartContol.ScaleDataMouse();
                _volumeSeries.IsViewportSensitive = ValueUtils.IsViewportSensitive;
            }
            else
            {
                if (histryDateTime != null)
                {
                    IExecuteCommand execute = CurrentApp.GetDynObject<IExecuteCommand>("QuotationExecute");
                    if (execute != null)
                    {
                        execute.ExecuteCommand(QuotationCommand.AddHistryKLine);//发送添加历史k线命令
                    }
                }
                else
                {
                    KLineChartContol.VolumeContol = ValueUtils.NewVolume;
                    KLineChartContol.ScaleDataMouse();
                }
            }
        }

        private void KLineChartContol_Unloaded(object sender, RoutedEventArgs e)
        {
            // Undoes the Loaded handler's LayoutUpdated hook and aggregator subscription; a later
            // Loaded subscribes again.
            this.LayoutUpdated -= KLineChart_LayoutUpdated;
            UcfContext.EventAggregator.Unsubscribe(this);
        }

        private void sb_multeType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A null selection is passed as an empty string to ConvertToMulteType.
            ViewModel.RefreshStockRight(ViewModel.ConvertToMulteType(sb_multeType.SelectedItem as string ?? ""));
        }

        #region--绘图工具
        private void mi_DrawLineTool_Click(object sender, RoutedEventArgs e)
        {
            // Each of these menu items passes its own fixed label to SetBindingCheck.
            mi_DrawLineTool.SetBindingCheck("绘图工具");
        }
        #endregion

        #region--历史走势窗口
        private void mi_HistoryTrendChart_Click(object sender, RoutedEventArgs e)
        {
            mi_HistoryTrendChart.SetBindingCheck("历史走势");
        }
        #endregion

        #region--K线数据
        private void mi_KLineListData_Click(object sender, RoutedEventArgs e)
        {
            mi_KLineListData.SetBindingCheck("K线数据");
        }
        #endregion
        private int GetLeftOffset()
        {
            // Returns 80 when the last row's amount exceeds 100,000,000, otherwise 75; an amount
            // of 150,000,000 gives 80. kentityList must not be empty.
            if (kentityList.Last().Value("amount").AsMoney() > 100000000)
            {
                return 80;
            }
            else
            {
                return 75;
            }
        }                                                      

        private void klineChart_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            klineChart.Focus();
        }
    }
}

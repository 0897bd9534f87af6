/*
 * A WPF user control that loads price history for one stock and draws it on the chart control
 * named chart. It draws either one period view (five-day minute prices, or a K-line for the chosen
 * period) or a daily K-line cut down to a few recent months. UpdateStockChart remembers the period
 * and month count, subscribes to quote changes when the layout changes, fetches data through
 * QuoteStock and passes it to InitKLineChart. InitKLineChart sets up the panels, trims the bars,
 * can add moving averages and loads the bars into the chart's data source. QuoteStockChangeEvent
 * redraws with the remembered settings when a live price moves, and a left click on the chart ends
 * that subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using LANVOVIK.Controls.ViewModel;
using System.Windows.Threading;
using System.Windows.Media.Animation;

using COM.Interface;

using ModulusFE.Indicators;
using COM.T2;
using COM.Layout;
using System.ComponentModel;
using ModulusFE.ToolBar;
using COM.Model;
using LANVOVIK.Controls.WebService.QuoteService;
using LANVOVIK.CommLib.Base.Consts;

using Alnonex.Framework.H5Common;
using ModulusFE;
using LANVOVIK.SpotSale.CtrlContent.CommProductQuot;
using LANVOVIK.CommLib.Consts;
using LANVOVIK.CommLib.Base.Data;
using LANVOVIK.CommLib.Base.Tools;
using LANVOVIK.CommLib.DataAccess.Stock;
using LANVOVIK.CommLib.Data.StockList;
using LANVOVIK.CommLib.Base.Tools.Log;
using LANVOVIK.CommLib.Util;
using LANVOVIK.SpotSale.CtrlContent;

namespace LANVOVIK.Controls.View
{
    /// <summary>
    /// StockChartCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class StockChartCtrl : UserControl, RegistEventIF
    {
        /// <summary>
        /// 当前股票
        /// </summary>
        CCERStock Curstock ;
   
        /// <summary>
        /// 默认显示数目
        /// </summary>
        private int _defaultVisibleCount;

        /// <summary>
        /// 万的文本
        /// </summary>
        string TenThousandUnit;

        /// <summary>
        /// 亿的文本
        /// </summary>
        string BillonUnit;

        /// <summary>
        /// 昨收的文本
        /// </summary>
        string ClosePrice;

        //价格面板的背景刷
        static readonly Brush ChartPanelBackground = (Brush)Application.Current.Resources["SystemControlBackgroundChromeMediumLowBrush"];

        //信息面板的背景刷
        static readonly Brush InfoPanelBackground = new SolidColorBrush(Color.FromArgb(0xff, 0x11, 0x11, 0x11));

        //信息面板的前景刷
        static readonly Brush InfoPanelForeground = new SolidColorBrush(Color.FromRgb(0x98, 0x99, 0x93));

        //滚动条轨道滚动按钮的背景刷
        static readonly Brush ScrollerTrackButtonsBackground = new SolidColorBrush(Color.FromArgb(120, 0x3a, 0x3e, 0x45));

        //画趋势线的颜色
        static readonly Brush TrendStroke = new SolidColorBrush(Color.FromRgb(0x7f, 0x81, 0x84));

        //滚动条滑块的背景刷
        static readonly Brush ThumbBackground = new SolidColorBrush(Color.FromArgb(80, 0xac, 0xa6, 0xa6));

        //标题栏的背景刷
        static readonly Brush TitleBarBackground = (Brush)Application.Current.Resources["SystemControlBackgroundChromeMediumLowBrush"];

        //十字光标的框体背景刷
        static readonly Brush CrosssHairBackgroudBrush = new SolidColorBrush(Color.FromArgb(0xff, 0x17,0x2b,0x55));

        //十字光标的框体边框刷
        static readonly Brush CrosssHairBoderBrush = new SolidColorBrush(Color.FromRgb(0x2e,0x42,0x6d));

        //120日均价
        private SimpleMovingAverage _ma120;
        //60日均价
        private SimpleMovingAverage _ma60;
        //20日均价
        private SimpleMovingAverage _ma20;
        //10日均价
        private SimpleMovingAverage _ma10;
        //5日均价
        private SimpleMovingAverage _ma5;

        //K线数据实体
        private List<Kentity> kentityList;
        private Kentity _curDateInfo;

        //is _ma show ,bool变量表示是否显示
        private bool _isMaShow = false;
        private bool _loaded = false;
        //klineType K线类型--走势、日K、周K、月K等等
        private Peroid last_klineType = Peroid.MINUTE_ALL;
        //M页版面增加展示近几月（最近1-4个月）的日K线图
        private AnalyseMultePic last_picCount = AnalyseMultePic.One;

        /// <summary>
        /// Wraps DataContext; the getter returns null when the DataContext is not a
        /// StockChartCtrlViewModel.
        /// </summary>
        public StockChartCtrlViewModel ViewModel
        {
            get { return this.DataContext as StockChartCtrlViewModel; }
            set { this.DataContext = value; }
        }

        public StockChartCtrl()
        {
            InitializeComponent();
        }

        ///快速交易对接后，下单页修改。对接新的行情接口，调用方式不同，需要对以前的订阅事件进行调整；
        private void QuoteStockChangeEvent(object sender, EventArgs e)
        {
            // Acts only when LastPrice is non-empty and differs from CurLastPrice, and returns
            // early when WXJGet() already equals LastPrice, so repeated ticks at the same price
            // cause no redraw.
            if (!string.IsNullOrEmpty(Curstock.LastPrice) && Curstock.CurLastPrice != Curstock.LastPrice)
            {
                if (Curstock.WXJGet() == Curstock.LastPrice)
                {
                    return;
                }
                Curstock.SetLX(Curstock.LastPrice);
                // The delegate is invoked at once on the calling thread, so everything below runs
                // before the handler returns.
                Action action = delegate ()
                {
                    Curstock.SetLTSZ();

                    //判断最新价与最高价，最低价,收盘价的大小，大小变化时候相应的刷新对应的K线图
                    if (Curstock.CurLastPrice.CompareTo(Curstock.HighPrice) > 0
                        || Curstock.CurLastPrice.CompareTo(Curstock.LowPrice) < 0
                        || Curstock.CurLastPrice.CompareTo(Curstock.ClosePrice) != 0)
                    {
                        // A live quote redraws the chart with the period and month count shown
                        // last.
                        this.UpdateStockChart(last_klineType, Curstock, last_picCount);
                    }
                };
                action.Invoke();
            }
        }

        /// <summary>
        /// Entry point for drawing. For the single-chart layout it always fetches; for the
        /// multi-month layout it fetches only when chartChange is true. For example, a quote event
        /// that repeats Two with DAY_K after the same call leaves the multi-month chart as it is.
        /// </summary>
        public void UpdateStockChart(Peroid klineType, CCERStock stock, AnalyseMultePic picCount)
        {
            //是否发生了变化
            bool chartChange = (last_picCount != picCount || (last_klineType != klineType && picCount != AnalyseMultePic.One));


            // Subscribes QuoteStockChangeEvent when the month count changes, or when the period
            // changes in a multi-month layout; a period change in the single-chart layout does not
            // subscribe.
            if (chartChange)
            {
                this.RegistEvent();
            }

            // The stock, period and count are stored before any fetch, so QuoteStockChangeEvent
            // later redraws with exactly these values.
            this.Curstock = stock;

            this.last_klineType = klineType;
            this.last_picCount = picCount;

            var prodName = stock.StockCode;

            //画价格走势图
            if (picCount == AnalyseMultePic.One)
            {
                // Both minute periods use the five-day price request, and the data comes back
                // through initialCompleteEvent rather than a return value.
                if (klineType == Peroid.MINUTE_ALL || klineType == Peroid.MINUTE_1Min)
                {
                    QuoteStock.GetFiveDayPrices(LayoutFramework.beckUrl, UserInformation.GetLocalUserInformation().BelongBroker.BrokerCode,
                        UserInformation.GetLocalUserInformation().UserToken, prodName, stock,
                        new BoolShareArgsDelegate(initialCompleteEvent)
                        );
                }
                else
                {
                    // Other periods fetch with an out parameter. The chart is redrawn only when
                    // bars came back; otherwise it keeps what it showed before.
                    KLine stockkLineInfo = null;
                    QuoteStock.GetKLine(LayoutFramework.beckUrl, UserInformation.GetLocalUserInformation().BelongBroker.BrokerCode,
                            UserInformation.GetLocalUserInformation().UserToken, prodName, klineType, stock.Market, out stockkLineInfo);

                    if (null != stockkLineInfo && null != stockkLineInfo.KentityList && stockkLineInfo.KentityList.Count > 0)
                    {
                        this.InitKLineChart(prodName, klineType, stockkLineInfo, picCount);
                    }
                }
            }
            //画日K图
            else
            {
                if (chartChange)
                {
                    // The multi-month layout always requests daily bars whatever klineType is, but
                    // klineType still goes on to InitKLineChart, where it picks the date formats.
                    KLine stockkLineInfo = null;
                    QuoteStock.GetKLine(LayoutFramework.beckUrl, UserInformation.GetLocalUserInformation().BelongBroker.BrokerCode,
                            UserInformation.GetLocalUserInformation().UserToken, prodName, Peroid.DAY_K, stock.Market, out stockkLineInfo);

                    // Only null is checked here. InitKLineChart skips trimming for an empty list
                    // and drops no bars by count from a list of k_num_old bars or fewer.
                    if (null != stockkLineInfo)
                    {
                        this.InitKLineChart(prodName, klineType, stockkLineInfo, picCount);
                    }
                }
            }


        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="prodName"></param>
        /// <param name="klineType"></param>
        /// <param name="stockkLineInfo"></param>
        /// <param name="picCount"></param>
        private void initialCompleteEvent(string prodName, Peroid klineType, KLine stockkLineInfo, AnalyseMultePic picCount)
        {
            // Callback given to GetFiveDayPrices; it forwards straight to InitKLineChart, so
            // minute charts get the same panel setup, trimming and data loading as K-lines.
            this.InitKLineChart(prodName, klineType, stockkLineInfo, picCount);
        }

        /// <summary>
        /// 初始化K线图
        /// </summary>
        /// <param name="prodName"></param>
        /// <param name="klineType"></param>
        /// <param name="stockkLineInfo"></param>
        /// <param name="picCount"></param>
        private void InitKLineChart(string prodName, Peroid klineType, KLine stockkLineInfo, AnalyseMultePic picCount)
        {
            ExLog.WriteLog("[微型关注]" + klineType.ToString() + " " + picCount.ToString());


            // Runs first because it also stores chart into Curstock.Kentitychart, and its format
            // callbacks read kLineType on every later call.
            SetCalenderXAxisDateTimeFormat(klineType);

            chart.Visibility = Visibility.Visible;//控件显示属性

            chart.InfoPanelBackground = InfoPanelBackground;//信息面板的背景设定
            chart.InfoPanelForeground = InfoPanelForeground;//信息面板的前景设定
            chart.TitleTextVisibile = false;//左上角的标题时间面板控制
            // The padding button is zero height and collapsed, and the title panel is fixed at 20,
            // so the plot area starts directly below the title.
            chart.TitlePanelPaddingButton.Height = 0;
            chart.TitlePanelPaddingButton.Visibility = Visibility.Collapsed;
            chart.TitlePanel.Height = 20;

            chart.Padding = new Thickness(0, 4, 0, 0);

            //控制图形高度:按K线数目的120倍比
            chart.DefaultVisibleItemsCount = (int)picCount * 120;

            //操作许可及显示标识
            chart.KMarkVisibility = Visibility.Visible;//窗格上方UI中的 I 代表盘中信息呈现，点击可以弹出
            // All four panels are made visible here; the multi-month branch below collapses the
            // title, info panel and scroller again.
            chart.HorizontalScroller.Visibility = Visibility.Visible;//底部滚动条
            chart.indexContainerPanel.Visibility = Visibility.Visible;//指标显示
            chart.ReltimeInfoPanel.Visibility = Visibility.Visible;//时间价格板块。总控件  下面4个都在这里控制
            chart.indexContainerPanel.Opacity = 1.0;
            chart.HorizontalScroller.Opacity = 1.0;
            chart.ReltimeInfoPanel.Opacity = 0.8;
            // The title panel shows only in the single-chart layout.
            if (picCount == AnalyseMultePic.One)
            {
                chart.TitlePanel.Visibility = Visibility.Visible;
            }
            else
            {
                chart.TitlePanel.Visibility = Visibility.Collapsed;
            }


            // Locks the visibility set above so the chart cannot toggle these panels.
            chart.AllowKMarkVisibilityChange = false;
            chart.AllowHorizontalScrollerVisibilityChange = false;
            chart.AllowIndexContainerPanelVisibilityChange = false;
            chart.AllowReltimeInfoPanelVisibilityChange = false;

            chart.EnableToolBar = false;//关闭工具栏选项
            chart.IndicatorManagerWindow.AllowClose = false;//指标管理器

            //股票行情
            if (picCount == AnalyseMultePic.One)
            {
                // Quotation properties exist only in the single-chart layout. The multi-month
                // branch clears them to null and turns moving averages off.
                chart.QuotationProps = new ChartIndexQuoteProvider()
                {
                    Title = prodName,
                    Provider = new StockIndexQuoteProvider(klineType, Curstock, 6, 7, 8, 9, 10),
                    FontSize = HSKBinding.GetFontSize(this, FontSizeAttribute.ContentL),
                    PropertyValue = picCount == AnalyseMultePic.One ? "1" : picCount == AnalyseMultePic.Two ? "2" : picCount == AnalyseMultePic.Three ? "3" : picCount == AnalyseMultePic.Four ? "4" : "5",
                    Description = "页面成数"

                };
            }
            else
            {
                // Clearing _isMaShow here means the moving-average block below is skipped for
                // every multi-month draw.
                _isMaShow = false;//MA是否显示标志
                chart.QuotationProps = null;
                chart.TitlePanel.Visibility = Visibility.Collapsed;
                chart.ReltimeInfoPanel.Visibility = Visibility.Collapsed;
                chart.HorizontalScroller.Visibility = Visibility.Collapsed;
            }

            //M页版面增加展示近几月（最近1-4个月）的日K线图
            var klist = stockkLineInfo.KentityList;

            if (picCount != AnalyseMultePic.One && klist.Count > 0)
            {
                // Bars to keep: ((int)picCount - 1) * 120. For example, when (int)picCount is 3
                // this is 240, and the RemoveAll below leaves at most the last 240 bars.
                var k_num_old = Convert.ToInt32((((int)picCount) - 1) * 120);
                // This drops every bar dated on or before the bar k_num_old places from the end,
                // so with dates ascending only the last k_num_old bars remain. A list of
                // k_num_old bars or fewer is kept whole. Dates are yyyyMMdd
                // strings compared as integers, which keeps them in date order.
                var count = klist.Count > k_num_old ? klist.RemoveAll(k => Convert.ToInt32(k.Date) <= Convert.ToInt32(klist[klist.Count() - k_num_old - 1].Date)) : 0;
                // The first bar left after trimming is read as a yyyyMMdd string: year from
                // characters 0-3, month from 4-5 and day from 6-7. A shorter date string makes
                // Substring throw.
                var first = klist[0].Date;

                // The cutoff date is the first remaining bar's date moved back by (int)picCount
                // months, so it lies before every bar still in the ascending list.
                var tearlyday = new DateTime(Convert.ToInt32(first.Substring(0, 4)), Convert.ToInt32(first.Substring(4, 2)), Convert.ToInt32(first.Substring(6, 2)))
                     .AddMonths(-1 * (((int)picCount)))
                     ;

                // Any year below 2000 gets 1900 added before the date is written back as yyyyMMdd.
                if (tearlyday.Year < 2000)
                {
                    tearlyday = tearlyday.AddYears(1900);
                }
                var earlyday = tearlyday.ToString("yyyyMMdd");


                // Removes bars dated on or before the cutoff. Because the cutoff precedes the
                // first remaining bar, this normally removes none and count2 is 0.
                var count2 = klist.RemoveAll(k => Convert.ToInt32(k.Date) <= Convert.ToInt32(earlyday));
                // Keeps bars whose index is at least count2 - k_num_old. With count2 0 and
                // k_num_old 240 the bound is -240, so every bar stays; a new list is built here.
                klist = klist.Where((h, s) => s >= count2 - k_num_old).ToList();

                // Writes the trimmed list back so CopyKentityList and the decimal lookup below
                // work on the same bars the chart shows.
                stockkLineInfo.KentityList = klist;
            }


            //将Kentity转换ToAxisKentityChart
            if (_isMaShow)
            {
                //画MA
                int ma5MarkDays = 5;
                // Each average whose period is not below the bar count gets period 0. For example,
                // 50 bars zero the 120- and 60-day averages and keep 20, 10 and 5; 5 bars or fewer
                // zero all five.
                int ma10MarkDays = 10;
                int ma20MarkDays = 20;
                int ma60MarkDays = 60;
                int ma120MarkDays = 120;
                //当日期没有120天，只画周/月K线
                if (klist.Count <= 120)
                {
                    ma120MarkDays = 0;
                    if (klist.Count <= 60)
                    {
                        ma60MarkDays = 0;
                        if (klist.Count <= 20)
                        {
                            ma20MarkDays = 0;
                            if (klist.Count <= 10)
                            {
                                ma10MarkDays = 0;
                                if (klist.Count <= 5)
                                {
                                    ma5MarkDays = 0;
                                }
                            }
                        }
                    }
                }

                //画MA线参数  选项
                _ma5 = new SimpleMovingAverage(ma5MarkDays);
                _ma10 = new SimpleMovingAverage(ma10MarkDays);
                _ma20 = new SimpleMovingAverage(ma20MarkDays);
                _ma60 = new SimpleMovingAverage(ma60MarkDays);
                _ma120 = new SimpleMovingAverage(ma120MarkDays);
                // All five averages use NoExpand.
                _ma5.ExpandMethod = _ma10.ExpandMethod = _ma20.ExpandMethod = _ma60.ExpandMethod = _ma120.ExpandMethod = ExpandExecuteMethod.NoExpand;

                // These colours match the ones AddMa and RemoveMa pass for the same periods.
                _ma5.Stroke = new SolidColorBrush(Color.FromArgb(255, 203, 72, 56));
                _ma10.Stroke = new SolidColorBrush(Color.FromArgb(255, 217, 155, 0));
                _ma20.Stroke = new SolidColorBrush(Color.FromArgb(255, 165, 133, 162));
                _ma60.Stroke = new SolidColorBrush(Color.FromArgb(255, 110, 195, 214));
                _ma120.Stroke = new SolidColorBrush(Color.FromArgb(255, 105, 168, 232));

                //画MA
                chart.Indicators.Clear();//进入是否清除已有MA信息
                UpdateIndicator(_ma5);
                UpdateIndicator(_ma10);
                UpdateIndicator(_ma20);
                UpdateIndicator(_ma60);
                UpdateIndicator(_ma120);

            }

            // The first load creates the data source. Later loads clear and refill its Items in
            // place, so the chart keeps the same data source object.
            if (chart.DataSource == null)
            {
                //数据来源
                chart.DataSource = new AxisKEntityChart(klist);  //K线数据        
                // Both paths store the bar list and restyle the chart and main panel; SetStyle
                // reads Curstock, so UpdateStockChart must have set it.
                this.CopyKentityList(stockkLineInfo.KentityList);
                SetStyle(chart);   //进行价格面板设定
                SetStyle(chart.MainChartPanel);   //进行价格面板设定
            }
            else
            {
                var data = chart.DataSource as AxisKEntityChart;
                data.Items.Clear();
                data.Items.AddRange(klist);  //K线数据 
                this.CopyKentityList(stockkLineInfo.KentityList);
                SetStyle(chart);   //进行价格面板设定
                SetStyle(chart.MainChartPanel);   //进行价格面板设定
            }
            // Decimal places for the title info come from the last bar, or from the first bar when
            // the last bar's Close is 0. For example, a last bar with Close 0 takes
            // DecimalDigitCount from the first bar.
            if (kentityList != null && kentityList.Count != 0)
            {
                KLineTitleInfo info = new KLineTitleInfo();
                if (kentityList[kentityList.Count - 1].Close == 0)
                {
                    info.DecimalDigitCount = kentityList[0].DecimalDigitCount;

                    info.PriceDecimalCount = Convert.ToInt32(kentityList[0].DecimalDigitCount);


                }
                else
                {
                    info.DecimalDigitCount = kentityList[kentityList.Count - 1].DecimalDigitCount;
                    info.PriceDecimalCount = Convert.ToInt32(kentityList[kentityList.Count - 1].DecimalDigitCount);

                }

                chart.KLineInfo = info;
            }
        }

        /// <summary>
        /// 进行面板的设定
        /// </summary>
        /// <param name="chart"></param>
        private void SetStyle(StockChartX chart)
        {
            // Y ticks are formatted as percentages with two decimals, with the margins set here.
            chart.YTickStringFormat = "#0.00%";//昨收刻度格式
            chart.YTickTextMargin = new Thickness(8 + 4, 2, 2, -2);//昨收文本的外边距
            chart.YLabelTextMargin = new Thickness(40, -1, 0, 0);//Y轴标签的外边距值


            // Grid lines are set only for the STOCK market: horizontal lines every 0.02 on the
            // axis value and vertical lines at GridDataInterval 30. Other markets keep whatever
            // grid lines the chart already has.
            if (Curstock.Market == Alnonex.Framework.H5Common.Market.STOCK)
            {
                YGridLine yGridLineBlock = new YGridLine();
                yGridLineBlock.GridStepType = YGridStepType.ByAxisValue;
                yGridLineBlock.GridAxisValueStep = 0.02;
                yGridLineBlock.Stroke = new SolidColorBrush(Color.FromRgb(200, 200, 200));
                yGridLineBlock.Thickness = 0.5;

                chart.YGridLine = yGridLineBlock;
                //画竖线
                XGridLine XGridLineBlock = new XGridLine();
                XGridLineBlock.GridDataInterval = 30;
                XGridLineBlock.Stroke = new SolidColorBrush(Color.FromRgb(200, 200, 200));
                XGridLineBlock.Thickness = 0.5;

                chart.XGridLine = XGridLineBlock;
            }
        }

        /// <summary>
        /// 将价格面板设定
        /// </summary>
        /// <param name="panel"></param>
        private void SetStyle(ChartPanel panel)
        {
            // Hides both corner backgrounds and marks the last price with the stock's fColor
            // brush.
            panel.LeftHighBackground.Visibility = Visibility.Collapsed;//左上角透明显示
            panel.RightHighBackground.Visibility = Visibility.Collapsed;//右下角透明显示
            panel.YMarkLastPriceBackground = Curstock.fColor;//昨收边框的设定
            panel.Padding = new Thickness(0, 0, 0, 15);
            // Tick values show two decimals with no thousands separator.
            panel.YTickValueFormat = "#####0.00";//刻度值格式
        }

        /// <summary>
        ///         设置X轴日历的日期格式
        /// </summary>
        /// <param name="kLineType"></param>
        private void SetCalenderXAxisDateTimeFormat(Peroid kLineType)
        {
            //统一日期格式DraggableDateMask为YYYYMMDD
            chart.DraggableDateMask = "YYYYMMDD";

            //K坐标设定
            chart.Axis.Calender.DateTimeFormat = "MM/dd";

            //设定分时线大盘指数、分时线图主面版日期格式为日期
            //左右游标、十字光标设定取值及显示格式
            CalBackDateTimeFormatProvider Formatprovider = new CalBackDateTimeFormatProvider(
                delegate(DateTime date, int index, string MaskCandidate)
                {
                    // A non-negative index selects by period; the 15-, 30- and 60-minute periods
                    // add a two-digit year. A negative index, or a period not listed, falls
                    // through to the switch below.
                    if (index >= 0)
                    {
                        switch (kLineType)
                        {
                            case Peroid.MINUTE_ALL:
                            case Peroid.MINUTE_1Min:
                            case Peroid.MINUTE_5Min:
                            case Peroid.DAY_K:
                            case Peroid.WEEK_K:
                            case Peroid.MONTH_K:
                            case Peroid.SMALLMINUTE_ALL:
                                return "MM月dd日 HH:mm";

                            case Peroid.MINUTE_15Min:
                            case Peroid.MINUTE_30Min:
                            case Peroid.MINUTE_60Min:
                                return "yy年MM月dd日 HH:mm";

                        }
                    }

                    // Fallback formats for a negative index: yy/MM/dd HH:mm for the 15-, 30- and
                    // 60-minute periods and month/day text for all others.
                    switch (kLineType)
                    {
                        case Peroid.MINUTE_15Min:
                        case Peroid.MINUTE_30Min:
                        case Peroid.MINUTE_60Min:
                            return "yy/MM/dd HH:mm";
                        default:

                            return "MM月dd日 HH:mm";
                    }
                }
                );

            // One provider instance serves both the draggable date and the cross-cursor axis, so
            // changing it changes both.
            chart.DraggableDateFormatProvider = Formatprovider;
            chart.CrossCursorAxisInfoDateTimeFormatProvider = Formatprovider;

            //左右游标日期格式
            chart.CrossCursorPanelDateTimeFormatProvider = new CalBackDateTimeFormatProvider(
                delegate(DateTime date, int index, string MaskCandidate)
                {
                    // Cursor panel dates show a two-digit year for the 15-, 30- and 60-minute
                    // periods and a four-digit year for all others, whether or not the index is
                    // negative.
                    if (index >= 0)
                    {
                        switch (kLineType)
                        {
                            case Peroid.MINUTE_ALL:
                            case Peroid.MINUTE_1Min:
                            case Peroid.MINUTE_5Min:
                            case Peroid.DAY_K:
                            case Peroid.WEEK_K:
                            case Peroid.MONTH_K:
                            case Peroid.SMALLMINUTE_ALL:
                                return "yyyy/MM/dd";

                            case Peroid.MINUTE_15Min:
                            case Peroid.MINUTE_30Min:
                            case Peroid.MINUTE_60Min:
                                return "yy/MM/dd";

                        }
                    }

                    switch (kLineType)
                    {
                        case Peroid.MINUTE_15Min:
                        case Peroid.MINUTE_30Min:
                        case Peroid.MINUTE_60Min:
                            return "yy/MM/dd";

                        default:

                            return "yyyy/MM/dd";
                    }
                }
            );


            //十字光标的XY轴格式设定
            chart.CrossCursorYAxisInfoValueStringFormater = new ValueFormatProvider(delegate(double value)
                                                                                                    {
                                                                                                        // Exact multiples of ten thousand print as whole
                                                                                                        // units: 30000 gives "3" plus TenThousandUnit. Other
                                                                                                        // values keep one optional decimal: 25000 gives
                                                                                                        // "2.5" and 3000 gives ".3", because the format has
                                                                                                        // no required leading digit.
                                                                                                        if (value % 10000 == 0)
                                                                                                            return ((int)value / 10000) + TenThousandUnit;
                                                                                                        return (value / 10000).ToString("####.#") + TenThousandUnit;
                                                                                                    });

            chart.CrossCursorAxisInfoValueStringFormater = new ValueFormatProvider(delegate(double value)
            {
                // Axis values are turned into text by HSKBinding.ValueToText with 2 as the
                // precision argument and the KLine unit type.
                return HSKBinding.ValueToText(value, 2, UnitTypes.KLine).ToString();
            });


            //修改十字光标成交量单位显示
            chart.CrossCursorPanelValueStringFormater = new ValueFormatProvider(delegate(double value)
            {
                // Panel values are truncated, not rounded: 1234.9 shows as "1234".
                return ((int)value).ToString();
            });

            // Sample texts fix the width of the cursor labels so they do not jitter as values
            // change.
            chart.CrossCursorPanelSampleText = "余00";//十字光标的Y轴的内容宽度设定，防止抖动
            chart.CrossCursorAxisInfoSampleText = "24/24";

            // Curstock must be non-null here; the stock keeps a reference to this chart.
            Curstock.Kentitychart = chart;
        }

       /// <summary>
        /// 把k线图数据集合拷贝给 kentityList
       /// </summary>
       /// <param name="kentylistSource"></param>
        private void CopyKentityList(List<Kentity> kentylistSource)
        {
            // kentityList refers to the passed list itself, so later changes to that list appear
            // in kentityList too.
            Kentity[] arr = new Kentity[kentylistSource.Count];
            this.kentityList = kentylistSource;
            kentylistSource.CopyTo(arr, 0);
        }


        #region MA 
        /// <summary>
        /// 设定MA数据
        /// </summary>
        /// <param name="picCount">K线显示数量</param>
        /// <param name="state">true表示显示</param>
        private void SetMaState(bool state, AnalyseMultePic picCount)
        {
            // Acts only when the requested state differs from _isMaShow, then calls AddMa or
            // RemoveMa; repeated calls with the same state do nothing.
            if (state)
            {

                //如果已经为真，说明还未更改，无需更改则直接返回
                if (_isMaShow)
                {
                    return;
                }
                _isMaShow = true;
                AddMa(picCount);
            }
            else
            {

                //如果已经为假，说明还未更改，无需更改则直接返回
                if (!_isMaShow)
                {
                    return;
                }
                _isMaShow = false;
                RemoveMa();
            }
        }

        /// <summary>
        /// MA消失
        /// </summary>
        private void RemoveMa()
        {
            //必须先清除，负责

            chart.Indicators.Clear();
            // Reads the indicator type from _ma120, so the averages must already exist, which
            // happens only when InitKLineChart ran with _isMaShow true.
            IndicatorType type = _ma120.IndType;
            SetMaInditorEntity(type, _ma120, 120, new SolidColorBrush(Color.FromArgb(255, 105, 168, 232)));
            SetMaInditorEntity(type, _ma60, 60, new SolidColorBrush(Color.FromArgb(255, 110, 195, 214)));
            SetMaInditorEntity(type, _ma20, 20, new SolidColorBrush(Color.FromArgb(255, 165, 133, 162)));
            SetMaInditorEntity(type, _ma10, 10, new SolidColorBrush(Color.FromArgb(255, 217, 155, 0)));
            SetMaInditorEntity(type, _ma5, 5, new SolidColorBrush(Color.FromArgb(255, 203, 72, 56)));

            this.SetInditorVisibility(_ma120);
            this.SetInditorVisibility(_ma60);
            this.SetInditorVisibility(_ma20);
            this.SetInditorVisibility(_ma10);
            this.SetInditorVisibility(_ma5);
        }

        /// <summary>
        /// MA出现
        /// </summary>
        /// <param name="picCount">K线显示数量</param>
        private void AddMa(AnalyseMultePic picCount)
        {
            //必须先清除，负责
            chart.Indicators.Clear();
            // The indicators are cleared first and then rebuilt from the five stored averages,
            // longest period first, with the same colours InitKLineChart uses.
            IndicatorType type = _ma120.IndType;
            SetMaInditorEntity(type, _ma120, 120, new SolidColorBrush(Color.FromArgb(255, 105, 168, 232)));
            SetMaInditorEntity(type, _ma60, 60, new SolidColorBrush(Color.FromArgb(255, 110, 195, 214)));
            SetMaInditorEntity(type, _ma20, 20, new SolidColorBrush(Color.FromArgb(255, 165, 133, 162)));
            SetMaInditorEntity(type, _ma10, 10, new SolidColorBrush(Color.FromArgb(255, 217, 155, 0)));
            SetMaInditorEntity(type, _ma5, 5, new SolidColorBrush(Color.FromArgb(255, 203, 72, 56)));

            this.SetInditorVisibility(_ma120);
            this.SetInditorVisibility(_ma60);
            this.SetInditorVisibility(_ma20);
            this.SetInditorVisibility(_ma10);
            this.SetInditorVisibility(_ma5);

            //如果MA周期都为0，则不显示MA信息
            if (0 == chart.Indicators.Count)
            {
                // Hides the lower float-info area when none of the averages ended up on the chart.
                chart.FloatInfoPanel.LowBottom.Visibility = Visibility.Hidden;
            }
        }
        #endregion
        /// <summary>
        /// 通过鼠标左键在价格面板画趋势线
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chart_Loaded(object sender, RoutedEventArgs e)
        {


            // Each Loaded event replaces the DataContext with a new view model and adds the mouse
            // handlers.
            this.DataContext = new StockChartCtrlViewModel();
            //设置单双击触发的事件
            chart.MouseDoubleClick += chart_MouseDoubleClick;

            //实现趋势线的方法
            chart.MouseLeftButtonDown += chart_MouseLeftButtonDown;

            // Turns on the trend drawing tool and uses the Arrow template from this control's
            // resources for the start of the line.
            chart.TrendDrawTool.Visibility = System.Windows.Visibility.Visible;
            chart.TrendDrawTool.TrendLineStartArrowTemplate = (DataTemplate)this.Resources["Arrow"];
            chart.TrendDrawTool.TrendLineStartArrowMargin = new System.Windows.Thickness(-26, 1, 0, -2);

            //十字架成交量的显示
            chart.CrossCursorCtrl.VolumeVisibility = Visibility.Visible;
        }

        private void chart_GotFocus(object sender, RoutedEventArgs e)
        {
            // The cursor is a cross while the chart has focus and goes back to an arrow when focus
            // is lost.
            chart.Cursor = Cursors.Cross;
        }

        private void chart_LostFocus(object sender, RoutedEventArgs e)
        {
            chart.Cursor = Cursors.Arrow;
        }

        private void chart_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        void chart_KeyDown(object sender, KeyEventArgs e)
        {
        }

        void chart_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A left click cancels any trend drawing in progress and unsubscribes from quotes, so
            // live redraws stop until UpdateStockChart subscribes again on a layout change.
            chart.CancelTrendDraw();

            this.CancelEvent();
        }

        /// <summary>
        /// 代码关联
        /// </summary>
        public void RegistEvent()
        {   
            // Adds QuoteStockChangeEvent to the shared ProductQuot instance and then calls
            // addCodeLinkEvent on it.
            ProductQuot.GetInstance().AddCodeLinkstockchartEvent(QuoteStockChangeEvent);
            ProductQuot.GetInstance().addCodeLinkEvent();
        }


        /// <summary>
        /// 代码关联
        /// </summary>
        public void CancelEvent()
        {
            // Removes only the chart handler; nothing here undoes the addCodeLinkEvent call made
            // in RegistEvent.
            ProductQuot.GetInstance().RemoveCodeLinkstockchartEvent(QuoteStockChangeEvent);
        }

    }
}

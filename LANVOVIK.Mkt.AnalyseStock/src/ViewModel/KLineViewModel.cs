/*
 * View model behind a K-line (candlestick) chart. It loads bar data for the current stock, builds
 * the period and adjustment option lists and the right-click menu, styles StockChartX charts and
 * panels, and adds or removes the stock from the optional-stock list. The constructor fills the
 * label-to-code dictionaries and the two option lists, whose commands call RefreshStockPeroid and
 * RefreshStockRight, and then builds the context menu from menu strings set just before it.
 * Choosing a stock goes through RefreshCurrentStock into InitialKLineData, which stores
 * StockKLineInfo and then raises the single initialComplete subscriber. The optional-stock button
 * state lives in OptionalBtContent, which the add and delete paths switch between the cached add
 * and delete strings, while the export methods run their file requests on a started task and
 * report the result in a message box.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

using ModulusFE;

using COM.Model;
using COM.Layout;
using COM.Interface;
using COM.QuotationDataBase;

using Alnonex.Framework.H5Common;
using Alnonex.Framework.H5Sdk;

using HSUCF.WPF.Core;

using LANVOVIK.Mkt.AnalyseStock.Resource;
using LANVOVIK.Mkt.AnalyseStock.Model;

namespace LANVOVIK.Mkt.AnalyseStock.ViewModel
{
    public partial class KLineViewModel : KLineBase
    {
        #region Private Data/Property
        /// <summary>
        /// Holds the one handler the initialComplete accessor keeps. InitialKLineData invokes it
        /// after every load attempt.
        /// </summary>
        private InitialComplete initialCompleteHandler;

        /// <summary>
        /// Upper bound on the number of bars asked for per load. It is passed as the count argument
        /// to ChartData.GetKLine.
        /// </summary>
        public const int KLineMax = 10000;

        /// <summary>
        /// Current price-adjustment mode. The constructor starts it at MET_Di.
        /// </summary>
        public MulteType CurMulteType;

        private List<TradeSection> tradeSections;//交易阶段

        private ObservableCollection<PeriodModel> periodModels;//时间周期列表

        private ObservableCollection<PeriodModel> amountModels;//分析列表

        private Peroid klineType;

        private PICTURE_COUNT pictureCount;

        private string str_Optional;//字符串

        private string str_AddOptional;//添加自选时显示的字符串

        private string str_DeleteOptional;//删除自选时显示的字符串

        private string str_menuAddOptn;//右键菜单添加

        private string str_menuDeleteOptn;//右键菜单删除

        /// <summary>
        /// Filled in the constructor, and GetKLineType looks labels up here. Keys must be distinct,
        /// but the five minute labels share one value.
        /// </summary>
        private readonly Dictionary<string, string> PeriodTypeDic;//周期类型键值对集合

        /// <summary>
        /// Read by GetPicCount. A label missing from this dictionary yields FOUR_PIC.
        /// </summary>
        private readonly Dictionary<string, string> MultePicDic;//分析周期中英文映射键值对集合

        /// <summary>
        /// Read by ConvertToMulteType. A label missing from this dictionary yields MET_He.
        /// </summary>
        private readonly Dictionary<string, string> MulteTypeDic;//分析周期类型键值对集合

        private readonly Dictionary<string, string> KLineOutExcel;//导出类型键值对集合

        private Stock preStock;

        /// <summary>
        /// These brushes are shared by every instance and set once in the static constructor.
        /// SetStyle copies them into charts and panels.
        /// </summary>
        private static readonly Brush InfoPanelBackground;

        private static readonly Brush InfoPanelForeground;

        private static readonly Brush ScrollerTrackButtonsBackground;

        private static readonly Brush TrendStroke;

        private static readonly Brush ThumbBackground;

        private static readonly Brush DefaultBackground;

        /// <summary>
        /// Despite its name, SetStyle(ChartPanel) uses this brush as the background of the info
        /// panel items.
        /// </summary>
        private static readonly Brush TitleBarBorderBrush;

        private static readonly Brush GridStrokeBrush;

        /// <summary>
        /// SetStyle(ChartPanel) also uses this colour as SeriesForeground. The panel's own
        /// DownColor is overwritten later in that same method.
        /// </summary>
        private static readonly Color DownColor;

        private static readonly Color UpColor;

        private static readonly Brush CrosssHairBackgroudBrush;

        private static readonly Brush CrosssHairBoderBrush;

        private bool isExportBusy;

        private bool isKLineBusy;

        /// <summary>
        /// The add accessor stores a handler only while none is stored, so a second subscriber is
        /// ignored until the first is removed. Remove acts only when a handler is stored.
        /// </summary>
        public event InitialComplete initialComplete
        {
            add
            {
                if (this.initialCompleteHandler == null)
                {
                    this.initialCompleteHandler += value;
                }
            }
            remove
            {
                if (this.initialCompleteHandler != null)
                {
                    this.initialCompleteHandler -= value;
                }
            }
        }
        /// <summary>
        /// Signature of the callback raised once StockKLineInfo has been replaced.
        /// </summary>
        public delegate void InitialComplete();

        #region 公共属性

        /// <summary>
        /// 股票属性信息
        /// </summary>
        public CCERStock CurrentStock { get; set; }

        public string CurStockName { get; set; }

        /// <summary>
        /// K线信息
        /// </summary>
        public KLine StockKLineInfo { get; set; }

        public ObservableCollection<string> StrKLineTypeList { get; set; }

        public ObservableCollection<string> StrAnalyseCountList { get; set; }

        public ObservableCollection<string> StrMulteTypeList { get; set; }

        public string OptionalBtContent { get; set; }

        public string MIHeader { get; set; }

        public string DrawLineTool { get; set; }

        public List<TradeSection> TradeSectList { get; set; }

        public ObservableCollection<PeriodModel> OblistPeriod { get; set; }

        public ObservableCollection<PeriodModel> OblistAmount { get; set; }

        /// <summary>
        /// This collection is separate from base.OptionalStocks and is only created empty in the
        /// constructor. The membership checks in this class read the base member or the sender's
        /// collection instead.
        /// </summary>
        public ObservableCollection<CCERStock> OptionalStocks { get; set; }
        /// <summary>
        /// Period used when RefreshCurrentStock reloads data and when SyncExportKLine exports. It
        /// starts as Peroid_Day.
        /// </summary>
        public Peroid KlineType { get; set; }

        public PICTURE_COUNT PictureCount { get; set; }

        #endregion
        /// <summary>
        /// 刷新Stock名字
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshStockName(Stock stock)
        {
            // Acts only when the incoming stock has the current code but a changed name. The first
            // load uses the current stock's own KLineType. RefreshCurrentStock then swaps in the
            // new object and, unless that stock's KLineType is intraday, loads again with
            // KlineType. stock must be non-null whenever CurrentStock is set.
            if (this.CurrentStock != null && this.CurrentStock.ProdCode == stock.ProdCode && this.CurrentStock.ProdName != stock.ProdName)
            {
                CCERStock cCERStock = new CCERStock(stock);
                this.InitialKLineData(this.CurrentStock.KLineType, cCERStock.ProdCode, this.CurrentStock.HqTypeCode, this.CurrentStock.SharesPerHand);
                this.RefreshCurrentStock(cCERStock);
            }
        }

        #region 内部初始化

        /// <summary>
        /// 静态样式
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static KLineViewModel()
        {
            InfoPanelBackground = new SolidColorBrush(Color.FromRgb(17, 17, 17));
            InfoPanelForeground = new SolidColorBrush(Color.FromRgb(152, 153, 147));
            ScrollerTrackButtonsBackground = new SolidColorBrush(Color.FromArgb(120, 58, 62, 69));
            TrendStroke = new SolidColorBrush(Color.FromRgb(127, 129, 132));
            ThumbBackground = new SolidColorBrush(Color.FromArgb(80, 172, 166, 166));
            // This brush is looked up by key in Application.Current.Resources during type
            // initialization. An application holding that resource must exist before the first use
            // of this type, or initialization throws.
            DefaultBackground = (Brush)Application.Current.Resources["DefaultBackground"];
            TitleBarBorderBrush = new SolidColorBrush(Color.FromRgb(39, 44, 50));
            GridStrokeBrush = new SolidColorBrush(Color.FromRgb(39, 44, 50));
            // These are Color values rather than brushes because SetStyle assigns them to the
            // panel's DownColor, UpColor and TrendLineVolatileStroke.
            DownColor = Color.FromRgb(84, 255, 255);
            UpColor = Color.FromRgb(255, 84, 84);
            CrosssHairBackgroudBrush = new SolidColorBrush(Color.FromArgb(255, 23, 43, 85));
            CrosssHairBoderBrush = new SolidColorBrush(Color.FromRgb(46, 66, 109));
        }

        /// <summary>
        /// 构造
        /// </summary>
        public KLineViewModel()
        {
            // Connects the base chart's candle-type change event to this instance's
            // ChangeKLineTypeEvent handler.
            base.ChangeCandleKLineTypeEvent += this.ChangeKLineTypeEvent;
            this.PeriodTypeDic = new Dictionary<string, string>();
            this.MultePicDic = new Dictionary<string, string>();
            this.MulteTypeDic = new Dictionary<string, string>();
            this.KLineOutExcel = new Dictionary<string, string>();
            this.TradeSectList = null;
            // The button text and menu header start in the add state. ChangeOptionalContentEvent
            // compares these by reference against the cached str_ fields set below.
            this.OptionalBtContent = ApplicationConstant.CONST_STR_AddOptional;
            this.CurMulteType = MulteType.MET_Di;
            this.KlineType = Peroid.Peroid_Day;
            this.PictureCount = PICTURE_COUNT.ONE_PIC;
            this.str_Optional = ApplicationConstant.STR_Optional;
            this.str_AddOptional = ApplicationConstant.CONST_STR_AddOptional;
            this.str_DeleteOptional = ApplicationConstant.CONST_STR_DeleteOptional;
            this.str_menuAddOptn = ApplicationConstant.CONST_STR_menuAddOptn;
            this.str_menuDeleteOptn = ApplicationConstant.CONST_STR_menuDeleteOptn;
            this.OptionalStocks = new ObservableCollection<CCERStock>();
            this.MIHeader = this.str_AddOptional;
            //标记的类型，包括周日月等
            this.OblistPeriod = new ObservableCollection<PeriodModel>
            {
                new PeriodModel(LANVOVIK.Mkt.AnalyseStock.Resource.ApplicationConstant.MenuName_Cycle),
                new PeriodModel(ApplicationConstant.MenuName_Day, "Period_Day", true, new RelayCommand(delegate(object a)
                {
                    // The first entry is a header with no command, and Day is created selected.
                    // Each later entry passes its Peroid to RefreshStockPeroid. The five minute
                    // entries share the Period_Minute key.
                    this.RefreshStockPeroid(Peroid.Peroid_Day);
                })),
                new PeriodModel(ApplicationConstant.MenuName_Week, "Period_Week", false, new RelayCommand(delegate(object a)
                {
                    this.RefreshStockPeroid(Peroid.Peroid_Week);
                })),
                new PeriodModel(ApplicationConstant.MenuName_Month, "Period_Month", false, new RelayCommand(delegate(object a)
                {
                    this.RefreshStockPeroid(Peroid.Peroid_Month);
                })),
                new PeriodModel(ApplicationConstant.MenuName_Min1, "Period_Minute", false, new RelayCommand(delegate(object a)
                {
                    this.RefreshStockPeroid(Peroid.Peroid_Minute1);
                })),
                new PeriodModel(ApplicationConstant.MenuName_Min5, "Period_Minute", false, new RelayCommand(delegate(object a)
                {
                    this.RefreshStockPeroid(Peroid.Peroid_Minute5);
                })),
                new PeriodModel(ApplicationConstant.MenuName_Min15, "Period_Minute", false, new RelayCommand(delegate(object a)
                {
                    this.RefreshStockPeroid(Peroid.Peroid_Minute15);
                })),
                new PeriodModel(ApplicationConstant.MenuName_Min30, "Period_Minute", false, new RelayCommand(delegate(object a)
                {
                    this.RefreshStockPeroid(Peroid.Peroid_Minute30);
                })),
                new PeriodModel(ApplicationConstant.MenuName_Min60, "Period_Minute", false, new RelayCommand(delegate(object a)
                {
                    this.RefreshStockPeroid(Peroid.Peroid_Minute60);
                }))
            };
            //选项条头部，包括复权未复权等
            this.OblistAmount = new ObservableCollection<PeriodModel>
            {
                new PeriodModel(ApplicationConstant.MenuName_Right),
                new PeriodModel(ApplicationConstant.MenuName_Day, "MulteType_Day", true, new RelayCommand(delegate(object a)
                {
                    // Same shape as the period list: a header first, then entries mapped to MET_Di
                    // (created selected), MET_Qj and MET_He through RefreshStockRight.
                    this.RefreshStockRight(MulteType.MET_Di);
                })),
                new PeriodModel(ApplicationConstant.MenuName_Forward, "MulteType_Forward", false, new RelayCommand(delegate(object a)
                {
                    this.RefreshStockRight(MulteType.MET_Qj);
                })),
                new PeriodModel(ApplicationConstant.MenuName_Backward, "MulteType_Backward", false, new RelayCommand(delegate(object a)
                {
                    this.RefreshStockRight(MulteType.MET_He);
                }))
            };
            this.StrKLineTypeList = new ObservableCollection<string>();
            this.StrAnalyseCountList = new ObservableCollection<string>();
            this.StrMulteTypeList = new ObservableCollection<string>();
            // Dictionary.Add throws on a repeated key, so every label here must stay distinct.
            // Values may repeat, as the minute labels' shared PeriodMinue does.
            this.PeriodTypeDic.Add("日线", "PeriodDay");
            this.PeriodTypeDic.Add("周线", "PeriodWeek");
            this.PeriodTypeDic.Add("月线", "PeriodMonth");
            this.PeriodTypeDic.Add("1分钟", "PeriodMinue");
            this.PeriodTypeDic.Add("5分钟", "PeriodMinue");
            this.PeriodTypeDic.Add("15分钟", "PeriodMinue");
            this.PeriodTypeDic.Add("30分钟", "PeriodMinue");
            this.PeriodTypeDic.Add("60分钟", "PeriodMinue");
            this.MultePicDic.Add("单窗口", "PIC_ONE");
            this.MultePicDic.Add("双窗口", "PIC_TWO");
            this.MultePicDic.Add("四窗口", "PIC_FOUR");
            this.MultePicDic.Add("六窗口", "PIC_SIX");
            this.MulteTypeDic.Add("不复权", "MulteTypeDiEx");
            this.MulteTypeDic.Add("前复权", "MulteTypeForwardEx");
            this.MulteTypeDic.Add("后复权", "MulteTypeBackWardEx");
            this.KLineOutExcel.Add("excel", "ExceToKLine");
            this.KLineOutExcel.Add("realtime", "realtime");
            //菜单
            this.InitContextMenu();
        }

        /// <summary>
        /// 菜单方法
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitContextMenu()
        {
            // Clearing first means a repeated call rebuilds the base chart's menu instead of
            // appending to it.
            base.GetContextMenu().Items.Clear();
            MenuItem menuItem = new MenuItem();
            {
                menuItem.Header = this.str_menuAddOptn;
                // The command parameter is passed on as sender. ChangeOptionalContentEvent casts
                // it to KLineBase, so it must be one.
                menuItem.Command = new RelayCommand(delegate(object a)
                {
                    this.ChangeOptionalContentEvent(a, EventArgs.Empty);
                });
                CreateMenuItem_AddOptionalStock createMenuItem_AddOptionalStock = new CreateMenuItem_AddOptionalStock();
                // The child item's CommandParameter is bound to the K-line info area, so its
                // command receives that object.
                createMenuItem_AddOptionalStock.SetBinding(MenuItem.CommandParameterProperty, new Binding
                {
                    Source = base.GetKLineInfoArea()
                });
                menuItem.Items.Add(createMenuItem_AddOptionalStock);
            }
            base.GetContextMenu().Items.Add(menuItem);
            MenuItem menuItem2 = new MenuItem();
            {
                menuItem2.Header = ApplicationConstant.CONST_STR_menuOption;
                Binding binding = new Binding();
                binding.Source = base.GetKLineInfoArea();
                // The enabled state follows the info area through the ToIsEnabled converter.
                binding.Converter = new ToIsEnabled();
                menuItem2.SetBinding(MenuItem.IsEnabledProperty, binding);
                CreateMenuItem_OptionalSturts createMenuItem_OptionalSturts = new CreateMenuItem_OptionalSturts();
                menuItem2.Items.Add(createMenuItem_OptionalSturts);
            }
            base.GetContextMenu().Items.Add(menuItem2);
            MenuItem menuItem3 = new MenuItem();
            {
                menuItem3.Header = this.str_menuDeleteOptn;
                // Shares its handler with the add item. Which branch runs depends on MIHeader and
                // OptionalBtContent, not on which item was clicked.
                menuItem3.Command = new RelayCommand(delegate(object a)
                {
                    this.ChangeOptionalContentEvent(a, EventArgs.Empty);
                });
                CreateMenuItem_DeleteOptionalStock createMenuItem_DeleteOptionalStock = new CreateMenuItem_DeleteOptionalStock();
                createMenuItem_DeleteOptionalStock.SetBinding(MenuItem.CommandParameterProperty, new Binding
                {
                    Source = base.GetKLineInfoArea()
                });
                menuItem3.Items.Add(createMenuItem_DeleteOptionalStock);
            }
            base.GetContextMenu().Items.Add(menuItem3);
        }

        /// <summary>
        /// 设置非基本类关联选项
        /// </summary>
        /// <param name="str">选项值</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DealVisibility(string str)
        {
            // Compares each entry's current Visibility name with str. Matching entries become
            // Visible and all others Collapsed. With str "Collapsed", a Visible entry becomes
            // Collapsed and a Collapsed one becomes Visible, so the call swaps them. With
            // "Visible", Hidden entries end Collapsed and Visible ones stay.
            int i = 0;
            while (i < this.OblistPeriod.Count)
            {
                string text = this.OblistPeriod[i].Visibility.ToString();
                if (text == str)
                {
                    this.OblistPeriod[i].Visibility = Visibility.Visible;
                }
                else
                {
                    this.OblistPeriod[i].Visibility = Visibility.Collapsed;
                }
                i++;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DealAmountVisibility(string str)
        {
            // Applies the same matching rule as DealVisibility to OblistAmount.
            int i = 0;
            while (i < this.OblistAmount.Count)
            {
                string text = this.OblistAmount[i].Visibility.ToString();
                if (text == str)
                {
                    this.OblistAmount[i].Visibility = Visibility.Visible;
                }
                else
                {
                    this.OblistAmount[i].Visibility = Visibility.Collapsed;
                }
                i++;
            }
        }

        /// <summary>
        /// 更改自选股信息（增加）
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ChangeOptionalContentEvent(object sender, EventArgs e)
        {
            // The add branch needs four things: OptionalBtContent and MIHeader must be the very
            // string objects cached in the constructor (reference equality, not equal text), the
            // sender must have a current stock, and that stock must not already be in the sender's
            // OptionalStocks. Any other case falls through to the delete or resync branch.
            if (object.ReferenceEquals(this.OptionalBtContent, this.str_AddOptional) && (CCERStock)((KLineBase)sender).GetValue(KLineBase.CurrentStockProperty) != null && !((KLineBase)sender).OptionalStocks.Contains((CCERStock)((KLineBase)sender).GetValue(KLineBase.CurrentStockProperty)) && object.ReferenceEquals(this.MIHeader, this.str_menuAddOptn))
            {
                // An OptionalNum of exactly 1 blocks the add and shows a message; any other value
                // proceeds. The stock added is this view model's CurrentStockProperty value, not
                // the sender's.
                int optionalNum = StockManager.GetInstance().OptionalNum;
                if (optionalNum == 1)
                {
                    MessageBox.Show(ApplicationConstant.CONST_STR_indexMaximal);
                    return;
                }
                if (optionalNum != 1)
                {
                    StockManager optionalStockManager = StockManager.GetInstance();
                    CCERStock cCERStock = (CCERStock)base.GetValue(KLineBase.CurrentStockProperty);
                    // The button text switches to delete only when AddOptionalStock reports
                    // success.
                    if (optionalStockManager.OptionalViewModel.AddOptionalStock(cCERStock))
                    {
                        this.OptionalBtContent = this.str_DeleteOptional;
                    }
                    return;
                }
            }
            else
            {
                // The delete path needs a current stock on the sender and MIHeader to be the
                // cached delete-menu string object.
                if ((CCERStock)((KLineBase)sender).GetValue(KLineBase.CurrentStockProperty) != null && object.ReferenceEquals(this.MIHeader, this.str_menuDeleteOptn))
                {
                    StockManager optionalStockManager = StockManager.GetInstance();
                    CCERStock cCERStock = (CCERStock)base.GetValue(KLineBase.CurrentStockProperty);
                    if (optionalStockManager.OptionalViewModel.DeleteOptionalStock(cCERStock))
                    {
                        this.OptionalBtContent = this.str_AddOptional;
                    }
                    return;
                }
                // Otherwise OptionalBtContent is resynced with whether base.CurrentStock is in
                // base.OptionalStocks. A null CurrentStock leaves it unchanged.
                if (base.CurrentStock != null && base.OptionalStocks.Contains(base.CurrentStock))
                {
                    this.OptionalBtContent = this.str_DeleteOptional;
                }
                else
                {
                    if (base.CurrentStock != null && !base.OptionalStocks.Contains(base.CurrentStock))
                    {
                        this.OptionalBtContent = this.str_AddOptional;
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// 刷新当前选中的股票
        /// </summary>
        public void RefreshCurrentStock(CCERStock curstock)
        {
            // A null argument is ignored, and the current stock and data are kept.
            if (curstock != null)
            {
                this.CurrentStock = curstock;
                base.SetKLineStock(this.CurrentStock);
                // Intraday stocks skip the K-line load. Others load with KlineType, the selected
                // period of the view model, not the period of the stock itself.
                if (this.CurrentStock.KLineType != Peroid.Peroid_IntraDay)
                {
                    this.InitialKLineData(this.KlineType, this.CurrentStock.ProdCode, this.CurrentStock.HqTypeCode, this.CurrentStock.SharesPerHand);
                }
            }
        }

        #region  初始数据

        /// <summary>
        /// 初始化K线数据
        /// </summary>
        public void InitialKLineData(Peroid klineType, string prodCode, string hqTypeCode, int sharesPerHand)
        {
            try
            {
                // Asks for up to KLineMax bars. Any exception is logged and replaced by an empty
                // KLine for prodCode, so StockKLineInfo is replaced on both paths.
                this.StockKLineInfo = ChartData.GetKLine(klineType, prodCode, hqTypeCode, KLineMax);
            }
            catch (Exception ex)
            {
                // No bars are drawn when the quote server gives none.
                UcfContext.LogError(ex.ToString(), "K线数据请求失败");
                this.StockKLineInfo = new KLine(prodCode);
            }
            // Raised after both success and failure, so the subscriber must cope with an empty
            // KLine.
            this.initialCompleteHandler?.Invoke();
        }

        /// <summary>
        /// 获取数据库文件的名字
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetDBFileName(Stock stock, Peroid klinetype)
        {
            // The name joins the product code, the market type code and the period's integer value
            // padded to three digits. For example, code "A1", type "B" and period value 5 give
            // "A1B005". stock must be a CCERStock, or the as-cast yields null and reading ProdCode
            // throws.
            return (stock as CCERStock).ProdCode + stock.HqTypeCode + ((int)klinetype).ToString("000");
        }

        #endregion
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetStyle(ModulusFE.StockChartX chart)
        {
            if (chart != null)
            {
                // Grid and crosshair brushes are applied only when those features are switched on;
                // otherwise the chart keeps its own.
                if (chart.ShowGridLines != 0)
                {
                    chart.GridStroke = KLineViewModel.GridStrokeBrush;
                    // Vertical grid spacing is at least 30. MaxDrawingSpace 20 plus
                    // MinDrawingSpace 5 gives 25, so 30 is used; 24 plus 12 gives 36.
                    chart.VertGridLineInterval = Math.Max(30, chart.MaxDrawingSpace + chart.MinDrawingSpace);
                    chart.HorzGridLineInterval = 40;
                }
                if (chart.ShowCrossHair != 0)
                {
                    chart.CrossHairBackground = KLineViewModel.CrosssHairBackgroudBrush;
                    chart.CrossHairBorderBrush = KLineViewModel.CrosssHairBoderBrush;
                }
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetStyle(ModulusFE.ChartPanel panel)
        {
            if (panel != null)
            {
                // Several properties are assigned twice in this block, and the later assignment
                // wins. The panel ends with the explicit DownColor, UpColor,
                // TrendLineVolatileStroke and InfoPanelForeground set further down, while
                // SeriesForeground keeps the static DownColor.
                panel.TrendStroke = KLineViewModel.TrendStroke;
                panel.InfoPanelForeground = KLineViewModel.InfoPanelForeground;
                panel.InfoPanelItemsBorderBrush = KLineViewModel.InfoPanelBackground;
                panel.CanvasIsEnabled = true;
                panel.DownColor = KLineViewModel.DownColor;
                panel.UpColor = KLineViewModel.UpColor;
                panel.SeriesForeground = KLineViewModel.DownColor;
                panel.InfoPanelItemsBackground = KLineViewModel.TitleBarBorderBrush;
                panel.TrendLineVolatileStroke = KLineViewModel.UpColor;
                // Panning is turned off for this panel.
                panel.PanOption = AllowedPanOption.None;
                panel.DownColor = Color.FromArgb(255, 52, 185, 142);
                panel.TrendLineVolatileStroke = System.Windows.Media.Color.FromRgb(217, 67, 57);
                panel.InfoPanelItemsOrientation = InfoPanelItemsOrientation.Horizontal;
                panel.UpColor = Color.FromArgb(255, 221, 85, 112);
                panel.FontFamily = new System.Windows.Media.FontFamily("微软雅黑");
                panel.FontSize = 13.5;
                panel.InfoPanelForeground = new SolidColorBrush(Color.FromRgb(51, 51, 51));
                panel.DisposedCalculation = false;
                // The item style is fetched by the key InfoPanelItemsStyle2 and cast to Style.
                panel.InfoPanelItemsStyle = (Style)ResourceManager.GetInstance().Get("InfoPanelItemsStyle2");
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Peroid GetKLineType(string klinename)
        {
            Peroid result;
            // The label is looked up in PeriodTypeDic and its code is compared with the
            // ApplicationConstant code strings. A label missing from the dictionary, or a code
            // matching none of them, is resolved by base.GetKLineType.
            if (this.PeriodTypeDic.ContainsKey(klinename))
            {
                // All minute labels map to the same code, so they all resolve through the same
                // branch.
                string code = this.PeriodTypeDic[klinename];
                if (code == ApplicationConstant.CONST_STR_Day)
                {
                    result = Peroid.Peroid_Day;
                }
                else
                {
                    if (code == ApplicationConstant.CONST_STR_Week)
                    {
                        result = Peroid.Peroid_Week;
                    }
                    else
                    {
                        if (code == ApplicationConstant.CONST_STR_Month)
                        {
                            result = Peroid.Peroid_Month;
                        }
                        else
                        {
                            if (code == ApplicationConstant.CONST_STR_Min1)
                            {
                                result = Peroid.Peroid_Minute1;
                            }
                            else
                            {
                                if (code == ApplicationConstant.CONST_STR_Min5)
                                {
                                    result = Peroid.Peroid_Minute5;
                                }
                                else
                                {
                                    if (code == ApplicationConstant.CONST_STR_Min15)
                                    {
                                        result = Peroid.Peroid_Minute15;
                                    }
                                    else
                                    {
                                        if (code == ApplicationConstant.CONST_STR_Min30)
                                        {
                                            result = Peroid.Peroid_Minute30;
                                        }
                                        else
                                        {
                                            if (code == ApplicationConstant.CONST_STR_Min60)
                                            {
                                                result = Peroid.Peroid_Minute60;
                                            }
                                            else
                                            {
                                                result = base.GetKLineType(klinename);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                result = base.GetKLineType(klinename);
            }
            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetKLineTypeName(Peroid peroid)
        {
            string result;
            // Inverse of the period menu. Any Peroid outside the eight listed, such as
            // Peroid_IntraDay, falls back to the day label.
            switch (peroid)
            {
            case Peroid.Peroid_Day:
                result = ApplicationConstant.MenuName_Day;
                return result;
            case Peroid.Peroid_Week:
                result = ApplicationConstant.MenuName_Week;
                return result;
            case Peroid.Peroid_Month:
                result = ApplicationConstant.MenuName_Month;
                return result;
            case Peroid.Peroid_Minute1:
                result = ApplicationConstant.MenuName_Min1;
                return result;
            case Peroid.Peroid_Minute5:
                result = ApplicationConstant.MenuName_Min5;
                return result;
            case Peroid.Peroid_Minute15:
                result = ApplicationConstant.MenuName_Min15;
                return result;
            case Peroid.Peroid_Minute30:
                result = ApplicationConstant.MenuName_Min30;
                return result;
            case Peroid.Peroid_Minute60:
                result = ApplicationConstant.MenuName_Min60;
                return result;
            }
            result = ApplicationConstant.MenuName_Day;
            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PICTURE_COUNT GetPicCount(string str_analyse)
        {
            PICTURE_COUNT result;
            // Labels missing from MultePicDic, or codes matching none of the four MulteTypeID
            // names, give FOUR_PIC. The PIC_TWO code maps to TWO_PIC_UD.
            if (!this.MultePicDic.ContainsKey(str_analyse))
            {
                result = PICTURE_COUNT.FOUR_PIC;
            }
            else
            {
                string code = this.MultePicDic[str_analyse];
                if (code == MulteTypeID.PIC_ONE.ToString())
                {
                    result = PICTURE_COUNT.ONE_PIC;
                }
                else
                {
                    if (code == MulteTypeID.PIC_TWO.ToString())
                    {
                        result = PICTURE_COUNT.TWO_PIC_UD;
                    }
                    else
                    {
                        if (code == MulteTypeID.PIC_FOUR.ToString())
                        {
                            result = PICTURE_COUNT.FOUR_PIC;
                        }
                        else
                        {
                            if (code == MulteTypeID.PIC_SIX.ToString())
                            {
                                result = PICTURE_COUNT.SIX_PIC;
                            }
                            else
                            {
                                result = PICTURE_COUNT.FOUR_PIC;
                            }
                        }
                    }
                }
            }
            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MulteType ConvertToMulteType(string str_Type)
        {
            MulteType result;
            // Unknown labels and unmatched codes both default to MET_He, the same result as the
            // MulteTypeBackWardEx code.
            if (!this.MulteTypeDic.ContainsKey(str_Type))
            {
                result = MulteType.MET_He;
            }
            else
            {
                string code = this.MulteTypeDic[str_Type];
                if (code == MulteTypeID.MulteTypeDiEx.ToString())
                {
                    result = MulteType.MET_Di;
                }
                else
                {
                    if (code == MulteTypeID.MulteTypeForwardEx.ToString())
                    {
                        result = MulteType.MET_Qj;
                    }
                    else
                    {
                        if (code == MulteTypeID.MulteTypeBackWardEx.ToString())
                        {
                            result = MulteType.MET_He;
                        }
                        else
                        {
                            result = MulteType.MET_He;
                        }
                    }
                }
            }
            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetOptionalBTContent()
        {
            // Both checks need a current stock; with none, OptionalBtContent keeps its value.
            // Membership is tested in base.OptionalStocks.
            if (base.CurrentStock != null && base.OptionalStocks.Contains(base.CurrentStock))
            {
                this.OptionalBtContent = this.str_DeleteOptional;
            }
            if (base.CurrentStock != null && !base.OptionalStocks.Contains(base.CurrentStock))
            {
                this.OptionalBtContent = this.str_AddOptional;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AsyncExprotRealTime2Excel(string path)
        {
            // The export runs in a task from Task.Factory.StartNew that is never awaited. The
            // caller returns at once and learns the outcome only from the message box
            // SyncExprotRealTime shows.
            Action act = new Action(delegate()
            {
                this.SyncExprotRealTime(path);
            });
            Task task = Task.Factory.StartNew(act);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SyncExprotRealTime(string path)
        {
            // CurrentStock is read on the task's thread, so it must be set before the export
            // starts.
            string prodCode = this.CurrentStock.ProdCode;
            string hqTypeCode = this.CurrentStock.HqTypeCode;
            string text;
            // A return value of 0 counts as success; any other value shows the failure text.
            if (RealTime.RequestExportsDaaFile(prodCode, hqTypeCode, path) == 0)
            {
                text = ApplicationConstant.CONST_STR_ExprotSuccess;
            }
            else
            {
                text = ApplicationConstant.CONST_STR_ExportFail;
            }
            MessageBox.Show(text);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AsyncExportKLine(string path)
        {
            // Same pattern as AsyncExprotRealTime2Excel, wrapping SyncExportKLine.
            Action act = new Action(delegate()
            {
                this.SyncExportKLine(path);
            });
            Task task = Task.Factory.StartNew(act);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SyncExportKLine(string path)
        {
            string text;
            // Exports the current code and KlineType between the loaded StockKLineInfo's start and
            // end times, passed as their ToString text, so StockKLineInfo must be loaded. A return
            // value of 0 means success.
            if (RequestFileHelper.RequestExportToFile(path, CurrentStock.ProdCode, this.KlineType, this.StockKLineInfo.m_StartTime.ToString(), this.StockKLineInfo.m_EndTime.ToString(), SelfType.SELF_INT) == 0)
            {
                text = ApplicationConstant.CONST_STR_ExprotSuccess;
            }
            else
            {
                text = ApplicationConstant.CONST_STR_ExportFail;
            }
            MessageBox.Show(text);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClickOptionalBT()
        {
            if (base.CurrentStock != null)
            {
                // Deleting is refused while base.OptionalStocks holds one stock or fewer. The
                // dialog's callbacks are empty and its result is not read.
                if (this.OptionalBtContent == ApplicationConstant.CONST_STR_DeleteOptional && base.OptionalStocks.Count <= 1)
                {
                    ErrorInfo errorInfo = new ErrorInfo(ApplicationConstant.CONST_STR_Error, ApplicationConstant.CONST_STR_Atleast);
                    MessageBoxResult messageBoxResult = PopDialog.CreateAndShowMultiBtnDialog(ApplicationConstant.CONST_STR_Error, errorInfo, new PopDialogParam(ApplicationConstant.CONST_STR_OK, ApplicationConstant.CONST_STR_Cancel, new Action(delegate()
                    {
                    }), delegate()
                    {
                    }), null);
                }
                else
                {
                    // Unlike ChangeOptionalContentEvent, these checks compare text with ==, so any
                    // string equal to the constant matches.
                    if (this.OptionalBtContent == ApplicationConstant.CONST_STR_AddOptional)
                    {
                        int optionalNum = StockManager.GetInstance().OptionalNum;
                        // An OptionalNum of exactly 1 blocks the add with a message, as in
                        // ChangeOptionalContentEvent.
                        if (optionalNum == 1)
                        {
                            MessageBox.Show(ApplicationConstant.CONST_STR_indexMaximal);
                            return;
                        }
                        if (optionalNum != 1)
                        {
                            StockManager optionalStockManager = StockManager.GetInstance();
                            CCERStock currentStock = base.CurrentStock;
                            if (optionalStockManager.OptionalViewModel.AddOptionalStock(currentStock))
                            {
                                this.OptionalBtContent = this.str_DeleteOptional;
                            }
                        }
                    }
                    else
                    {
                        if (this.OptionalBtContent == ApplicationConstant.CONST_STR_DeleteOptional)
                        {
                            // Repeats the count check from above, so a delete proceeds only with
                            // two or more stocks. The button text switches back only when
                            // DeleteOptionalStock succeeds.
                            if (base.OptionalStocks.Count >= 2)
                            {
                                StockManager optionalStockManager = StockManager.GetInstance();
                                CCERStock currentStock = base.CurrentStock;
                                if (optionalStockManager.OptionalViewModel.DeleteOptionalStock(currentStock))
                                {
                                    this.OptionalBtContent = this.str_AddOptional;
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}

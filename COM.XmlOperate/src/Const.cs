/*
 * Central constants for the rest of the program: relative paths to XML, XAML and INI files, XPath
 * node paths inside those XML files, string codes for chart periods and views, and integer plugin
 * and function IDs. All paths are relative and use backslashes, so they resolve against whatever
 * base directory the caller combines them with. Node constants only match when used with the file
 * whose root element they start with, for example INFOTYPE_NODE with SYS_Info_Path, whose paths
 * start at SystemSetting.
 */
using System;
using System.Security.Cryptography;
 
namespace COM.XmlOperate
{
    /// <summary>
    /// Every member is a const, so values are copied into each referencing assembly when it is
    /// built; changing a value here takes effect elsewhere only after those assemblies are rebuilt.
    /// </summary>
    public class Const
    {
        /// <summary>
        /// Holds the same text as SYSTEMPARAM_PATH, so code using either name reads and writes one
        /// file.
        /// </summary>
        public const string SYSTEM_SETTING_PATH = @"Config\user\UserSettings.xml";


        /// <summary>
        /// 自选板块默认的节点路径
        /// </summary>
        public const string OPTIONAL_PLATE_NODE = "UserSettings/OptionalPlate";

        #region 配置文件


        /// <summary>
        /// 配置文件存储位置
        /// </summary>
        public const string SYSTEM_DISPLAYMAIN_PATH = @"Config\sys\Display\DisplayMain.xml";

        /// <summary>
        /// 消息提示框是否打开
        /// </summary>
        public const string MSGBOXSHOW_NODE = "MainDisplay/MessageBoxShow";
        #endregion

        #region 
        /// <summary>
        /// The five node constants that follow are XPath expressions rooted at SystemSetting, the
        /// root of this file.
        /// </summary>
        public const string SYS_Info_Path = @"Config\sys\Resources\SystemSettings.xml";

        public const string INFOTYPE_NODE = "SystemSetting/InfoType";

        public const string STATUSSTOCKLIST_NODE = "SystemSetting/StatusStockList";

        public const string USE_GetONE_PRICE = "SystemSetting/IsGetOnePrice";

        public const string CAN_NO_NAME = "SystemSetting/CanNoName";

        public const string ZiXUN_NODE = "SystemSetting/ShowZiXun";
        #endregion

        #region 行情页面设置
        /// <summary>
        /// 通用设置的XML路径
        /// </summary>
        public const string MARKET_SETTING_PATH = @"Config\sys\SystemFuncAll\MarketSetting.xml";

        /// <summary>
        /// 行情所有的属性全部存在这里 
        /// </summary>
        public const string QUOTATFIELD_NODE = "Market/QuotationField";

        /// <summary>
        /// 行情右键菜单中指数的内容,非停牌
        /// </summary>
        public const string MAR_CELL_NODE = "Market/RightMenu/Cell";

        /// <summary>
        /// 行情右键菜单中指数的内容,停牌
        /// </summary>
        public const string MAR_DELIST_NODE = "Market/RightMenu/DelistCell";

        /// <summary>
        /// 行情右键菜单中指数头的内容,分沪深京
        /// </summary>
        public const string MAR_RM_HEADER_NODE = "Market/RightMenu/Header";


        /// <summary>
        /// 行情按钮菜单栏数目
        /// </summary>
        public const string MAR_MARMENU_NODE = "Market/MarketMenus";

        #endregion
         

        #region 系统级别信息 例如微脉配置文件的地址
        /// <summary>
        /// 微脉文件配置路径
        /// </summary>
        public const string MARKET_MIC_PATH = @"HSUCF\H5\MarketMic.xml";

        /// <summary>
        /// 服务器流量限制文件路径
        /// </summary>
        public const string H5SERVER_INI_PATH = @"HSUCF\H5\h5server.ini";

        /// <summary>
        /// 行情中期设置中的地址
        /// </summary>
        public const string DIC2NO_NODE = "root/DicToNo";
        #endregion


        #region 板块序列的信息
        /// <summary>
        /// 板块配置文件的路径
        /// </summary>
        public const string BLOCK_PATH = @"Config\user\block.xml";
        #endregion

        #region 交易面板高度设置
        public const string TRADEPH_PATH = @"Config\user\TradePanelHeightSettings.xml";
        #endregion

        #region 系统参数设置(UserSettings.xml)

        /// <summary>
        /// The node constants in this region all start at the UserSettings root of this file.
        /// </summary>
        public const string SYSTEMPARAM_PATH = @"Config\user\UserSettings.xml";

        public const string OPERATE_SYSTEM_NODE = "UserSettings/Operatesetting/System";

        public const string OPERATE_SHORTCUT_NODE = "UserSettings/Operatesetting/ShortcutKeys";

        /// <summary>
        /// Sits one level below OPERATE_TRADE, just as SpotKey sits below OPERATE_TRADEKEY and
        /// TradeUI below TradeSaveUI; a parent path selects the whole subtree that holds its child.
        /// </summary>
        public const string OPERATE_ORDRANSACT_NODE = "UserSettings/Operatesetting/Trade/ComSet/TradeSetting";

        public const string OPERATE_TRADE = "UserSettings/Operatesetting/Trade/ComSet";

        public const string OPERATE_TRADEKEY = "UserSettings/Operatesetting/Trade/ShortcutKeySet";

        public const string SpotKey = "UserSettings/Operatesetting/Trade/ShortcutKeySet/TradeSetting";

        public const string TradeUI = "UserSettings/TradeUI/ShutKeys";

        public const string TradeSaveUI = "UserSettings/TradeUI";
        #endregion
        #region 菜单配置文件

        /// <summary>
        /// Menu definitions are read from this file under the system folder, not from the user
        /// folder.
        /// </summary>
        public const string SYSTEMMENU_PATH = @"Config\sys\SystemFuncAll\SystemMenu.xml";

        #endregion

        #region 停牌顶层设置的XML 路径
        /// <summary>
        /// The node constants in this region are rooted at HangDelist, and QUOTEPANEL_NODE is the
        /// common parent of the three plate nodes.
        /// </summary>
        public const string DELISTSET_PATH = @"Config\sys\SystemFuncAll\DelistSetting.xml";

        //多日走势视图 
        public const string FOURTHPLATE_NODE = "HangDelist/QuotePanel/FourthPlate";

        //三日K 线视图
        public const string FIVETHPLATE_NODE = "HangDelist/QuotePanel/FivePlate";

        //达恩摆盘视图
        public const string SIXPLATE_NODE = "HangDelist/QuotePanel/SixPlate";

        //停牌顶层窗口配置文件下六大视图的相关定义
        public const string QUOTEPANEL_NODE = "HangDelist/QuotePanel";

        #endregion

        #region 添加框架样式文件
        /// <summary>
        /// The Default variants point at files with the same names in the DefaultStyle folder
        /// instead of Style.
        /// </summary>
        public const string RESOURCEBLUE_PATH = "Style\\BlueStyle.xaml";

        public const string RESOURCEWHITE_PATH = "Style\\WhiteStyle.xaml";

        public const string DEFAULTRESOURCEBLUE_PATH = "DefaultStyle\\BlueStyle.xaml";

        public const string DEFAULTRESOURCEWHITE_PATH = "DefaultStyle\\WhiteStyle.xaml";
        #endregion

        /// <summary>
        /// 摘牌 
        /// </summary>
        public const string STR_PICK = "摘";

        /// <summary>
        /// 查牌
        /// </summary>
        public const string STR_CHECK = "查";

        /// <summary>
        /// 行情存储k 线数据路径(新通达信行情)
        /// </summary>
        public const string QUOTATION_DB_PATH = "Config\\sys\\DataBase";

        /// <summary>
        /// These are string identifiers, and comparisons must use the values, not the constant
        /// names; for example K_FIFTEEN_MINUTE is "K_FIF_M" and K_SIXTY_MINUTE is "K_SIXT_M".
        /// </summary>
        public const string CONST_TRENDCHART = "TRENDCHART";
        public const string K_ONE_MINUTE = "K_ONE_M";
        public const string K_FIVE_MINUTE = "K_FIVE_M";
        public const string K_FIFTEEN_MINUTE = "K_FIF_M";
        public const string K_THIRTY_MINUTE = "K_THR_M";
        public const string K_SIXTY_MINUTE = "K_SIXT_M";
        public const string K_DAY = "K_DAY";
        public const string K_WEEK = "K_WEEK";
        public const string K_MONTH = "K_MONTH";
        public const string K_YEAR = "K_YEAR";
        /// <summary>
        /// 5档行情 五档买卖盘行情
        /// </summary>
        public const string QT_STOCK_NAME = "QT_STOCK_NAME";
        /// <summary>
        /// As with QT_STOCK_NAME, each value is the constant's own name as text.
        /// </summary>
        public const string S_MARKET = "S_MARKET";
        public const string S_PLATE = "S_PLATE";
        public const string S_MARKETINFO = "S_MARKETINFO";
        #region 使用Const.cs来定义所有的Plugin ID以避免错乱


        /// <summary>
        /// Plugin IDs run consecutively from 1000 to 1006, and each must stay distinct from the
        /// others.
        /// </summary>
        public const Int32 QUOTATION_PLUGIN_ID = 1000;

        public const Int32 TRADE_PLUGIN_ID = 1001;

        public const Int32 OPTIONAL_PLUGIN_ID = 1002;

        public const Int32 ANALYSE_PLUGIN_ID = 1003;

        public const Int32 MULTLECODE_PLUGIN_ID = 1004;

        public const Int32 MULTLEPERIOD_PLUGIN_ID = 1005;

        public const Int32 REPORT_PLUGIN_ID = 1006;

        /// <summary>
        /// Function IDs from 11110 up; each hang sub-action is TRADE_HANG with one more digit, for
        /// example 11114 * 10 + 1 = 111141 for TRADE_HANG_BUY.
        /// </summary>
        public const Int32 CONTINUE_MAIN = 11110;

        public const Int32 CONTINU_SALE = 11111;

        public const Int32 CONTINU_SE = 11112;

        public const Int32 DIS_CONTINUOUS = 11113;

        public const Int32 TRADE_HANG = 11114;
        public const Int32 TRADE_HANG_BUY = 111141;

        public const Int32 TRADE_HANG_SELL = 111142;

        public const Int32 TRADE_HANG_REVOKE = 111143;

        /// <summary>
        /// 属性设置
        /// </summary>
        public const Int32 TRADE_HANG_SET = 111144;

        public const int BROWSE_QUOTE = 11116;

        #endregion

        /// <summary>
        /// Column layout file kept under the system DataConfig folder beside Function.xml.
        /// </summary>
        public const string DataGridConfig_Path = @"Config\sys\DataConfig\ColumnLayout.xml";

        /// <summary>
        /// 建立标志 T2 功能配置文件的名称
        /// </summary>
        public const string T2Config_Path = @"Config\sys\DataConfig\Function.xml";
    }
}

using System;
using System.Collections.Generic;
using System.Windows.Input;
using Alnonex.Framework.H5Service;
using Alnonex.H5.SDK;
using COM.Model;
using HSUCF.WPF.Core;

namespace COM.XmlOperate
{
    /// <summary>
    /// The settings read from the configuration files, shared by every part. InitialXml fills them
    /// from the files at start; InitBlockXml fetches and reads the block file once the H5 quote
    /// server is connected.
    /// </summary>
    public static partial class XmlGlobal
    {
        #region MarketSetting.xml
        public static Dictionary<string, string> GB_RightMenuCell = new Dictionary<string, string>();
        public static Dictionary<string, string> GB_DelistRightMenuCell = new Dictionary<string, string>();
        public static List<string> GB_RightMenuHeader = new List<string>();
        public static Dictionary<string, string> GB_MarketMenus = new Dictionary<string, string>();
        public static Dictionary<string, string> GB_MarQuotField = new Dictionary<string, string>();
        #endregion

        /// <summary>Root blocks of block.xml, with their market.</summary>
        public static List<Tuple<string, BlockInfo>> GB_BlockDic = new List<Tuple<string, BlockInfo>>();

        public static Dictionary<string, string> GB_OptionExcelFile = new Dictionary<string, string>();

        #region boards
        public static Dictionary<string, BoardGroupXMLIn> GB_SystemBoardGroup = new Dictionary<string, BoardGroupXMLIn>();
        public static Dictionary<string, List<StockXMLIn>> GB_SystemBlock = new Dictionary<string, List<StockXMLIn>>();
        public static Dictionary<string, List<StockXMLIn>> GB_OptionalBoard = new Dictionary<string, List<StockXMLIn>>();
        /// <summary>The user's own boards: the quote data's optional boards (DB.Database.Database.OptionBoardList).</summary>
        public static Dictionary<string, BoardXMLIn> GB_OptionalBoardList { get { return DB.Database.Database.OptionBoardList; } set { DB.Database.Database.OptionBoardList = value; } }
        public static Dictionary<string, BoardXMLIn> GB_SystemBoardList = new Dictionary<string, BoardXMLIn>();
        #endregion

        /// <summary>DisplayMain.xml MainDisplay/MessageBoxShow: message texts by name.</summary>
        public static Dictionary<string, string> GB_MessageBoxDic = new Dictionary<string, string>();

        #region H5
        /// <summary>The H5 quote servers and their markets: the client's own list, filled at its login.</summary>
        public static List<H5Session> H5_Server = H5ServiceCaller.Sessions;

        /// <summary>MarketMic.xml: market code to market number.</summary>
        public static Dictionary<string, int> H5_Mic = new Dictionary<string, int>();
        #endregion

        #region UserSettings.xml
        public static DatagridColHelper HqDatagridHelper = new DatagridColHelper();
        public static Dictionary<string, string> OperateSystem = new Dictionary<string, string>();
        public static List<ShortcutKeySet> ShortcutKeySets = new List<ShortcutKeySet>();

        /// <summary>Order switches by trade mode ("Hang" ...), then by name.</summary>
        public static Dictionary<string, Dictionary<string, bool>> OrdRansact = new Dictionary<string, Dictionary<string, bool>>();

        /// <summary>Shortcut keys by trade mode, then by function.</summary>
        public static Dictionary<string, Dictionary<string, Key>> TradeKey = new Dictionary<string, Dictionary<string, Key>>();

        public static Dictionary<string, List<TradeKUiKeyModel>> TradeUI = new Dictionary<string, List<TradeKUiKeyModel>>();
        public static bool NeverShowWelcome;
        #endregion

        /// <summary>DelistSetting.xml: the delist quote panels by name.</summary>
        public static Dictionary<string, List<HangConfig>> HangPlateList = new Dictionary<string, List<HangConfig>>();

        #region SystemMenu.xml
        public static List<MenuInfo> GB_menuInfoList;
        public static List<MarketBelong> marketBelongList = new List<MarketBelong>();
        #endregion

        #region SystemSettings.xml
        public static string InfoType = string.Empty;

        /// <summary>The only goods the accounts may trade: code to market.</summary>
        public static Dictionary<string, string> StatusStockList = new Dictionary<string, string>();
        #endregion

        /// <summary>
        /// Reads every settings file into the globals above and into GlobalData.
        /// </summary>
        public static void InitialXml()
        {
            XMLOperate xml = XMLOperate.Instance;
            // Each file is read on its own, so a bad file leaves the settings of the others in place.
            Action[] readers =
            {
                xml.ReadMarketSetting, xml.GetOptionExcelFileDic, xml.ReadSystemSetting, xml.ReadTradePanelHeight,
                xml.ReadSysTemParam, xml.ReadDelistSettingXml, xml.GetMarketMenuList, xml.LoadDic2No,
                xml.GetNeverShowWelcome, xml.GetInfoType, xml.GetStatusStockList
            };
            foreach (Action read in readers)
            {
                try
                {
                    read();
                }
                catch (Exception ex)
                {
                    UcfContext.LogError(ex.ToString());
                }
            }
        }

        /// <summary>
        /// Fetches block.xml from the H5 quote server when it changed, then reads its block tree.
        /// </summary>
        public static void InitBlockXml()
        {
            try
            {
                XMLOperate.Instance.GetBlockXML();
                GB_BlockDic.Clear();
                XMLOperate.Instance.ReadBlock();
            }
            catch (Exception ex)
            {
                UcfContext.LogError(ex.ToString());
            }
        }
    }
}

/*
 * Loads and saves the client's XML configuration: market menu settings, the block tree, system
 * menus, hot keys, trade panel heights, optional stock plates and several system flags. Most
 * readers fetch a document through DESCryptoService.GetDocument and walk it with HSXmlReader. They
 * then publish the parsed result into the static holders XmlGlobal and GlobalData, which is where
 * the rest of the program reads it. The save methods go the other way: they read those holders
 * back, rebuild sections of an XmlDocument and write it out through DESCryptoService.Encode.
 * UserSettings.xml is shared by ReadSysTemParam, GetNeverShowWelcome, SaveTemParam and
 * SaveOptionalStock, so SaveTemParam writes back whatever the last read left in the holders.
 * GetBlockXML downloads block.xml and records its CRC in fileCRC.xml, and ReadBlock later parses
 * that file.
 */
#region using

using HSUCF.Tools;
using HSUCF.WPF.Core;
using Alnonex.Framework.H5Common;
using Alnonex.Framework.H5Service;
using COM.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Xml;
#endregion

namespace COM.XmlOperate
{

    
    /// <summary>
    /// 对xml文件的操作方法
    /// <remarks>
    /// 该类方法不对输入参数有效性做检查
    /// </remarks>
    /// </summary>
    public class XMLOperate
    {
        /// <summary>
        /// Single shared instance, created by the static constructor; the static GetMenuInfoByXml
        /// reaches the instance methods through it.
        /// </summary>
        public static XMLOperate Instance { get { return _Instance; } }
        static XMLOperate _Instance;
        /// <summary>
        /// Relative target path for the downloaded block file; ReadBlock loads the same file,
        /// written there with backslash separators.
        /// </summary>
        private const string pathBlock = "Config/user/block.xml";
        /// <summary>
        /// fileCRC.xml holds a crcs root with crc elements, each carrying fileName and fileCRC
        /// attributes; GetFilecrc reads an entry and SetFileCrc updates or adds one.
        /// </summary>
        private const string pathCrc = @"Config\sys\ContentUpdata\fileCRC.xml";
        /// <summary>
        /// Used both as the file name requested from the H5 service and as the fileName key in
        /// fileCRC.xml, so the two must stay identical.
        /// </summary>
        private const string blockxml = "block.xml";
        static XMLOperate()
        {
            _Instance = new XMLOperate();
        }
        /// <summary>
        /// Parses MarketSetting.xml into five XmlGlobal collections: right-menu cells, delist
        /// right-menu cells, right-menu headers, market menus and quotation fields. Each collection
        /// is built locally and then swapped in as a whole.
        /// </summary>
        public void ReadMarketSetting()
        {
            Dictionary<string, string> menuCell = new Dictionary<string, string>();
            Dictionary<string, string> menuCellDe = new Dictionary<string, string>();
            List<string> header = new List<string>();
            Dictionary<string, string> e_c = new Dictionary<string, string>();
            Dictionary<string, string> Markp = new Dictionary<string, string>();

            HSXmlReader xmlReader = new HSXmlReader();
            // GetDocument is checked for null, so it may return nothing; in that case no menu
            // global is replaced.
            var doc = DESCryptoService.GetDocument("Config\\sys\\SystemFuncAll\\MarketSetting.xml");
            if (doc != null)
            {
                xmlReader.Document = doc;
                // Element name becomes the key and inner text the value; because of
                // Dictionary.Add, a repeated element name throws out of this method uncaught.
                foreach (XmlNode change in xmlReader.GetXmlNode("Market/RightMenu/Cell", 0).ChildNodes)
                {
                    menuCell.Add(change.Name, change.InnerText);
                }
                XmlGlobal.GB_RightMenuCell = menuCell;

                foreach (XmlNode change in xmlReader.GetXmlNode("Market/RightMenu/DelistCell", 0).ChildNodes)
                {
                    menuCellDe.Add(change.Name, change.InnerText);
                }
                XmlGlobal.GB_DelistRightMenuCell = menuCellDe;

                // Headers keep only inner text and document order, so duplicates are allowed here.
                foreach (XmlNode change in xmlReader.GetXmlNode("Market/RightMenu/Header", 0).ChildNodes)
                {
                    header.Add(change.InnerText);
                }
                XmlGlobal.GB_RightMenuHeader = header;

                foreach (XmlNode change in xmlReader.GetXmlNode("Market/MarketMenus", 0).ChildNodes)
                {
                    e_c.Add(change.Name, change.InnerText);
                }
                XmlGlobal.GB_MarketMenus = e_c;

                foreach (XmlNode change in xmlReader.GetXmlNode("Market/QuotationField", 0).ChildNodes)
                {
                    Markp.Add(change.Name, change.InnerText);
                }
            }
            // Assigned outside the null check: when the document is missing, GB_MarQuotField
            // becomes an empty dictionary while the other four globals keep their previous values.
            XmlGlobal.GB_MarQuotField = Markp;

        }
        /// <summary>
        /// Builds the block hierarchy from block.xml in two passes: first every block element
        /// becomes a BlockInfo with its member list, then each non-root block is linked under its
        /// parent.
        /// </summary>
        public void ReadBlock()
        {

            HSXmlReader xmlReader = new HSXmlReader();
            // Same file that GetBlockXML writes to pathBlock; Load is called without an existence
            // check or a catch, so GetBlockXML should run first.
            xmlReader.Load("Config\\user\\block.xml");
            List<BlockInfo> blocks = new List<BlockInfo>();
            // All BlockInfo objects are created before any linking, so a child listed before its
            // parent in the file still finds that parent in the second pass.
            foreach (XmlNode blockNode in xmlReader.GetXmlNode("root", 0).ChildNodes)
            {
                BlockInfo block = new BlockInfo();
                block.Name = blockNode.Attributes["label"].Value;
                // The level attribute must be integer text; Convert.ToInt32 throws on anything
                // else, and the exception is not caught here.
                block.Level = Convert.ToInt32(blockNode.Attributes["level"].Value);
                block.ParentCode = blockNode.Attributes["pcode"].Value;
                block.Code = blockNode.Attributes["blockcode"].Value;
                block.Market = blockNode.Attributes["market"].Value;
                if (blockNode.ChildNodes != null)
                {
                    List<BlockMber> lstMem = new List<BlockMber>();
                    // Each child element of a block becomes a BlockMber holding its code, market
                    // and mktype attributes.
                    foreach (XmlNode cNode in blockNode.ChildNodes)
                    {
                        BlockMber Mem = new BlockMber();
                        Mem.code = cNode.Attributes["code"].Value;
                        Mem.marketCode = cNode.Attributes["market"].Value;
                        Mem.typeCode = cNode.Attributes["mktype"].Value;
                        lstMem.Add(Mem);
                    }
                    block.MemChildren = lstMem;
                }

                blocks.Add(block);
            }

            // Linking pass: roots go into the global collection and every other block is attached
            // to its parent's Children.
            foreach (BlockInfo block in blocks)
            {
                //若为一级板块
                if (block.Level == 0)
                {
                    // Only level 0 blocks reach GB_BlockDic, paired with their market. GB_BlockDic
                    // is not cleared here, so entries from earlier calls stay in it.
                    XmlGlobal.GB_BlockDic.Add(Tuple.Create(block.Market, block));
                }
                else
                {
                    //若不是第一级，则直接跳转到它的父级，然后把当前的block
                    //添加到父级的children属性中
                    foreach (BlockInfo b in blocks)
                    {
                        // The parent must match on both code and market, and the first match wins.
                        // For example, a level 2 block with pcode A1 is added to A1's Children;
                        // since A1 is linked to its own parent by reference, the chain reaches a
                        // root. A block with no matching parent is attached nowhere and drops out
                        // of the tree.
                        if (b.Code == block.ParentCode && b.Market == block.Market)
                        {
                            b.Children.Add(block);
                            break;
                        }
                    }//foreach
                }//if
            }//foreach
        }//ReadBlock

        /// <summary>
        /// Refreshes block.xml from the H5 service. It sends the locally stored CRC, replaces the
        /// file when data comes back, deletes it on a service error, and records the new CRC after
        /// a successful write.
        /// </summary>
        internal void GetBlockXML()
        {
            // Empty string when fileCRC.xml is missing, has no block.xml entry, or cannot be read.
            string crc = GetFilecrc(blockxml);
            MsgFile msgFile = new MsgFile();
            try
            {
                // The market code is taken from the first configured server's first market; empty
                // lists throw, and that exception is caught and logged below.
                string mic = XmlGlobal.H5_Server[0].Markets[0].Mic;//市场编码
                // An empty CRC is sent as 0; non-numeric text makes Convert.ToUInt32 throw, which
                // lands in the catch and skips the request.
                uint crcValue = string.IsNullOrEmpty(crc) ? 0 : Convert.ToUInt32(crc);
                msgFile = H5ServiceCaller.GetMsgFile(mic, 0, XMLOperate.blockxml, 5000, crcValue, 5000, "gbk");
            }
            catch (Exception exce)
            {
                UcfContext.LogError(exce.ToString());
            }

            // A nonzero ErrorNo removes the local block.xml, so a later ReadBlock has no file to
            // load.
            if (msgFile.ErrorNo != 0)
            {
                if (File.Exists(pathBlock))
                {
                    File.Delete(pathBlock);
                }
            }
            else if (msgFile.OriginalData != null && msgFile.OriginalData.Length != 0)
            {
                try
                {
                    // The old file is deleted first because FileMode.OpenOrCreate does not
                    // truncate. Writing 8 KB over an existing 10 KB file would otherwise leave the
                    // last 2 KB of old content behind.
                    if (File.Exists(pathBlock))
                    {
                        File.Delete(XMLOperate.pathBlock);
                    }
                    using (FileStream fs = new FileStream(XMLOperate.pathBlock, FileMode.OpenOrCreate))
                    {
                        fs.Write(msgFile.OriginalData, 0, msgFile.OriginalData.Length);
                    }
                    // The CRC is recorded only after the write returns. If the write throws, the
                    // previous CRC entry stays as it was.
                    SetFileCrc(blockxml, msgFile.CRC.ToString());
                }
                catch (Exception exce)
                {
                    UcfContext.LogError(exce.ToString());
                }

            }
        }

        /// <summary>
        /// Looks up the stored CRC text for filename in fileCRC.xml. Any failure is logged and
        /// turned into an empty string, which GetBlockXML sends as 0.
        /// </summary>
        private string GetFilecrc(string filename)
        {
            string crc = string.Empty;
            XmlDocument xml = new XmlDocument();
            try
            {
                if (File.Exists(pathCrc))
                {
                    xml.Load(pathCrc);
                    foreach (XmlNode node in xml.SelectNodes("crcs/crc"))
                    {
                        // The first entry with a matching fileName wins; an entry without a
                        // fileName attribute throws, and the result stays empty.
                        if (node.Attributes["fileName"].Value == filename)
                        {
                            crc = node.Attributes["fileCRC"].Value;
                            break;
                        }
                    }
                }
            }
            catch (Exception exce)
            {
                UcfContext.LogError(exce.ToString());
            }
            return crc;
        }

        /// <summary>
        /// 保存crc到xml文件
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="crc"></param>
        /// <returns></returns>
        private bool SetFileCrc(string filename, string crc)
        {
            bool rst = false;
            XmlDocument xml = new XmlDocument();
            try
            {

                // Loaded without an existence check: a missing or unreadable fileCRC.xml throws,
                // the error is logged and false is returned, so nothing is recorded until a file
                // with a crcs root exists.
                xml.Load(pathCrc);

                // 若已经存在节点就修改，否则就创建该结点
                bool isExits = false;
                // Updates the first matching entry in place; when none matches, the block below
                // appends a new crc element under crcs.
                foreach (XmlNode node in xml.SelectNodes("crcs/crc"))
                {
                    if (node.Attributes["fileName"].Value == filename)
                    {
                        isExits = true;
                        node.Attributes["fileCRC"].Value = crc;
                        break;
                    }
                }
                if (!isExits)
                {
                    XmlNode root = xml.SelectSingleNode("crcs");
                    XmlElement ele = xml.CreateElement("crc");
                    ele.SetAttribute("fileName", filename);
                    ele.SetAttribute("fileCRC", crc);
                    root.AppendChild(ele);
                }
                xml.Save(pathCrc);
                // True only once the document has been saved back to pathCrc.
                rst = true;
            }
            catch (Exception exce)
            {
                UcfContext.LogError(exce.ToString());
            }
            return rst;
        }
        
        /// <summary>
        /// 读取自选模板导出Excel列的枚举
        /// </summary>
        public void GetOptionExcelFileDic()
        {
            // A new dictionary on every call. Its keys ProdCode and HqTypeCode are the same
            // attribute names that GetOptionalPlate and SaveOptionalStock use for each stock.
            XmlGlobal.GB_OptionExcelFile = new Dictionary<string, string>();
            XmlGlobal.GB_OptionExcelFile.Add("ProdCode", "代码");
            XmlGlobal.GB_OptionExcelFile.Add("HqTypeCode", "类型");
        }

        /// <summary>
        /// 读取SystemSetting.xml配置文件
        /// </summary>
        public void ReadSystemSetting()
        {
            // Replaces five board and block globals with empty dictionaries, dropping anything
            // previously loaded into them.
            XmlGlobal.GB_SystemBoardGroup = new Dictionary<string, BoardGroupXMLIn>();
            XmlGlobal.GB_SystemBlock = new Dictionary<string, List<StockXMLIn>>();

            XmlGlobal.GB_OptionalBoard = new Dictionary<string, List<StockXMLIn>>();
            XmlGlobal.GB_OptionalBoardList = new Dictionary<string, BoardXMLIn>();

            XmlGlobal.GB_SystemBoardList = new Dictionary<string, BoardXMLIn>();

            //弹窗统一
            XmlGlobal.GB_MessageBoxDic = GetMSGBoxShowNode("Config\\sys\\Display\\DisplayMain.xml", "MainDisplay/MessageBoxShow");
        }





        /// <summary>
        /// 创建交易板块UI高度的XML
        /// </summary>
        public bool CreateTradePanelHeight()
        {
            bool rst = false;
            XmlDocument doc = new XmlDocument();
            try
            {
                // Builds UserSettings/Operatesetting/System with two Param entries, the same shape
                // that ReadTradePanelHeight and SaveTradePanelHeight use for this file.
                XmlNode decl = doc.CreateXmlDeclaration("1.0", "utf-8", string.Empty);
                doc.AppendChild(decl);
                XmlNode nodeUserSettings = doc.CreateElement("UserSettings");
                XmlNode nodeOperatesetting = doc.CreateElement("Operatesetting");
                XmlNode nodeSystem = doc.CreateElement("System");
                XmlElement nodeParam = doc.CreateElement("Param");
                nodeParam.SetAttribute("Name", "TradePanelHeight");
                // Default heights: 180 for TradePanelHeight and 280 for TradePanelHeightGP.
                nodeParam.SetAttribute("Data", "180");
                nodeSystem.AppendChild(nodeParam);

                XmlElement nodeParamGP = doc.CreateElement("Param");
                nodeParamGP.SetAttribute("Name", "TradePanelHeightGP");
                nodeParamGP.SetAttribute("Data", "280");
                nodeSystem.AppendChild(nodeParamGP);

                nodeOperatesetting.AppendChild(nodeSystem);
                nodeUserSettings.AppendChild(nodeOperatesetting);
                doc.AppendChild(nodeUserSettings);

                // The second Encode argument is true outside develop mode; every save method in
                // this class passes the same expression.
                var content = DESCryptoService.Encode(doc.InnerXml, !LANVOVIKConfig.IsDevelopMode);
                // Overwrites any existing file; rst becomes true only after the write succeeds.
                File.WriteAllText("Config\\user\\TradePanelHeightSettings.xml", content);
                rst = true;
            }
            catch (Exception exce)
            {
                UcfContext.LogError(exce.ToString());
            }

            return rst;
        }
        /// <summary>
        /// 读取交易板块高度的模式
        /// </summary>
        public void ReadTradePanelHeight()
        {
            //文件不存在时创建文件初始化值
            if (File.Exists("Config\\user\\TradePanelHeightSettings.xml") == false)
            {
                // After creating the defaults this returns without reading them, so the GlobalData
                // heights keep their current values until the next call finds the file.
                CreateTradePanelHeight();
                return;
            }


            Dictionary<string, string> systemDic = new Dictionary<string, string>();



            HSXmlReader xmlReader = new HSXmlReader();
            var doc = DESCryptoService.GetDocument("Config\\user\\TradePanelHeightSettings.xml");
            if (doc != null)
            {
                xmlReader.Document = doc;
                foreach (XmlNode change in xmlReader.GetXmlNode("UserSettings/Operatesetting/System", 0).ChildNodes)
                {
                    // Each Param maps Name to Data; a repeated Name throws from Dictionary.Add,
                    // uncaught.
                    systemDic.Add(change.Attributes["Name"].Value, change.Attributes["Data"].Value);
                }

                // A missing key leaves the corresponding GlobalData height unchanged.
                if (systemDic.ContainsKey("TradePanelHeight"))
                {
                    // Parsed with the current culture, which matches the culture-dependent
                    // ToString used when SaveTradePanelHeight writes the value.
                    GlobalData.TradePanelHeight= Convert.ToDouble(systemDic["TradePanelHeight"]);
                }
                if (systemDic.ContainsKey("TradePanelHeightGP"))
                {
                    GlobalData.TradePanelHeightGP = Convert.ToDouble(systemDic["TradePanelHeightGP"]);
                }

            }
        }

        /// <summary>
        /// 读取其它模式
        /// </summary>
        public void ReadSysTemParam()
        {
            // Collects the UserSettings.xml sections into local containers and assigns them to
            // XmlGlobal only at the end. An uncaught failure in any loop leaves all five XmlGlobal
            // values as they were, although BtnHotKey and the datagrid helper are changed in place
            // as reading goes.
            Dictionary<string, string> systemDic = new Dictionary<string, string>();
            List<ShortcutKeySet> ShortcutKeySets = new List<ShortcutKeySet>();
            Dictionary<string, Dictionary<string, bool>> dicRansact = new Dictionary<string, Dictionary<string, bool>>();
            Dictionary<string, Dictionary<string, Key>> dicKeys = new Dictionary<string, Dictionary<string, Key>>();
            Dictionary<string, List<TradeKUiKeyModel>> dicuiKeys = new Dictionary<string, List<TradeKUiKeyModel>>();

            HSXmlReader xmlReader = new HSXmlReader();
            var doc = DESCryptoService.GetDocument("Config\\user\\UserSettings.xml");
            if (doc != null)
            {
                xmlReader.Document = doc;

                #region 板块设置及行情表头字段设置和状态栏颜色
                //板块设置
                XmlGlobal.HqDatagridHelper.ReadConfigXml(xmlReader, "UserSettings/DatagridGroup/Group");
                #endregion

                // System Param elements map Name to Data; this becomes XmlGlobal.OperateSystem,
                // which SaveTemParam writes back.
                foreach (XmlNode change in xmlReader.GetXmlNode("UserSettings/Operatesetting/System", 0).ChildNodes)
                {
                    systemDic.Add(change.Attributes["Name"].Value, change.Attributes["Data"].Value);
                }

                // Each ShortcutKey element becomes a ShortcutKeySet with FuncName and
                // ShortcutKeyName, the same attributes SaveTemParam writes.
                foreach (XmlNode change in xmlReader.GetXmlNode("UserSettings/Operatesetting/ShortcutKeys", 0).ChildNodes)
                {
                    ShortcutKeySet value = new ShortcutKeySet();
                    value.FuncName = change.Attributes["FuncName"].Value;
                    value.ShortcutKeyName = change.Attributes["ShortcutKeyName"].Value;
                    ShortcutKeySets.Add(value);
                }
                #region 读取热键
                // Errors while reading hot keys are contained here: they are logged, and the
                // remaining hot keys are skipped without stopping the rest of the method.
                try
                {
                    //SpotSale:快捷现货买卖
                    foreach (XmlNode group in xmlReader.GetXmlNode("UserSettings/Operatesetting/Trade/ShortcutKeySet", 0).ChildNodes)
                    {
                        // Only the group named SpotSale feeds BtnHotKey. The same TradeSetting
                        // elements are read again below for FuncName and ShortcutKeyName, and
                        // SaveTemParam writes both sets of attributes onto them.
                        if (group.Attributes["Name"].Value == "SpotSale")
                        {
                            foreach (XmlNode keyNode in group.ChildNodes)
                            {
                                HotKeyModel hkm = new HotKeyModel();
                                hkm.Name = keyNode.Attributes["Name"].Value;
                                hkm.DisplayName = keyNode.Attributes["DisplayName"].Value;
                                string keyshortcutOrder = keyNode.Attributes["HotKey"].Value;
                                // An empty HotKey attribute falls back to ShortcutKeyName, so an
                                // entry that has never been customised still gets a key.
                                if (keyshortcutOrder == string.Empty)
                                {
                                    keyshortcutOrder = keyNode.Attributes["ShortcutKeyName"].Value;
                                }
                                KeyConverter keyConverterOrder = new KeyConverter();
                                // KeyConverter accepts WPF Key names; unrecognised text throws,
                                // which ends the hot key loop through the catch below.
                                hkm.HotKey = (Key)keyConverterOrder.ConvertFromString(keyshortcutOrder);

                                //修饰键
                                string modiKeysOrder = keyNode.Attributes["ModiKeys"].Value;
                                // Modifiers are found by substring, so ModiKeys text such as
                                // "Control, Shift" (the form ModifierKeys.ToString gives when
                                // saved) yields Control|Shift; unmatched text leaves the model's
                                // initial value.
                                if (modiKeysOrder.Contains("Control"))
                                {
                                    hkm.ModiKeys |= ModifierKeys.Control;
                                }
                                if (modiKeysOrder.Contains("Alt"))
                                {
                                    hkm.ModiKeys |= ModifierKeys.Alt;
                                }
                                if (modiKeysOrder.Contains("Shift"))
                                {
                                    hkm.ModiKeys |= ModifierKeys.Shift;
                                }
                                // BtnHotKey is not cleared here, so a name that is already present
                                // makes Add throw; the catch logs it and the remaining SpotSale
                                // keys are skipped.
                                GlobalData.BtnHotKey.Add(hkm.Name, hkm);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    UcfContext.LogError("读取SysTemParam.xml文件：UserSettings/Operatesetting/Trade/ShortcutKeySet。" + ex.Message);
                }
                #endregion

                //读取订单板块中的设置系统
                foreach (XmlNode change in xmlReader.GetXmlNodeList("UserSettings/Operatesetting/Trade/ComSet/TradeSetting"))
                {
                    Dictionary<string, bool> temp = new Dictionary<string, bool>();
                    foreach (XmlNode p in change.ChildNodes)
                    {
                        bool bl = false;
                        // TryParse leaves bl false for any text other than true or false
                        // (case-insensitive), so a malformed flag reads as off instead of
                        // throwing.
                        bool.TryParse(p.Attributes["Data"].Value,out bl);
                        temp.Add(p.Attributes["Name"].Value, bl);
                    }
                    // Keyed by the TradeSetting Name; a repeated name throws uncaught, before any
                    // global has been assigned.
                    dicRansact.Add(change.Attributes["Name"].Value, temp);
                }

                //读取交易设置系统中的热键设置
                foreach (XmlNode change in xmlReader.GetXmlNodeList("UserSettings/Operatesetting/Trade/ShortcutKeySet/TradeSetting"))
                {
                    Dictionary<string, Key> temp = new Dictionary<string, Key>();
                    foreach (XmlNode p in change.ChildNodes)
                    {
                        // Enum.Parse is case-sensitive and throws on an unknown key name; the
                        // value written by SaveTemParam (Key.ToString) parses back exactly.
                        temp.Add(p.Attributes["FuncName"].Value, (Key)Enum.Parse(typeof(Key), p.Attributes["ShortcutKeyName"].Value));
                    }
                    dicKeys.Add(change.Attributes["Name"].Value, temp);
                }

                //读取交易UI设置系统中的热键设置
                foreach (XmlNode change in xmlReader.GetXmlNodeList("UserSettings/TradeUI/ShutKeys"))
                {
                    List<TradeKUiKeyModel> temp = new List<TradeKUiKeyModel>();
                    foreach (XmlNode p in change.ChildNodes)
                    {
                        // The ID attribute must be integer text and Key a valid Key name; either
                        // failure throws uncaught.
                        temp.Add(
                            new TradeKUiKeyModel()
                            {
                                Name = p.Attributes["Name"].Value,
                                Func = p.Attributes["FuncName"].Value,
                                ID = Convert.ToInt32(p.Attributes["ID"].Value),
                                FuncKey = (Key)Enum.Parse(typeof(Key), p.Attributes["Key"].Value)
                            });
                    }
                    dicuiKeys.Add(change.Attributes["Name"].Value, temp);
                }



                // All five settings are published only after every section parsed without an
                // uncaught exception.
                XmlGlobal.OperateSystem = systemDic;
                XmlGlobal.ShortcutKeySets = ShortcutKeySets;

                //订单设置
                XmlGlobal.OrdRansact = dicRansact;
                XmlGlobal.TradeKey = dicKeys;

                //交易UI设置
                XmlGlobal.TradeUI = dicuiKeys;
            }

        }

        /// <summary>
        /// 读取摘牌
        /// </summary>
        public void ReadDelistSettingXml()
        {
            //摘牌菜单        
            var hangPlateList = new Dictionary<string, List<HangConfig>>();
            // Builds, for each child element of HangDelist/QuotePanel, a list of HangConfig
            // entries keyed by that child's element name.
            HSXmlReader xmlReader = new HSXmlReader();
            //缓存Delist文件
            var doc = DESCryptoService.GetDocument("Config\\sys\\SystemFuncAll\\DelistSetting.xml");
            // A missing document returns early and leaves HangPlateList untouched.
            if (doc == null) return;
            xmlReader.Document = doc;
            // Enumerating an XmlNode directly walks its child nodes, the same as iterating
            // ChildNodes.
            foreach (XmlNode list in xmlReader.GetXmlNode("HangDelist/QuotePanel", 0))
            {
                var tempList = new List<HangConfig>();

                // The element name is the key; two children with the same name make the Add below
                // throw, uncaught.
                var name = list.Name;
                foreach (XmlNode l in list.ChildNodes)
                {
                    var temp = new HangConfig();
                    temp.Name = l.Attributes["Name"].Value;
                    temp.Content = l.Attributes["Content"].Value;
                    // Order must be integer text and Visible must read as true or false, or
                    // Convert throws.
                    temp.Order = Convert.ToInt32(l.Attributes["Order"].Value);
                    temp.Visible = Convert.ToBoolean(l.Attributes["Visible"].Value);
                    tempList.Add(temp);
                }

                hangPlateList.Add(name, tempList);
            }
            //把当前读取的摘牌配置文件赋值到全局变量，作用后续摘牌方发送报文使用
            XmlGlobal.HangPlateList = hangPlateList;
        }

        /// <summary>
        /// 读取XML
        /// </summary>
        /// <param name="path"></param>
        /// <param name="nodepath"></param>
        /// <returns></returns>
        public Dictionary<string, string> ReadXmlNode(string path, string nodepath)
        {
            // Loads path as a plain file through HSXmlReader.Load, not through DESCryptoService.
            // It maps each child element name to its inner text and throws on repeated names.
            Dictionary<string, string> paramDic = new Dictionary<string, string>();
            HSXmlReader xmlReader = new HSXmlReader();
            xmlReader.Load(path);
            foreach (XmlNode node in xmlReader.GetXmlNode(nodepath, 0).ChildNodes)
            {
                paramDic.Add(node.Name, node.InnerText);
            }
            return paramDic;
        }

        /// <summary>
        /// 修改XML
        /// </summary>
        /// <param name="xmlFileName"></param>
        /// <param name="xpath"></param>
        /// <param name="nodes"></param>
        public bool CreateOrUpdateXmlNodeByXPath(string xmlFileName, string xpath, Dictionary<string, string> nodes)
        {
            // Replaces every child of the node at xpath with one element per dictionary entry and
            // saves the file. It returns false only when loading, building or saving throws.
            bool rst = false;
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(xmlFileName);
                // When xpath matches nothing, no node is created, yet the document is still saved
                // and true returned.
                XmlNode xn = doc.SelectSingleNode(xpath);
                //如果有
                if (xn != null)
                {
                    // RemoveAll also removes the node's attributes, not just its children.
                    xn.RemoveAll();
                    foreach (var node in nodes)
                    {
                        XmlElement subNode = doc.CreateElement(node.Key);

                        // The value is set as InnerXml, so markup in it becomes child nodes:
                        // "<a>1</a>" becomes an element, while invalid markup throws, and the
                        // catch then returns false without saving.
                        subNode.InnerXml = node.Value;
                        xn.AppendChild(subNode);
                    }
                }
                doc.Save(xmlFileName);
                rst = true;
            }
            catch (Exception exce)
            {
                UcfContext.LogError(exce.ToString());
            }

            return rst;
        }



        /// <summary>
        /// 根据XML获取自选板块内序列
        /// </summary>
        /// <param name="path"></param>
        /// <param name="nodepath"></param>
        /// <returns></returns>
        public Dictionary<string, List<StockXMLIn>> GetOptionalPlate(string path, string nodepath)
        {
            // Reads plate groups under nodepath into a map from the group's Name attribute to its
            // stocks; the format matches what SaveOptionalStock writes.
            Dictionary<string, List<StockXMLIn>> result = new Dictionary<string, List<StockXMLIn>>();

            //设置只读优先
            HSXmlReader xmlReader = new HSXmlReader();
            var doc = DESCryptoService.GetDocument(path);
            if (doc != null)
            {
                xmlReader.Document = doc;
                // Each group element's children are read as stocks with ProdCode and HqTypeCode
                // attributes.
                foreach (XmlNode groupNode in xmlReader.GetXmlNode(nodepath, 0).ChildNodes)
                {

                    string groupName = groupNode.Attributes["Name"].Value;
                    List<StockXMLIn> list = new List<StockXMLIn>();
                    foreach (XmlNode node in groupNode.ChildNodes)
                    {
                        StockXMLIn stock = new StockXMLIn();
                        stock.ProdCode = node.Attributes["ProdCode"].Value;
                        stock.HqTypeCode = node.Attributes["HqTypeCode"].Value;

                        list.Add(stock);
                    }
                    // Groups with an empty name or a name already seen are dropped; the first one
                    // wins, even though its stocks were already read.
                    if (!groupName.Equals(string.Empty) && !result.ContainsKey(groupName))
                    {
                        result.Add(groupName, list);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 根据XML获取自弹窗开关信息字典，主要为MessageBoxShow节点
        /// </summary>
        /// <param name="path"></param>
        /// <param name="nodepath"></param>
        /// <returns></returns>
        public Dictionary<string, string> GetMSGBoxShowNode(string path, string nodepath)
        {
            // Maps each child element name under nodepath to its inner text; ReadSystemSetting
            // stores the result in GB_MessageBoxDic.
            Dictionary<string, string> result = new Dictionary<string, string>();

            //设置只读优先
            HSXmlReader xmlReader = new HSXmlReader();
            var doc = DESCryptoService.GetDocument(path);
            if (doc != null)
            {
                xmlReader.Document = doc;

                foreach (XmlNode groupNode in xmlReader.GetXmlNode(nodepath, 0).ChildNodes)
                {
                    // A repeated element name throws from Dictionary.Add, uncaught.
                    result.Add(groupNode.Name, groupNode.InnerText);
                }
            }
            return result;
        }

        /// <summary>
        /// 保存自选面板
        /// </summary>
        /// <param name="optionalList"></param>
        public void SaveOptionalStock(Dictionary<string, ObservableCollection<CCERStock>> optionalList)
        {
            // Rewrites the OptionalPlate section of UserSettings.xml from optionalList, keeping
            // every other section as it was read.
            XmlDocument doc = null;
            try
            {
                doc = DESCryptoService.GetDocument("Config\\user\\UserSettings.xml");
                // A document that cannot be read stops the save entirely, so the file is not
                // recreated.
                if (doc == null) return;


                // Without an OptionalPlate node the plates are not written, but the file is still
                // encoded and rewritten unchanged.
                XmlNode nodePlate = doc.SelectSingleNode("UserSettings/OptionalPlate");

                //配置文件可能缺失节点
                if (nodePlate != null)
                {
                    // Rebuilt as Plate elements with a Name attribute containing Stock elements,
                    // the layout GetOptionalPlate reads back.
                    nodePlate.RemoveAll();
                    foreach (var element in optionalList)
                    {
                        XmlElement node = doc.CreateElement("Plate");
                        node.SetAttribute("Name", element.Key);
                        foreach (var item in element.Value)
                        {
                            XmlElement child = doc.CreateElement("Stock");
                            child.SetAttribute("ProdCode", item.ProdCode);
                            child.SetAttribute("HqTypeCode", item.HqTypeCode);
                            node.AppendChild(child);
                        }
                        nodePlate.AppendChild(node);
                    }
                }
                var content = DESCryptoService.Encode(doc.InnerXml, !LANVOVIKConfig.IsDevelopMode);
                // Written under the application base directory, while the read above passed the
                // relative path to GetDocument.
                File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "Config\\user\\UserSettings.xml", content);
            }
            catch (Exception exce)
            {
                UcfContext.LogError(exce.ToString());
            }
        }

        /// <summary>
        /// 保存交易板块高度的设置
        /// </summary>
        public void SaveTradePanelHeight()
        {
            // Rewrites the two height Params from GlobalData; a missing file is not recreated
            // here, since ReadTradePanelHeight creates it.
            XmlDocument doc = DESCryptoService.GetDocument("Config\\user\\TradePanelHeightSettings.xml");
            if (doc == null) return;

            try
            {
                XmlNode nodeSystem = doc.SelectSingleNode("UserSettings/Operatesetting/System");

                // A missing System node makes this throw; the catch logs it and the file is left
                // unwritten.
                nodeSystem.RemoveAll();
                // Non-positive heights are not written, so the next ReadTradePanelHeight leaves
                // that value as it is.
                if (GlobalData.TradePanelHeight > 0)
                {
                    XmlElement element = doc.CreateElement("Param");
                    element.SetAttribute("Name", "TradePanelHeight");
                    element.SetAttribute("Data", GlobalData.TradePanelHeight.ToString());
                    nodeSystem.AppendChild(element);
                }
                if (GlobalData.TradePanelHeightGP > 0)
                {
                    XmlElement element2 = doc.CreateElement("Param");
                    element2.SetAttribute("Name", "TradePanelHeightGP");
                    element2.SetAttribute("Data", GlobalData.TradePanelHeightGP.ToString());
                    nodeSystem.AppendChild(element2);
                }
                var content = DESCryptoService.Encode(doc.InnerXml, !LANVOVIKConfig.IsDevelopMode);

                File.WriteAllText("Config\\user\\TradePanelHeightSettings.xml", content);
            }
            catch (Exception exce)
            {
                UcfContext.LogError(exce.ToString());
            }
        }

        /// <summary>
        /// 保存其它设置
        /// </summary>
        public void SaveTemParam()
        {
            // Rewrites the System, ShortcutKeys, ComSet, ShortcutKeySet and TradeUI sections of
            // UserSettings.xml from XmlGlobal and GlobalData. The file is written only after all
            // of them are rebuilt, so any exception leaves it untouched.
            XmlDocument doc = DESCryptoService.GetDocument("Config\\user\\UserSettings.xml");
            if (doc == null) return;

            try
            {
                XmlNode nodeSystem = doc.SelectSingleNode("UserSettings/Operatesetting/System");

                // Every section is cleared and rebuilt completely, so entries missing from the
                // globals disappear from the file.
                nodeSystem.RemoveAll();

                // A null global here or in the loops below throws; the catch logs it and nothing
                // is written.
                foreach (var item in XmlGlobal.OperateSystem)
                {
                    XmlElement element = doc.CreateElement("Param");
                    element.SetAttribute("Name", item.Key);
                    element.SetAttribute("Data", item.Value);
                    nodeSystem.AppendChild(element);
                }

                nodeSystem = doc.SelectSingleNode("UserSettings/Operatesetting/ShortcutKeys");
                nodeSystem.RemoveAll();
                foreach (var item in XmlGlobal.ShortcutKeySets)
                {
                    XmlElement element = doc.CreateElement("ShortcutKey");
                    element.SetAttribute("FuncName", item.FuncName);
                    element.SetAttribute("ShortcutKeyName", item.ShortcutKeyName);
                    nodeSystem.AppendChild(element);
                }

                //订单设置
                foreach (XmlNode nodeType in doc.SelectNodes("UserSettings/Operatesetting/Trade/ComSet"))
                {
                    // Every matching ComSet node receives the same content from
                    // XmlGlobal.OrdRansact.
                    nodeType.RemoveAll();
                    foreach (var keyk in XmlGlobal.OrdRansact.Keys)
                    {

                        XmlElement keyElement = doc.CreateElement("TradeSetting");
                        keyElement.SetAttribute("Name", keyk);
                        foreach (var item in XmlGlobal.OrdRansact[keyk])
                        {
                            XmlElement element = doc.CreateElement("Param");
                            element.SetAttribute("Name", item.Key);
                            // bool.ToString gives True or False, which bool.TryParse in
                            // ReadSysTemParam reads back.
                            element.SetAttribute("Data", item.Value.ToString());

                            keyElement.AppendChild(element);
                        }
                        nodeType.AppendChild(keyElement);
                    }
                }

                //交易快捷键
                foreach (XmlNode nodeType in doc.SelectNodes("UserSettings/Operatesetting/Trade/ShortcutKeySet"))
                {
                    // Each TradeSetting is rebuilt with FuncName and ShortcutKeyName, plus the
                    // BtnHotKey attributes that ReadSysTemParam reads for the SpotSale group.
                    nodeType.RemoveAll();
                    foreach (var keyk in XmlGlobal.TradeKey.Keys)
                    {
                        XmlElement keyElement = doc.CreateElement("TradeSetting");
                        keyElement.SetAttribute("Name", keyk);
                        foreach (var item in XmlGlobal.TradeKey[keyk])
                        {
                            XmlElement element = doc.CreateElement("ShortcutKey");
                            element.SetAttribute("FuncName", item.Key);
                            element.SetAttribute("ShortcutKeyName", item.Value.ToString());

                            // The cancel function takes its hot key from BtnHotKey["btnRevoke"];
                            // if that key is absent, the lookup throws, the catch logs it and
                            // nothing is saved.
                            if ("cancel" == item.Key)
                            {
                                element.SetAttribute("Name", GlobalData.BtnHotKey["btnRevoke"].Name); //btnRevoke
                                element.SetAttribute("HotKey", GlobalData.BtnHotKey["btnRevoke"].HotKey.ToString());
                                element.SetAttribute("ModiKeys", GlobalData.BtnHotKey["btnRevoke"].ModiKeys.ToString());
                                element.SetAttribute("DisplayName", GlobalData.BtnHotKey["btnRevoke"].DisplayName);
                            }

                            //现货买卖
                            if ("SpotSale" == keyk)
                            {
                                foreach (var del in GlobalData.BtnHotKey)
                                {
                                    // Case-insensitive substring match, first hit in enumeration
                                    // order: a function named buy matches a key such as btnBuy.
                                    // Functions with no matching key are saved without hot key
                                    // attributes.
                                    if (del.Key.ToString().ToUpper().Contains(item.Key.ToUpper()))
                                    {
                                        element.SetAttribute("Name", del.Value.Name);
                                        element.SetAttribute("HotKey", del.Value.HotKey.ToString());
                                        element.SetAttribute("ModiKeys", del.Value.ModiKeys.ToString());
                                        element.SetAttribute("DisplayName", del.Value.DisplayName);
                                        break;
                                    }
                                }
                            }

                            keyElement.AppendChild(element);
                        }
                        nodeType.AppendChild(keyElement);
                    }
                }

                //交易UI快捷键
                foreach (XmlNode nodeType in doc.SelectNodes("UserSettings/TradeUI"))
                {
                    // Rebuilds each ShutKeys group from XmlGlobal.TradeUI with Name, ID, FuncName
                    // and Key attributes, the ones ReadSysTemParam parses.
                    nodeType.RemoveAll();
                    foreach (var uiKeyKey in XmlGlobal.TradeUI.Keys)
                    {
                        XmlElement keyElement = doc.CreateElement("ShutKeys");
                        keyElement.SetAttribute("Name", uiKeyKey);
                        foreach (var item in XmlGlobal.TradeUI[uiKeyKey])
                        {
                            XmlElement element = doc.CreateElement("ShutKey");
                            element.SetAttribute("Name", item.Name);
                            element.SetAttribute("ID", item.ID.ToString());
                            element.SetAttribute("FuncName", item.Func);
                            // Key.ToString writes the enum name, which Enum.Parse in
                            // ReadSysTemParam turns back into the same key.
                            element.SetAttribute("Key", item.FuncKey.ToString());
                            keyElement.AppendChild(element);
                        }
                        nodeType.AppendChild(keyElement);
                    }
                }
                var content = DESCryptoService.Encode(doc.InnerXml, !LANVOVIKConfig.IsDevelopMode);
                // The single write at the end; if any section above throws, the file keeps its old
                // content.
                File.WriteAllText("Config\\user\\UserSettings.xml", content);

            }
            catch (Exception exce)
            {
                UcfContext.LogError(exce.ToString());
            }
        }

        /// <summary>
        /// 获取菜单配置文件
        /// </summary>
        public List<MenuInfo> GetSystemMenus()
        {
            // Builds the menu trees from the func elements of SystemMenu.xml and returns an empty
            // list when the document cannot be read.
            var menus = new List<MenuInfo>();
            //设置只读优先
            HSXmlReader xmlReader = new HSXmlReader();

            // Always null here; it is passed down through the recursion without being read.
            XmlNode langNode = null;
            var doc = DESCryptoService.GetDocument("Config\\sys\\SystemFuncAll\\SystemMenu.xml");
            if (doc != null)
            {
                xmlReader.Document = doc;
                foreach (XmlNode node in xmlReader.GetXmlNodeList("system/func"))
                {
                    MenuInfo menu = GetMenuFromXmlNode(node, langNode);
                    menus.Add(menu);
                }
            }
            return menus;
        }

        /// <summary>
        /// 菜单加载对应哪个市场
        /// </summary>
        public void GetMarketMenuList()
        {
            // GetSystemMenus loads SystemMenu.xml once, and the code below loads it again for the
            // Menu elements.
            XmlGlobal.GB_menuInfoList = this.GetSystemMenus();


            List<MarketBelong> marketBelongList = new List<MarketBelong>();

            HSXmlReader xmlReader = new HSXmlReader();
            var doc = DESCryptoService.GetDocument("Config\\sys\\SystemFuncAll\\SystemMenu.xml");
            if (doc != null)
            {
                xmlReader.Document = doc;

                // Each Menu element becomes a MarketBelong with Name, MenuID and MarketCode;
                // MenuID must be integer text.
                foreach (XmlNode node in xmlReader.GetXmlNodeList("system/Menu"))
                {
                    MarketBelong mb = new MarketBelong();
                    mb.Name = node.Attributes["Name"].Value.ToString();
                    mb.MenuID = Convert.ToInt32(node.Attributes["MenuID"].Value);
                    mb.MarketCode = node.Attributes["MarketCode"].Value.ToString();
                    marketBelongList.Add(mb);
                }
            }
            // Assigned even when the document is missing, in which case the list is empty.
            XmlGlobal.marketBelongList = marketBelongList;
        }

        /// <summary>
        /// Recursively turns a func element and all of its descendants into MenuInfo objects. ID,
        /// Name and IconResourceKey are required; the other attributes have defaults.
        /// </summary>
        public MenuInfo GetMenuFromXmlNode(XmlNode node, XmlNode langNode)
        {
            var info = new MenuInfo()
            {
                ID = Convert.ToInt32(node.Attributes["ID"].Value),
                Name = node.Attributes["Name"].Value,
                IconResourceKey = node.Attributes["IconResourceKey"].Value
            };

            {
                //URL
                var attr = node.Attributes["URL"];
                // A missing URL attribute becomes an empty string instead of null.
                if (null == attr)
                {
                    info.IndexURL = string.Empty;
                }
                else
                {
                    info.IndexURL = attr.Value;
                }
            }

            {
                //IsVisible
                var attr = node.Attributes["IsVisible"];
                if (null == attr)
                {
                    info.IsVisible = Visibility.Visible;
                }
                else
                {
                    // Enum.Parse is case-sensitive, so IsVisible must be spelled exactly like a
                    // Visibility member, for example Collapsed; otherwise it throws.
                    info.IsVisible = (Visibility)Enum.Parse(typeof(Visibility), attr.Value);
                }
            }
            {
                //FuncType
                var attr = node.Attributes["FuncType"];
                if (null == attr)
                {
                    // A missing FuncType defaults to OpenURL.
                    info.FuncType = FuncType.OpenURL;
                }
                else
                {
                    info.FuncType = (FuncType)Enum.Parse(typeof(FuncType), attr.Value);
                }
            }
            //子节点
            if (node.ChildNodes != null && node.ChildNodes.Count > 0)
            {
                // Every child node is converted recursively; leaf nodes keep whatever Children
                // MenuInfo starts with.
                List<MenuInfo> children = new List<MenuInfo>();
                foreach (XmlNode childNode in node.ChildNodes)
                {
                    children.Add(GetMenuFromXmlNode(childNode, langNode));
                }
                info.Children = children;
            }
            return info;
        }

        /// <summary>
        /// 获取菜单
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public MenuInfoStrID GetMenuFromXmlNodeForStrID(XmlNode node, XmlNode langNode, int parntIndex)
        {
            // Builds a MenuInfoStrID tree with string IDs. The parentIndex given for the top node
            // is copied unchanged into every descendant, so all nodes of one tree share the index
            // of its root.
            var info = new MenuInfoStrID()
            {
                ID = node.Attributes["ID"].Value,
                Name = node.Attributes["Name"].Value,
                IconResourceKey = node.Attributes["IconResourceKey"].Value,
                parentIndex = parntIndex
            };
            //子节点
            if (node.ChildNodes != null && node.ChildNodes.Count > 0)
            {
                List<MenuInfoStrID> children = new List<MenuInfoStrID>();
                foreach (XmlNode childNode in node.ChildNodes)
                {
                    // Every child must carry an ID attribute; the lookup throws when it is
                    // missing.
                    if (childNode.Attributes["ID"].Value == "CTMiddleManApply")
                    {
                        // The CTMiddleManApply entry and its whole subtree are included only when
                        // GlobalData.MiddleMan is "1".
                        if (GlobalData.MiddleMan == "1")
                        {
                            children.Add(GetMenuFromXmlNodeForStrID(childNode, langNode, parntIndex));
                        }
                    }
                    else
                    {
                        children.Add(GetMenuFromXmlNodeForStrID(childNode, langNode, parntIndex));
                    }
                }
                info.Children = children;
            }
            return info;
        }


        /// <summary>
        /// Static entry point that builds one MenuInfoStrID tree per node matched by menuPath,
        /// numbering the trees by position.
        /// </summary>
        public static List<MenuInfoStrID> GetMenuInfoByXml(String xmlPath, String menuPath)
        {
            List<MenuInfoStrID> lstMenu = new List<MenuInfoStrID>();
            HSXmlReader xmlReader = new HSXmlReader();
            var doc = DESCryptoService.GetDocument(xmlPath);
            if (doc != null)
            {
                XmlNode langNode = null;
                xmlReader.Document = doc;
                XmlNodeList xmlList = xmlReader.GetXmlNodeList(menuPath);
                int index = 0;
                // index counts the matched nodes from 0, so the third top-level node and all of
                // its descendants get parentIndex 2.
                foreach (XmlNode node in xmlList)
                {
                    MenuInfoStrID menu = XMLOperate.Instance.GetMenuFromXmlNodeForStrID(node, langNode, index);
                    lstMenu.Add(menu);
                    index++;
                }
            }

            return lstMenu;
        }

        /// <summary>
        /// 读取静态市场字典
        /// </summary>
        public void LoadDic2No()
        {
            // Reads MarketMic.xml's root/DicToNo entries, mapping each dic attribute to the
            // integer in its no attribute.
            Dictionary<string, int> DicNo = new Dictionary<string, int>();
            try
            {
                HSXmlReader xmlreader = new HSXmlReader();
                // Loaded as a plain file, not through DESCryptoService.
                xmlreader.Load("HSUCF\\H5\\MarketMic.xml");
                foreach (XmlNode node in xmlreader.GetXmlNode("root/DicToNo", 0).ChildNodes)
                {
                    DicNo.Add(node.Attributes["dic"].Value, Convert.ToInt32(node.Attributes["no"].Value));
                }
            }
            catch (Exception ex)
            {
                UcfContext.LogError(ex.ToString());
            }

            // Assigned even after an exception, so H5_Mic then holds only the entries added before
            // the failure.
            XmlGlobal.H5_Mic = DicNo;
        }

        /// <summary>
        /// 是否可用不再显示页面
        /// </summary>
        public void GetNeverShowWelcome()
        {
            // Defaults to false when the file, the System node or the DisplayAnnounce entry is
            // missing, or reading fails.
            bool b = false;
            try
            {
                HSXmlReader xmlReader = new HSXmlReader();
                var doc = DESCryptoService.GetDocument("Config\\user\\UserSettings.xml");
                if (doc != null)
                {
                    xmlReader.Document = doc;
                    foreach (XmlNode change in xmlReader.GetXmlNode("UserSettings/Operatesetting/System", 0).ChildNodes)
                    {
                        if (change.Attributes["Name"].Value == "DisplayAnnounce")
                        {
                            // The stored flag is inverted: DisplayAnnounce true gives
                            // NeverShowWelcome false, and the reverse.
                            b = !KeyValueCvt.String2Value.String2Bool(change.Attributes["Data"].Value);
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                UcfContext.LogError(ex.ToString());
            }

            XmlGlobal.NeverShowWelcome = b;
        }

        /// <summary>
        /// 读取资讯类型
        /// </summary>
        public void GetInfoType()
        {
            // Reads the inner text of SystemSetting/InfoType from SystemSettings.xml.
            string infoType = string.Empty;
            try
            {
                HSXmlReader xmlReader = new HSXmlReader();
                var doc = DESCryptoService.GetDocument("Config\\sys\\Resources\\SystemSettings.xml");
                // Returning inside the try skips the assignment at the end, so a missing document
                // leaves InfoType at its previous value, while an exception sets it to an empty
                // string.
                if (doc == null) return;
                xmlReader.Document = doc;
                infoType = xmlReader.GetXmlNode("SystemSetting/InfoType", 0).InnerText;
            }
            catch (Exception ex)
            {
                UcfContext.LogError(ex.ToString());
            }

            XmlGlobal.InfoType = infoType;
        }

        /// <summary>
        /// 状态个性化：账户列表只支持这里的证券进行买卖操作XML
        /// </summary>
        public void GetStatusStockList()
        {
            // Loads the stock list allowed for status trading, mapping ProdCode to Market, plus
            // three GlobalData flags from SystemSettings.xml.
            Dictionary<string, string> StatusStockList = new Dictionary<string, string>();
            try
            {
                HSXmlReader xmlreader = new HSXmlReader();
                var doc = DESCryptoService.GetDocument("Config\\sys\\Resources\\SystemSettings.xml");
                // A missing document returns before the final assignment, leaving StatusStockList
                // and the three flags unchanged.
                if (doc == null) return;
                xmlreader.Document = doc;
                foreach (XmlNode node in xmlreader.GetXmlNode("SystemSetting/StatusStockList", 0).ChildNodes)
                {
                    // A repeated ProdCode throws; the catch logs it and skips the flags, and the
                    // final line still assigns the entries collected so far.
                    StatusStockList.Add(node.Attributes["ProdCode"].Value, node.Attributes["Market"].Value);
                }
                // Any text other than exactly "0" counts as true, so an empty element turns the
                // flag on.
                GlobalData.IsTradeGetOnePrice = xmlreader.GetXmlNode("SystemSetting/IsGetOnePrice", 0).InnerText == "0" ? false : true;
                GlobalData.CanNoName = xmlreader.GetXmlNode("SystemSetting/CanNoName", 0).InnerText == "0" ? false : true;
                GlobalData.ShowZiXun = xmlreader.GetXmlNode("SystemSetting/ShowZiXun", 0).InnerText == "0" ? false : true;
            }
            catch (Exception ex)
            {
                UcfContext.LogError(ex.ToString());
            }
            // Runs after the catch as well, so a partial list still replaces the previous one.
            XmlGlobal.StatusStockList = StatusStockList;
        }

    }
}

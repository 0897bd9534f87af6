/*
 * Loads two menu trees from XML documents obtained through DESCryptoService.GetDocument and caches
 * each one on its first request. It also keeps the current user's pre-orders in a static
 * dictionary keyed by usage name, which is filled from the user account XML file and written back
 * to it. GetPreLst hands out the collection for a usage, LoadPreXml rebuilds the whole dictionary
 * for GlobalData.UserId, and SavePreXml serialises the dictionary under that user's PreOrder node.
 * LoadPreXml clears the dictionary, so collections obtained from GetPreLst before a load are not
 * the ones saved afterwards and should be fetched again. IndexOfParent and IsInChild search a menu
 * tree by ID, and GetMenus uses them to clear GlobalData.HasFinance.
 */
using COM.Model;
using COM.Model.TradeModel;
using HSUCF.Tools;
using HSUCF.WPF.Controls;
using HSUCF.WPF.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Xml;

namespace COM.XmlOperate
{
    public class SpotSaleXmlHelper
    {
        /// <summary>
        /// 挂牌菜单xml地址
        /// </summary>
        private const string xmlPath = @"Config/sys/SystemFuncAll/SpotSaleMenus.xml";
        /// <summary>
        /// 挂牌菜单xpath
        /// </summary>
        private const string mentXPath = "SpotSaleMenus/Func";

        /// <summary>
        /// 挂牌菜单xml地址
        /// </summary>
        private const string xmlHangPath = @"Config/sys/SystemFuncAll/HangMenu.xml";
        /// <summary>
        /// 挂牌菜单xpath
        /// </summary>
        private const string mentHangXPath = "HangMenu/Func";

        #region 预约挂牌
        /// <summary>
        /// 保存的xml路径
        /// </summary>
        private const string pathLoad = @"Config\user\UserAccount.xml";
        /// <summary>
        /// Loading selects every PreOrder under PreOrders, while saving selects the PreOrders
        /// container itself so it can find or add the user's PreOrder child.
        /// </summary>
        private const string xpathLoad = @"OperatorList/PreOrders/PreOrder";
        private const string xpathSave = "OperatorList/PreOrders";
        /// <summary>
        /// Attribute names shared by LoadPreXml and SavePreXml; changing one changes both the
        /// written and the expected file format, so files saved earlier would stop matching.
        /// </summary>
        private const string strAccount = "Account";
        private const string strApply = "Apply";
        private const string strIsNoName = "IsNoName";
        private const string strStockName = "StockName";
        private const string strTradeAccount = "TradeAccount";
        private const string strStockCode = "StockCode";
        private const string strPrice = "Price";
        private const string strAmount = "Amount";
        private const string strjqNo = "JQNo";
        private const string strjqNum = "JQNum";
        private const string strMarkOrTransfer = "MarkOrTransfer";
        #endregion

        #region 菜单
        /// <summary>
        /// Filled on the first GetMenus call and never reset, so edits to the menu file are not
        /// seen while the process runs.
        /// </summary>
        private static List<MenuInfo> menus = null;
        public static List<MenuInfo> GetMenus()
        {
            // A missing or unreadable file yields an empty list, which is still non-null, so it is
            // cached and the file is not read again.
            if (menus == null)
            {
                menus = ReadXml(xmlPath, mentXPath);
                MenuInfo mi;
                // GlobalData.HasFinance is only ever cleared here, never set: it becomes false
                // when no menu with ID 18 exists anywhere in the tree, or when that menu exists
                // but is collapsed. The check runs once, together with the first load.
                if (IndexOfParent(menus, 18, out mi) < 0 || mi == null || mi.IsVisible == Visibility.Collapsed)
                {
                    GlobalData.HasFinance = false;
                }
            }
            return menus;
        }

        /// <summary>
        /// Same lazy caching as menus, but no flag is derived from this tree.
        /// </summary>
        private static List<MenuInfo> menusHang = null;
        public static List<MenuInfo> GetHangMenus()
        {
            if (menusHang == null)
            {
                menusHang = ReadXml(xmlHangPath, mentHangXPath);
            }

            return menusHang;
        }

        /// <summary>
        /// 读xml文件中的菜单
        /// </summary>
        /// <returns></returns>
        private static List<MenuInfo> ReadXml(string path, string xpath)
        {
            // The result is empty, not null, when GetDocument returns null, so callers can iterate
            // it without a check.
            List<MenuInfo> cItems = new List<MenuInfo>();
            HSXmlReader resourceHelper = new HSXmlReader();
            XmlNode node = null;
            XmlDocument xmldoc = DESCryptoService.GetDocument(path);
            if (xmldoc != null)
            {
                resourceHelper.Document = xmldoc;
                XmlNodeList nodes = resourceHelper.GetXmlNodeList(xpath);
                foreach (XmlNode xNode in nodes)
                {
                    // Each matched Func node becomes one top-level MenuInfo, in document order.
                    // Building the entry and any children is done by
                    // XMLOperate.Instance.GetMenuFromXmlNode, which receives null as its second
                    // argument.
                    MenuInfo menu = XMLOperate.Instance.GetMenuFromXmlNode(xNode, node);
                    cItems.Add(menu);
                }
            }
            return cItems;
        }
        #endregion

        /// <summary>
        /// Pre-orders grouped by usage name, stored in the file as the Apply attribute. Each value
        /// is the same collection instance handed to callers, so edits made through GetPreLst are
        /// what SavePreXml writes.
        /// </summary>
        static Dictionary<string, ObservableCollection<HangPreBuyModel>> lstPreEntrust = new Dictionary<string, ObservableCollection<HangPreBuyModel>>();
        public static ObservableCollection<HangPreBuyModel> GetPreLst(string usage)
        {
            // Linear scan by key that returns the stored instance, so repeated calls with one
            // usage share a single collection.
            foreach (var item in lstPreEntrust)
            {
                if (item.Key == usage)
                {
                    return item.Value;
                }
            }

            // An unknown usage gets a new empty collection that is registered before it is
            // returned. It is therefore saved, as an Orders element with no Order children, on the
            // next SavePreXml even if nothing is added to it.
            var entrust = new ObservableCollection<HangPreBuyModel>();
            lstPreEntrust.Add(usage, entrust);

            return entrust;
        }

        #region 预约挂牌
        /// <summary>
        /// 查询
        /// </summary>
        public static void LoadPreXml()
        {
            // Cleared first, so a missing file or a failure leaves the dictionary empty or partly
            // filled rather than holding entries from before. Collections returned earlier by
            // GetPreLst are detached from it.
            lstPreEntrust.Clear();

            HSXmlReader resourceHelper = new HSXmlReader();
            try
            {
                XmlDocument xmldoc = DESCryptoService.GetDocument(pathLoad);
                if (xmldoc == null)
                {
                    return;
                }
                resourceHelper.Document = xmldoc;
                // Only the first PreOrder whose Account equals GlobalData.UserId is read; other
                // users' entries are skipped.
                XmlNodeList nodes = resourceHelper.GetXmlNodeList(xpathLoad);
                foreach (XmlNode xNode in nodes)
                {
                    // Every PreOrder checked before the match needs an Account attribute; one
                    // without it throws, and the load ends through the catch below.
                    if (xNode.Attributes[strAccount].Value == GlobalData.UserId)
                    {
                        // Each child of the user's node is one usage group and each grandchild one
                        // order. Both levels are read by position, whatever their element names
                        // are.
                        foreach (XmlNode xFunc in xNode.ChildNodes)
                        {
                            string name = xFunc.Attributes[strApply].Value;
                            ObservableCollection<HangPreBuyModel> lstModel = new ObservableCollection<HangPreBuyModel>();
                            foreach (XmlNode xNodeItem in xFunc.ChildNodes)
                            {
                                HangPreBuyModel model = new HangPreBuyModel();
                                // Every attribute except JQNum must be present, or a
                                // NullReferenceException ends the load. Values are parsed with the
                                // current culture, matching the ToString calls in SavePreXml;
                                // Convert.ToBoolean accepts the True and False text that
                                // bool.ToString writes.
                                model.IsNoName = Convert.ToBoolean(xNodeItem.Attributes[strIsNoName].Value);
                                model.StockCode = xNodeItem.Attributes[strStockCode].Value;
                                model.StockName = xNodeItem.Attributes[strStockName].Value;
                                model.TradeAccount = xNodeItem.Attributes[strTradeAccount].Value;
                                model.OrderAmount = Convert.ToInt32(xNodeItem.Attributes[strAmount].Value);
                                model.OrderPrice = Convert.ToDecimal(xNodeItem.Attributes[strPrice].Value);
                                model.JqNoInfo = Convert.ToString(xNodeItem.Attributes[strjqNo].Value);
                                // JQNum is optional, so orders lacking it still load; JqNumInfo
                                // then keeps the model's default value.
                                if (xNodeItem.Attributes[strjqNum] != null)
                                {
                                    model.JqNumInfo = Convert.ToString(xNodeItem.Attributes[strjqNum].Value);
                                }
                                model.MarkOrTransfer = xNodeItem.Attributes[strMarkOrTransfer].Value;
                                lstModel.Add(model);
                            }
                            // A second group with the same Apply value makes Dictionary.Add throw,
                            // which ends the load through the catch while the earlier groups stay
                            // in the dictionary.
                            lstPreEntrust.Add(name, lstModel);
                        }
                        // Stopping at the first matching user means several PreOrder nodes for one
                        // account are never merged.
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged; the dictionary keeps whatever was added before the
                // exception.
                UcfContext.LogError(ex.ToString());
            }
        }
        /// <summary>
        /// 保存
        /// </summary>
        public static void SavePreXml()
        {
            // Nothing is written without a logged-in user, because the user ID is the key of the
            // PreOrder node.
            if (string.IsNullOrEmpty(GlobalData.UserId))
            {
                return;
            }

            // The file is read again and changed in memory, then the whole document is re-encoded
            // and overwrites the same relative path under the application base directory. If it
            // cannot be read, nothing is saved.
            XmlDocument xmldoc = DESCryptoService.GetDocument(pathLoad);
            if (xmldoc == null)
            {
                return;
            }
            try
            {
                // Three cases follow: the user already has a PreOrder node, whose contents are
                // replaced; PreOrders exists without one, so a new node is appended; or PreOrders
                // is missing, so it is created under OperatorList.
                XmlNode xPreNode = xmldoc.SelectSingleNode(xpathSave);

                if (xPreNode != null)
                {
                    #region 修改当前登录用户的委托
                    foreach (XmlNode node in xPreNode.ChildNodes)
                    {
                        // Children of PreOrders are matched on Account; a child without that
                        // attribute throws, and the save is abandoned through the catch.
                        if (node.Attributes[strAccount].Value == GlobalData.UserId)
                        {
                            //先清空子节点
                            for (int i = 0; i < node.ChildNodes.Count; i--, i++)
                            {
                                node.ChildNodes[i].ParentNode.RemoveChild(node.ChildNodes[i]);
                            }
                            // Removing the first child until none remain empties the node before
                            // it is rebuilt. The saved groups then match the current dictionary
                            // exactly, and groups no longer in it are dropped.
                            while (node.ChildNodes.Count > 0)
                            {
                                node.RemoveChild(node.ChildNodes[0]);
                            }
                            foreach (var item in lstPreEntrust)
                            {
                                // The element names Orders and Order are what gets written, but
                                // LoadPreXml reads these levels by position, so the nesting
                                // matters more than the names.
                                XmlElement xFuncNode = xmldoc.CreateElement("Orders");
                                xFuncNode.SetAttribute(strApply, item.Key);
                                foreach (var itemModel in item.Value)
                                {
                                    XmlElement xOrderNode = xmldoc.CreateElement("Order");
                                    xOrderNode.SetAttribute(strStockCode, itemModel.StockCode);
                                    xOrderNode.SetAttribute(strStockName, itemModel.StockName);
                                    xOrderNode.SetAttribute(strIsNoName, itemModel.IsNoName.ToString());
                                    xOrderNode.SetAttribute(strTradeAccount, itemModel.TradeAccount);
                                    xOrderNode.SetAttribute(strPrice, itemModel.OrderPrice.ToString());
                                    xOrderNode.SetAttribute(strAmount, itemModel.OrderAmount.ToString());
                                    // Null JQNo and JQNum values become empty strings, so both
                                    // attributes are always written and reload as empty strings
                                    // rather than null.
                                    xOrderNode.SetAttribute(strjqNo, itemModel.JqNoInfo == null ? string.Empty : itemModel.JqNoInfo.ToString());
                                    xOrderNode.SetAttribute(strjqNum, itemModel.JqNumInfo == null ? string.Empty : itemModel.JqNumInfo.ToString());
                                    xOrderNode.SetAttribute(strMarkOrTransfer, itemModel.MarkOrTransfer);
                                    xFuncNode.AppendChild(xOrderNode);
                                }
                                node.AppendChild(xFuncNode);
                            }
                            string userInfo = DESCryptoService.Encode(xmldoc.InnerXml, !LANVOVIKConfig.IsDevelopMode);
                            System.IO.File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + pathLoad, userInfo, System.Text.Encoding.UTF8);
                            // Returning here keeps the code after the loop, which appends a new
                            // PreOrder, from running for a user who was found.
                            return;
                        }
                    }
                    #endregion

                    #region 未找到当前用户 新增一行
                    // Reached only when no child of PreOrders carries the current user's Account.
                    XmlElement xUserNode = xmldoc.CreateElement("PreOrder");
                    xUserNode.SetAttribute(strAccount, GlobalData.UserId);
                    foreach (var item in lstPreEntrust)
                    {
                        XmlElement xFuncNode = xmldoc.CreateElement("Orders");
                        xFuncNode.SetAttribute(strApply, item.Key);
                        foreach (var itemModel in item.Value)
                        {
                            XmlElement xOrderNode = xmldoc.CreateElement("Order");
                            xOrderNode.SetAttribute(strStockCode, itemModel.StockCode);
                            xOrderNode.SetAttribute(strStockName, itemModel.StockName);
                            xOrderNode.SetAttribute(strIsNoName, itemModel.IsNoName.ToString());
                            xOrderNode.SetAttribute(strTradeAccount, itemModel.TradeAccount);
                            xOrderNode.SetAttribute(strPrice, itemModel.OrderPrice.ToString());
                            xOrderNode.SetAttribute(strAmount, itemModel.OrderAmount.ToString());
                            xOrderNode.SetAttribute(strjqNo, itemModel.JqNoInfo == null ? string.Empty : itemModel.JqNoInfo.ToString());
                            xOrderNode.SetAttribute(strjqNum, itemModel.JqNumInfo == null ? string.Empty : itemModel.JqNumInfo.ToString());
                            xOrderNode.SetAttribute(strMarkOrTransfer, itemModel.MarkOrTransfer);
                            xFuncNode.AppendChild(xOrderNode);
                        }
                        xUserNode.AppendChild(xFuncNode);
                    }
                    xPreNode.AppendChild(xUserNode);
                    string uderInfo = DESCryptoService.Encode(xmldoc.InnerXml, !LANVOVIKConfig.IsDevelopMode);
                    System.IO.File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + pathLoad, uderInfo, System.Text.Encoding.UTF8);
                    #endregion
                }
                else
                {
                    // When PreOrders does not exist it is created under the OperatorList root.
                    // Without that root, AppendChild is called on null, and the resulting
                    // exception is logged with the file left unchanged.
                    XmlNode propertyNode = xmldoc.SelectSingleNode("OperatorList");

                    XmlElement pListNode = xmldoc.CreateElement("PreOrders");
                    XmlElement xUserNode = xmldoc.CreateElement("PreOrder");
                    xUserNode.SetAttribute(strAccount, GlobalData.UserId);
                    foreach (var item in lstPreEntrust)
                    {
                        XmlElement xFuncNode = xmldoc.CreateElement("Orders");
                        xFuncNode.SetAttribute(strApply, item.Key);
                        foreach (var itemModel in item.Value)
                        {
                            XmlElement xOrderNode = xmldoc.CreateElement("Order");
                            xOrderNode.SetAttribute(strStockCode, itemModel.StockCode);
                            xOrderNode.SetAttribute(strStockName, itemModel.StockName);
                            xOrderNode.SetAttribute(strIsNoName, itemModel.IsNoName.ToString());
                            xOrderNode.SetAttribute(strTradeAccount, itemModel.TradeAccount);
                            xOrderNode.SetAttribute(strPrice, itemModel.OrderPrice.ToString());
                            xOrderNode.SetAttribute(strAmount, itemModel.OrderAmount.ToString());
                            xOrderNode.SetAttribute(strjqNo, itemModel.JqNoInfo == null ? string.Empty : itemModel.JqNoInfo.ToString());
                            xOrderNode.SetAttribute(strjqNum, itemModel.JqNumInfo == null ? string.Empty : itemModel.JqNumInfo.ToString());
                            xOrderNode.SetAttribute(strMarkOrTransfer, itemModel.MarkOrTransfer);
                            xFuncNode.AppendChild(xOrderNode);
                        }
                        xUserNode.AppendChild(xFuncNode);
                    }
                    pListNode.AppendChild(xUserNode);
                    propertyNode.AppendChild(pListNode);
                    {
                        string uderInfo = DESCryptoService.Encode(xmldoc.InnerXml, !LANVOVIKConfig.IsDevelopMode);
                        System.IO.File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + pathLoad, uderInfo, System.Text.Encoding.UTF8);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures while building or writing are only logged, so the caller cannot tell
                // whether the save happened.
                UcfContext.LogError(ex.ToString());
            }
        }
        #endregion

        #region

        /// <summary>
        /// Returns the position of the top-level entry that has the ID itself or contains it at any
        /// depth, and sets mi to the matching menu. Example: for top-level menus [A (ID 1), B (ID
        /// 2) with child C (ID 18)], searching 18 returns 1 and sets mi to C. Without a match it
        /// returns -1 and mi is null.
        /// </summary>
        public static int IndexOfParent(List<MenuInfo> dic, int id, out MenuInfo mi)
        {
            // Counts top-level entries only; it is incremented after both checks fail.
            int i = 0;
            foreach (MenuInfo menu in dic)
            {
                if (menu.ID == id)
                {
                    mi = menu;
                    return i;
                }
                // Top-level Children is passed straight to IsInChild, which iterates it, so every
                // top-level menu needs a non-null Children list.
                if (IsInChild(menu.Children, id, out mi))
                {
                    return i;
                }
                i++;
            }
            mi = null;
            return -1;
        }

        /// <summary>
        /// Depth-first search that checks an item before its descendants, so the first match in
        /// document order wins. Children lists below the top level may be null and are skipped.
        /// </summary>
        private static bool IsInChild(List<MenuInfo> dic, int id, out MenuInfo mi)
        {
            foreach (var item in dic)
            {
                if (item.ID == id)
                {
                    mi = item;
                    return true;
                }
                if (item.Children != null)
                {
                    if (IsInChild(item.Children, id, out mi))
                    {
                        return true;
                    }
                }
            }
            mi = null;
            return false;
        }
        #endregion


    }
}

/*
 * Loads a table of T2 function IDs and their parameter values from an XML file into a static tree
 * keyed by function ID, and copies the IDs of known function names into static fields. ReadT2Para
 * must run before the fields or GetT2Para are used: until then every field is 0 and GetT2Para
 * returns an empty list. Loading happens only once per process, because the tree is created before
 * the document is read. GetT2FunctionID reduces large IDs to their last six digits. The other
 * classes hold values read from XML and grid column settings.
 */
using HSUCF.Tools;
using HSUCF.WPF.Core;
using System;
using System.Collections.Generic;
using System.Xml;

namespace COM.XmlOperate
{
    public class T2FuncPara
    {
        /// <summary>
        /// Created by the first ReadT2Para call and never replaced. Each key is the Value attribute
        /// of a FunctionID element and maps to that element's parameters in document order.
        /// </summary>
        private static LeftLeaningRedBlackTree<int, List<T2ParaModel>> t2paraTree;
        /// <summary>
        /// Each field below stays 0 until ReadT2Para finds a FunctionID whose Name matches the
        /// corresponding case label exactly.
        /// </summary>
        public static int QueryHangList;//挂牌大厅查询功能入口
        public static int HangTrade;//挂牌买卖委托功能入口
        public static int QueryWhreceiptToStockAmount;//购买配售查询股份
        public static int QueryInfo;//公告查询功能入口
        public static int FinanceMatchCancel;//撤消约定购回
        public static int QueryFinance;//融资标发布查询功能入口
        public static int SaveFinanceOrder;//融资标发布功能入口
        public static int FinanceMatch;//约定购回功能入口
        public static int FinanceEvaluate;// 可约定购回估值
        public static int SubmitApply;//  挂牌配售
        public static int QueryCanApply;//可申购配售
        public static int QueryGoodInfo;//商品信息查询
        public static int GetMaxEntrust;//获取最大委托数量
        public static int SubmitApplyCancel;// 撤销挂牌
        public static int SubmitCancel;//委托撤单
        public static int SubmitIntime;//场内竞价买卖
        public static int SubmitEntrustFs;//进场竞价并转为挂牌委托
        public static int SubmitEntrust;//进场竞价并转为挂牌委托
        public static int SubmitDeliver;//挂牌匹配确认
        public static int QueryLuck;//摇号排队查询
        public static int QueryMatch;//撮合信息查询
        public static int SubmitRation;//挂牌摇号排队
        public static int QueryHistoryDeal;//成交历史查询
        public static int QueryHistoryOrder;//委托历史查询
        public static int QueryFundsDetail;//资金流水
        public static int HangQueryTodayDeal;//当日成交--买卖界面
        public static int QueryTodayDeal;//当日成交
        public static int QueryTodayOrder;//当日委托
        public static int QueryConfirmAddition;//挂牌升水待确认查询
        public static int QueryDelivery;//挂牌匹配确认
        public static int QueryCancelApply;//撤销挂牌查询
        public static int QueryCancelOrder;//摘牌委托撤单
        public static int QueryAsset;//资金查询
        public static int QueryHold;//持有库存查询
        public static int QueryReceipt;//购买配售查询
        public static int GetBizRole;//客户角色查询
        public static int GetMarketInfo;//系统时间+市场状态查询
        public static int GetNoticeInfoByCode;//通知查询(公告,信息)_通知ID查询
        public static int GetNoticeInfoList;//通知查询(公告,信息)_无通知ID查询
        public static int GetMailInfoList;//站内信_获取消息列表
        public static int GetMailInfoById;//站内信_标记已读
        public static int Login;//登录合规性检查 
        public static int Exit;//用户退出登录
        public static int HeartBeat;//心跳功能
        public static int SubmitTransfer;//仓库转让方案提交
        public static int QueryTransfer;//待转让方案查询

        /// <summary>
        /// IDs above 999999 keep only their last six digits, for example 2331001 % 1000000 =
        /// 331001. IDs up to 999999, including negatives, are returned unchanged.
        /// </summary>
        public static int GetT2FunctionID(int id)
        {
            int t2funid = id;
            if (id > 999999)
            {
                t2funid = id % 1000000;
            }
            return t2funid;
        }
        public static List<string> GetT2Para(int id)
        {
            List<string> lstPara = new List<string>();
            // Before ReadT2Para has run the tree is null, and the result is an empty list rather
            // than null.
            if (t2paraTree == null)
            {
                return lstPara;
            }
            // Any exception from the lookup or the loop is swallowed, so the caller cannot tell a
            // failed lookup from a function with no parameters.
            try
            {
                // Only each parameter's Value is returned, in the order the Parameter elements
                // appeared; Name is dropped.
                foreach (T2ParaModel item in t2paraTree.GetValueForKey(id))
                {
                    lstPara.Add(item.Value);
                }
            }
            catch 
            {
            }
            return lstPara;
        }
        public static void ReadT2Para(string xmlPath)
        {
            // The null check makes loading happen once. Because the tree is assigned before the
            // document is read, a missing or unreadable file leaves an empty tree, and later calls
            // do not retry.
            if (t2paraTree == null)
            {
                t2paraTree = new LeftLeaningRedBlackTree<int, List<T2ParaModel>>(new Comparison<int>((a, b) => a.CompareTo(b)));
                // The path is resolved against the current working directory, not the application
                // base directory, so the result depends on where the process was started.
                XmlDocument xmldoc = DESCryptoService.GetDocument(System.IO.Directory.GetCurrentDirectory() + "\\" + xmlPath);
                if (xmldoc == null)
                {
                    return;
                }
                // GetElementsByTagName finds FunctionID elements at any depth below the root, not
                // only direct children. Each needs Name and Value attributes, and Value must parse
                // as an int; otherwise the exception leaves this method, and the tree stays partly
                // filled for the rest of the process.
                foreach (XmlNode xF in xmldoc.DocumentElement.GetElementsByTagName("FunctionID"))
                {
                    string funcName = xF.Attributes["Name"].Value;
                    int t2funid = Convert.ToInt32(xF.Attributes["Value"].Value);
                    List<T2ParaModel> lstPara = new List<T2ParaModel>();
                    // Parameter elements are also collected at any depth below this FunctionID.
                    foreach (XmlNode xP in ((XmlElement)xF).GetElementsByTagName("Parameter"))
                    {
                        T2ParaModel model = new T2ParaModel();
                        model.Name = xP.Attributes["Name"].Value;
                        model.Value = xP.Attributes["Value"].Value;
                        lstPara.Add(model);
                    }
                    // Every function is stored in the tree, whether or not its name matches a case
                    // below.
                    t2paraTree.Add(t2funid, lstPara);
                    // Copies the ID into the static field with the matching name. An unlisted name
                    // sets no field, and when two elements share a name the later one wins.
                    switch (funcName)
                    {
                        case "Login":
                            Login = t2funid;
                            break;
                        case "Exit":
                            Exit = t2funid;
                            break;
                        case "HeartBeat":
                            HeartBeat = t2funid;
                            break;
                        case "GetNoticeInfoList":
                            GetNoticeInfoList = t2funid;
                            break;
                        case "GetNoticeInfoByCode":
                            GetNoticeInfoByCode = t2funid;
                            break;
                        case "GetMailInfoList":
                            GetMailInfoList = t2funid;
                            break;
                        case "GetMailInfoById":
                            GetMailInfoById = t2funid;
                            break;
                        case "GetMarketInfo":
                            GetMarketInfo = t2funid;
                            break;
                        case "GetBizRole":
                            GetBizRole = t2funid;
                            break;
                        case "QueryReceipt":
                            QueryReceipt = t2funid;
                            break;
                        case "QueryHold":
                            QueryHold = t2funid;
                            break;
                        case "QueryAsset":
                            QueryAsset = t2funid;
                            break;
                        case "QueryCancelOrder":
                            QueryCancelOrder = t2funid;
                            break;
                        case "QueryCancelApply":
                            QueryCancelApply = t2funid;
                            break;
                        case "QueryDelivery":
                            QueryDelivery = t2funid;
                            break;
                        case "QueryConfirmAddition":
                            QueryConfirmAddition = t2funid;
                            break;
                        case "QueryTodayOrder":
                            QueryTodayOrder = t2funid;
                            break;
                        case "QueryTodayDeal":
                            QueryTodayDeal = t2funid;
                            break;
                        case "HangQueryTodayDeal":
                            HangQueryTodayDeal = t2funid;
                            break;
                        case "QueryHistoryDeal":
                            QueryHistoryDeal = t2funid;
                            break;
                        case "QueryHistoryOrder":
                            QueryHistoryOrder = t2funid;
                            break;
                        case "QueryFundsDetail":
                            QueryFundsDetail = t2funid;
                            break;
                        case "SubmitRation":
                            SubmitRation = t2funid;
                            break;
                        case "QueryMatch":
                            QueryMatch = t2funid;
                            break;
                        case "QueryLuck":
                            QueryLuck = t2funid;
                            break;
                        case "SubmitDeliver":
                            SubmitDeliver = t2funid;
                            break;
                        case "SubmitEntrust":
                            SubmitEntrust = t2funid;
                            break;
                        case "SubmitEntrustFs":
                            SubmitEntrustFs = t2funid;
                            break;
                        case "SubmitIntime":
                            SubmitIntime = t2funid;
                            break;
                        case "SubmitCancel":
                            SubmitCancel = t2funid;
                            break;
                        case "SubmitApplyCancel":
                            SubmitApplyCancel = t2funid;
                            break;
                        case "GetMaxEntrust":
                            GetMaxEntrust = t2funid;
                            break;
                        case "QueryCanApply":
                            QueryCanApply = t2funid;
                            break;
                        case "QueryGoodInfo":
                            QueryGoodInfo = t2funid;
                            break;
                        case "SubmitApply":
                            SubmitApply = t2funid;
                            break;
                        case "FinanceEvaluate":
                            FinanceEvaluate = t2funid;
                            break;
                        case "FinanceMatch":
                            FinanceMatch = t2funid;
                            break;
                        case "SaveFinanceOrder":
                            SaveFinanceOrder = t2funid;
                            break;
                        case "QueryFinance":
                            QueryFinance = t2funid;
                            break;
                        case "FinanceMatchCancel":
                            FinanceMatchCancel = t2funid;
                            break;
                        case "QueryInfo":
                            QueryInfo = t2funid;
                            break;
                        case "QueryWhreceiptToStockAmount":
                            QueryWhreceiptToStockAmount = t2funid;
                            break;
                        case "HangTrade":
                            HangTrade = t2funid;
                            break;
                        case "QueryHangList":
                            QueryHangList = t2funid;
                            break;
                        case "QueryTransfer"://待转让方案查询
                            QueryTransfer = t2funid;
                            break;
                        // Matched against the name SumbitTransferMall, not SubmitTransfer; any
                        // other name leaves SubmitTransfer at 0.
                        case "SumbitTransferMall":
                            SubmitTransfer = t2funid;//仓库转让方案提交
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 对应xml一个节点
    /// </summary>
    public class MyColumn
    {
        public string colName;
        public string colValue;
    }

    /// <summary>
    /// 对应xml一个节点
    /// </summary>
    public class T2ParaModel
    {
        /// <summary>
        /// Name and Value come from a Parameter element's attributes; GetT2Para passes on only
        /// Value.
        /// </summary>
        public string Name;
        public string Value;
    }

    /// <summary>
    /// 表格标题对应的键值
    /// </summary>
    public class StockColumns
    {
        /// <summary>
        /// 插件类型
        /// 1=买卖界面，2=查询界面
        /// </summary>
        public int PlugType
        {
            get;
            set;
        }
        /// <summary>
        /// 功能类型
        /// 1=卖出历史，2=买入历史，3=当日成交，4=当日委托，5=撤销挂牌，6=摘牌委托撤单
        /// </summary>
        public int FuncType
        {
            get;
            set;
        }
        public string XmlPath
        {
            get;
            set;
        }
        public string NodePath
        {
            get;
            set;
        }
        public Dictionary<string, string> GridHeader
        {
            get;
            set;
        }
    }
}

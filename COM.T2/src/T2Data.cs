namespace COM.T2
{
    /// <summary>
    /// T2数据
    /// </summary>
    public class T2Data
    {
        /// <summary>
        /// Static, mutable and without an initializer: it stays null until some code assigns it,
        /// and all callers share the same value.
        /// </summary>
        public static string otcexchTypeStr;

        /// <summary>
        /// 市场代码
        /// </summary>
        public const string ExchangeID = "0";

        /// <summary>
        /// 业务类型
        /// </summary>
        public const string BizType = "pcClient";

        /// <summary>
        /// 电脑端编号
        /// </summary>
        public const string OpEntrustWay = "7";

        /// <summary>
        /// 可用资金查询
        /// </summary>
        public const string RemarkCanUseBalance = "可用资金查询";

        /// <summary>
        /// 普通委托
        /// </summary>
        public const string RemarkBuy = "普通委托";

        /// <summary>
        /// 发售委托
        /// </summary>
        public const string RemarkBuyfs = "发售委托";
        /// <summary>
        /// 即期委托
        /// </summary>
        public const string RemarkIntime = "即期委托";

        /// <summary>
        /// 委托商品信息查询
        /// </summary>
        public const string RemarkQueryGoodInfo = "委托商品信息查询";

        /// <summary>
        /// 用户最大交易量查询
        /// </summary>
        public const string RemarkQueryInfo = "用户最大交易量查询";

        /// <summary>
        /// 融资评估
        /// </summary>
        public const string RemarkFinanceEvaluate = "融资评估";

        /// <summary>
        /// 融资匹配
        /// </summary>
        public const string RemarkFinanceMatch = "融资匹配";
        /// <summary>
        /// 融资下单
        /// </summary>
        public const string RemarkSaveFinanceOrder = "融资下单";

        /// <summary>
        /// 申购操作
        /// </summary>
        public const string RamrkApply = "申购操作";

        /// <summary>
        /// 市场查询
        /// </summary>
        public const string RemarkCanApply = "市场查询";

        /// <summary>
        /// 撤单操作
        /// </summary>
        public const string RemarkCancel = "撤单操作";     


        /// <summary>
        /// 撤单查询
        /// </summary>
        public const string RemarkQueryCancel = "撤单查询";

        /// <summary>
        /// 申购撤单操作
        /// </summary>
        public const string RamrkCancelApply = "申购撤单操作";


        /// <summary>
        /// 申购撤单查询
        /// </summary>
        public const string RemarkQueryCancelApply = "申购撤单查询";

        /// <summary>
        /// 确认增发配售操作
        /// </summary>
        public const string RemarkSubmitRation = "确认增发配售操作";

        /// <summary>
        /// 增发配售查询
        /// </summary>
        public const string RemarkRation = "增发配售查询";
        /// <summary>
        /// 交收操作
        /// </summary>
        public const string RamrkDelivery = "交收操作";

        /// <summary>
        /// 持仓查询
        /// </summary>
        public const string RemarkHold = "持仓查询";

        /// <summary>
        /// 资金查询
        /// </summary>
        public const string RemarkAsset = "资金查询";

        /// <summary>
        /// 当日委托查询
        /// </summary>
        public const string RemarkTodayEntrust = "当日委托查询";

        /// <summary>
        /// 当日成交查询
        /// </summary>
        public const string RemarkTodayDeal = "当日成交查询";

        /// <summary>
        /// 历史委托查询
        /// </summary>
        public const string RemarkHistoryEntrust = "历史委托查询";

        /// <summary>
        /// 历史成交查询
        /// </summary>
        public const string RemarkHistoryDeal = "历史成交查询";

        /// <summary>
        /// 商品配号查询
        /// </summary>
        public const string RemarkMatch = "商品配号查询";

        /// <summary>
        /// 中签查询
        /// </summary>
        public const string RemarkLuck = "中签查询";

        /// <summary>
        /// 交收查询
        /// </summary>
        public const string RemarkDeliveryQuery = "交收查询";

        /// <summary>
        /// 融资成交信息查询
        /// </summary>
        public const string RemarkQueryFinance = "融资成交信息查询";

        /// <summary>
        /// 仓单查询
        /// </summary>
        public const string RemarkQueryReceipt = "仓单查询";
        /// <summary>
        /// Label for cancelling a financing match, in the same style as the request labels above.
        /// </summary>
        public const string RemarkFinanceMatchCancel = "融资匹配取消";
        /// <summary>
        /// Label for querying the quantity that can be split into shares for a given warehouse
        /// receipt.
        /// </summary>
        public const string RemarkWhreceiptToStockAmount = "根据仓单查询可份额化数量";
        //推送MC主题=需要和服务器主题一致没有订阅权限不会请求
        public const string EntrustStatusInfo = "exchange.uft.report.fs.match"; //委托状态推送
        /// <summary>
        /// This topic is not among the names SubTopic filters, so it is subscribed without a user
        /// filter. The EntrustStatusInfo value above must equal the literal SubTopic compares
        /// against; otherwise the user_id filter is silently dropped.
        /// </summary>
        public const string MarketStatusChange = "exchange.uc.tradegoodsname.sync";//市场状态改变推送

        /// <summary>
        /// Must match the literal in SubTopic that adds the positionAccount filter with
        /// GlobalData.UserId. If either side is renamed, every account's notices are received.
        /// </summary>
        public const string ContractTradeTranState = "EXCH_TRADE_DISCONTINUOUS_NOTICE";//股指非连续交易状态推送
        /// <summary>
        /// 单次查询最大查询数量限制
        /// </summary>
        public static int OnceQueryAmount = 500;

       
    }

    /// <summary>
    /// T2功能号
    /// </summary>
    class T2FunctionID
    {
        /// <summary>
        /// 登录
        /// </summary>
        public static int Login { get { return XmlOperate.T2FuncPara.Login; } }

        /// <summary>
        /// 退出
        /// </summary>
        public static int Exit { get { return XmlOperate.T2FuncPara.Exit; } }

        /// <summary>
        /// 心跳
        /// </summary>
        public static int HeartBeat { get { return XmlOperate.T2FuncPara.HeartBeat; } }

        /// <summary>
        /// 获取公告信息列表
        /// </summary>
        public static int GetNoticeInfoList { get { return XmlOperate.T2FuncPara.GetNoticeInfoList; } }


        /// <summary>
        ///根据公告信息编号获取公告信息
        /// </summary>
        public static int GetNoticeInfoByCode { get { return XmlOperate.T2FuncPara.GetNoticeInfoByCode; } }

        /// <summary>
        /// 抓取邮件列表查询
        /// </summary>
        public static int GetMailInfoList { get { return XmlOperate.T2FuncPara.GetMailInfoList; } }


        /// <summary>
        ///根据邮件编号查询相应的邮件信息
        /// </summary>
        public static int GetMailInfoById { get { return XmlOperate.T2FuncPara.GetMailInfoById; } }

        /// <summary>
        /// 市场信息(集中交易)
        /// </summary>
        public static int GetMarketInfo { get { return XmlOperate.T2FuncPara.GetMarketInfo; } }
        /// <summary>
        /// 委托商品信息
        /// </summary>
        public static int QueryGoodInfo { get { return XmlOperate.T2FuncPara.QueryGoodInfo; } }

        /// <summary>
        /// 用户角色
        /// </summary>
        public static int GetBizRole { get { return XmlOperate.T2FuncPara.GetBizRole; } }
        

    }

 
}

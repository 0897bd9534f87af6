using COM.T2;
using HSUCF.Communication;
using static LANVOVIK.SpotSale.T2.T2Request;

namespace LANVOVIK.SpotSale.T2
{
    /// <summary>
    /// 现货交易T2请求: the queries, entries and revokes of the spot-sale (biz type "19") and listing
    /// ("10") trade. A query returns true when it was sent and answers through its callback; an
    /// entry or revoke waits for the server and gives its reason in result when refused. Dates go
    /// out as the callers write them (yyyyMMdd, yyyy-MM-dd), an index is the first row of a page.
    /// </summary>
    public static class T2Func
    {
        #region 查询

        /// <summary>资金查询</summary>
        public static bool QueryFunds(OnReceivedDataTableDelegate callback)
        {
            return Query(T2FuncCons.QueryAsset, "资金查询", Keys(), Values(), callback);
        }

        /// <summary>持仓查询</summary>
        public static bool QueryHold(string mode, OnReceivedDataTableDelegate callback, int index = 0)
        {
            return QueryPage(T2FuncCons.QueryHold, "持仓查询", Keys("biz_type"), Values(mode), index, callback);
        }

        /// <summary>交收查询</summary>
        public static bool QueryDelivery(string code, string start, string end, string mode, OnReceivedDataTableDelegate callback, int index = 0)
        {
            return QueryPage(T2FuncCons.QueryDelivery, T2Data.RemarkDeliveryQuery, Keys("goods_code", "start_date", "end_date", "biz_type"), Values(code, start, end, mode), index, callback);
        }

        /// <summary>资金流水</summary>
        public static bool QueryFundsDetail(string start, string end, string code, OnReceivedDataTableDelegate callback, int mode)
        {
            return Query(T2FuncCons.QueryFundsDetail, "资金流水", Keys("start_date", "end_date", "goods_code", "biz_type"), Values(start, end, code, mode), callback);
        }

        /// <summary>历史成交; mode is the business ("10" listing unless given).</summary>
        public static bool QueryHistoryDeal(string start, string end, string code, string bs, OnReceivedDataTableDelegate callback, int mode = 10, int index = 0)
        {
            return QueryPage(T2FuncCons.QueryHistoryDeal, "成交历史查询", Keys("start_date", "end_date", "goods_code", "entrust_bs", "biz_type"), Values(start, end, code, bs, mode), index, callback);
        }

        /// <summary>历史委托; mode is the business ("10" listing unless given).</summary>
        public static bool QueryHistoryOrder(string start, string end, string code, string bs, OnReceivedDataTableDelegate callback, int mode = 10, int index = 0)
        {
            return QueryPage(T2FuncCons.QueryHistoryOrder, "委托历史查询", Keys("start_date", "end_date", "goods_code", "entrust_bs", "biz_type"), Values(start, end, code, bs, mode), index, callback);
        }

        /// <summary>中签查询 (dates yyyyMMdd as numbers)</summary>
        public static bool QueryLuck(int start, int end, OnReceivedDataTableDelegate callback)
        {
            return Query(T2FuncCons.QueryLuck, T2Data.RemarkLuck, Keys("start_date", "end_date"), Values(start, end), callback);
        }

        /// <summary>配号查询 (dates yyyyMMdd as numbers)</summary>
        public static bool QueryMatch(int start, int end, OnReceivedDataTableDelegate callback)
        {
            return Query(T2FuncCons.QueryMatch, T2Data.RemarkMatch, Keys("start_date", "end_date"), Values(start, end), callback);
        }

        /// <summary>融资查询</summary>
        public static bool QueryFinance(string start, string end, OnReceivedDataTableDelegate callback)
        {
            return Query(T2FuncCons.QueryFinance, T2Data.RemarkQueryFinance, Keys("start_date", "end_date"), Values(start, end), callback);
        }

        /// <summary>当日成交 of the spot sale</summary>
        public static bool QueryTodayDeal(OnReceivedDataTableDelegate callback)
        {
            return Query(T2FuncCons.QueryTodayDeal, "当日成交", Keys("biz_type"), Values("19"), callback);
        }

        /// <summary>当日委托, narrowed by side ("1", "2") and status when given</summary>
        public static bool QueryTodayOrder(string mode, OnReceivedDataTableDelegate callback, int index, string bs, string state)
        {
            return QueryPage(T2FuncCons.QueryTodayOrder, "当日委托", Keys("biz_type", "entrust_bs", "entrust_status"), Values(mode, bs, state), index, callback);
        }

        /// <summary>可撤委托: the open orders</summary>
        public static bool QueryCanRevoke(OnReceivedDataTableDelegate callback, int index, string mode)
        {
            return QueryPage(T2FuncCons.QueryCancelOrder, "可撤委托查询", Keys("biz_type"), Values(mode), index, callback);
        }

        /// <summary>用户最大交易量查询: enable_balance, enable_buy, enable_sell</summary>
        public static bool QueryInfo(string account, string mode, string code, decimal price, OnReceivedDataTableDelegate callback)
        {
            return Query(T2FuncCons.QueryInfo, "用户最大交易量查询", Keys("trade_account", "biz_type", "goods_code", "entrust_price"), Values(account, mode, code, Fen(price)), callback);
        }

        /// <summary>最大委托数量: enable_buy_h, enable_sell_h</summary>
        public static bool GetMaxEntrust(string account, string code, decimal price, OnReceivedDataTableDelegate callback, string mode)
        {
            return Query(T2FuncCons.GetMaxEntrust, "获取最大委托数量", Keys("trade_account", "goods_code", "entrust_price", "biz_type"), Values(account, code, Fen(price), mode), callback);
        }

        /// <summary>商品交易参数: price step, limit prices, least amount, trade unit</summary>
        public static bool GetGoodsInfo(string code, OnReceivedDataTableDelegate callback)
        {
            return Query(T2FuncCons.QueryCanApply, "商品交易参数查询", Keys("goods_code"), Values(code), callback);
        }

        /// <summary>The user's trade accounts for a goods</summary>
        public static bool GetGoodsAccount(string code, OnReceivedDataTableDelegate callback)
        {
            return T2Operate.GetGoodsAccount(code, callback);
        }

        #endregion

        #region 委托和撤单

        /// <summary>委托撤单</summary>
        public static bool SubmitRevoke(string account, string entrustNo, out string result, string code)
        {
            return Submit(T2FuncCons.SubmitCancel, "委托撤单", Keys("trade_account", "entrust_no", "goods_code"), Values(account, entrustNo, code), out result, out _);
        }

        /// <summary>撤销挂牌</summary>
        public static bool HangSubmitRevoke(string account, string entrustNo, out string result, string code)
        {
            return Submit(T2FuncCons.SubmitApplyCancel, "撤销挂牌", Keys("trade_account", "entrust_no", "goods_code"), Values(account, entrustNo, code), out result, out _);
        }

        /// <summary>现货委托 (biz type "19")</summary>
        public static bool SubmitEntrust(string account, string code, decimal amount, decimal price, string prop, string way, string bs, out string result)
        {
            return Submit(T2FuncCons.SubmitEntrust, "现货委托", Keys("trade_account", "goods_code", "entrust_amount", "entrust_price", "entrust_prop", "entrust_way", "entrust_bs", "biz_type"),
                Values(account, code, amount, Fen(price), prop, way, bs, "19"), out result, out _);
        }

        #endregion
    }
}

using System;
using System.Data;
using HSUCF.Communication;
using LANVOVIK.SpotSale.T2;
using static LANVOVIK.SpotSale.T2.T2Request;

namespace LANVOVIK.Trade.HangT2
{
    /// <summary>
    /// 挂牌交易T2请求: listing (hang) entry and pick, the listing trade's today deals, and the
    /// transfer plans. Sent as LANVOVIK.SpotSale.T2.T2Func sends.
    /// </summary>
    public static class T2Func
    {
        /// <summary>
        /// 挂牌委托: lists amount at price (biz type "10"); with a target order number, picks that listed
        /// order at its price. The side goes as entrust_bs and as entrust_way ("1" buy, "2" sell), which the
        /// deal rows carry back to today's deals and the deal evidence. entrustNo is the new order's number
        /// (0 when refused).
        /// </summary>
        public static bool SubmitHangEntrust(string account, string code, decimal amount, decimal price, string bs, string prop, string noName, string targetNo, string targetAccount,
            out string result, out int entrustNo)
        {
            DataTable dt;
            bool isOK = Submit(T2FuncCons.HangTrade, "挂牌委托", Keys("trade_account", "goods_code", "entrust_amount", "entrust_price", "entrust_bs", "entrust_prop", "no_name",
                "target_entrust_no", "target_trade_account", "biz_type", "entrust_way"), Values(account, code, amount, Fen(price), bs, prop, noName, targetNo, targetAccount, "10", bs),
                out result, out dt);
            entrustNo = isOK ? Convert.ToInt32(dt.Rows[0]["entrust_no"]) : 0;
            return isOK;
        }

        /// <summary>
        /// 挂牌大厅: the open listings of a goods on one side (bs "1" the listed buys, "2" the listed sells),
        /// best price first; a page from index. Rows: entrust_no, trade_account, user_id, user_name,
        /// entrust_price (hundredths), entrust_amount (what is left), entrust_date, entrust_time.
        /// </summary>
        public static bool QueryHangList(string code, string bs, OnReceivedDataTableDelegate callback, int index)
        {
            return QueryPage(T2FuncCons.QueryHangList, "挂牌大厅查询", Keys("goods_code", "entrust_bs", "biz_type"), Values(code, bs, "10"), index, callback);
        }

        /// <summary>当日成交 of the listing trade, narrowed by side when given</summary>
        public static bool QueryTodayDeal(OnReceivedDataTableDelegate callback, int index, string bs)
        {
            return QueryPage(T2FuncCons.QueryTodayDeal, "当日成交", Keys("biz_type", "entrust_bs"), Values("10", bs), index, callback);
        }

        /// <summary>历史报价方转让流水</summary>
        public static bool QueryHistoryTransfer(string start, string end, OnReceivedDataTableDelegate callback, int index = 0)
        {
            return QueryPage(315433, "历史转让流水", Keys("start_date", "end_date"), Values(start, end), index, callback);
        }

        /// <summary>待转让方案查询</summary>
        public static bool QueryTransfer(OnReceivedDataTableDelegate callback, int index)
        {
            return QueryPage(T2FuncCons.QueryTransfer, "待转让方案查询", Keys(), Values(), index, callback);
        }
    }
}

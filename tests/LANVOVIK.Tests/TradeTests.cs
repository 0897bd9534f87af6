using System;
using System.Data;
using System.IO;
using System.Linq;
using COM.T2;
using COM.XmlOperate;
using ExchangeServer;
using HSUCF.Communication;
using HSUCF.WPF.Core;
using Xunit;

namespace LANVOVIK.Tests
{
    /// <summary>
    /// The trade functions of the server replacement, called as 006 sends a request and waits for the
    /// reply (T2Operate.SyncSendT2), with the function ids the program reads from Function.xml.
    /// </summary>
    [Collection("Settings files")]
    public class TradeTests : IDisposable
    {
        private readonly Exchange server;

        public TradeTests()
        {
            server = TestServer.Start();
        }

        public void Dispose()
        {
            UcfContext.T2.Disconnect();
            server.Dispose();
        }

        /// <summary>The reply, or null with the server's reason in error.</summary>
        private static DataTable Send(int functionId, out string error, params string[] keysAndValues)
        {
            T2Exception t2ex = null;
            string info = string.Empty;
            DataTable dt = T2Operate.SyncSendT2(functionId, "test", keysAndValues.Where((k, i) => i % 2 == 0).ToList(), keysAndValues.Where((v, i) => i % 2 == 1).Cast<object>().ToList(), ref t2ex, ref info);
            error = t2ex?.ErrorInfo;
            return dt;
        }

        private static DataTable Send(int functionId, params string[] keysAndValues)
        {
            DataTable dt = Send(functionId, out string error, keysAndValues);
            Assert.True(dt != null, error);
            return dt;
        }

        private static string[] Column(DataTable dt, string column) => dt.Rows.Cast<DataRow>().Select(r => r[column].ToString()).ToArray();

        [Fact]
        public void PickOfAListedOrderDealsForBothUsersAndMovesTheirFundsAndGoods()
        {
            string no = Send(T2FuncPara.HangTrade, "user_id", "10001", "trade_account", "C10001", "goods_code", "CCER0002", "entrust_amount", "500", "entrust_price", "6800",
                "entrust_bs", "2", "biz_type", "10").Rows[0]["entrust_no"].ToString();
            DataTable pick = Send(T2FuncPara.HangTrade, "user_id", "10002", "trade_account", "C10002", "goods_code", "CCER0002", "entrust_amount", "200", "entrust_price", "0",
                "entrust_bs", "1", "target_entrust_no", no, "biz_type", "10");
            Assert.Equal("8", pick.Rows[0]["entrust_status"]);

            DataTable sold = Send(T2FuncPara.QueryTodayDeal, "user_id", "10001", "biz_type", "10");
            DataTable bought = Send(T2FuncPara.QueryTodayDeal, "user_id", "10002", "biz_type", "10");
            Assert.Equal(new[] { "6800|200|2|西南林业" }, sold.Rows.Cast<DataRow>().Select(r => $"{r["business_price"]}|{r["business_amount"]}|{r["entrust_bs"]}|{r["opp_user_name"]}"));
            Assert.Equal(new[] { "6800|200|1|华东能源" }, bought.Rows.Cast<DataRow>().Select(r => $"{r["business_price"]}|{r["business_amount"]}|{r["entrust_bs"]}|{r["opp_user_name"]}"));

            // 1,360,000 dealt, a fee of 408 on each side.
            Assert.Equal("501359592", Send(T2FuncPara.QueryAsset, "user_id", "10001").Rows[0]["current_balance"]);
            Assert.Equal("198639592", Send(T2FuncPara.QueryAsset, "user_id", "10002").Rows[0]["current_balance"]);
            DataRow held = Send(T2FuncPara.QueryHold, "user_id", "10001").Select("goods_code = 'CCER0002'").Single();
            Assert.Equal(new object[] { "1800", "1500", "300" }, new[] { held["current_amount"], held["enable_amount"], held["frozen_amount"] });
            Assert.Equal("700", Send(T2FuncPara.QueryHold, "user_id", "10002").Select("goods_code = 'CCER0002'").Single()["current_amount"]);

            // What is left of the listing can be revoked once.
            Assert.Equal("5", Send(T2FuncPara.SubmitApplyCancel, "user_id", "10001", "trade_account", "C10001", "entrust_no", no).Rows[0]["entrust_status"]);
            Assert.Null(Send(T2FuncPara.SubmitApplyCancel, out string error, "user_id", "10001", "trade_account", "C10001", "entrust_no", no));
            Assert.Equal("当前委托状态不能撤单", error);
            Assert.Equal("1800", Send(T2FuncPara.QueryHold, "user_id", "10001").Select("goods_code = 'CCER0002'").Single()["enable_amount"]);
        }

        [Fact]
        public void CrossingListingDealsWithTheOpenOrdersAtTheirPrice()
        {
            // trader01's listed sells of CCER0001 stand at 52.50 (1000) and 53.00 (500).
            DataTable buy = Send(T2FuncPara.HangTrade, "user_id", "10003", "trade_account", "C10003", "goods_code", "CCER0001", "entrust_amount", "1200", "entrust_price", "5300",
                "entrust_bs", "1", "biz_type", "10");
            Assert.Equal(new object[] { "8", "1200" }, new[] { buy.Rows[0]["entrust_status"], buy.Rows[0]["business_amount"] });

            DataTable deals = Send(T2FuncPara.QueryTodayDeal, "user_id", "10003");
            Assert.Equal(new[] { "5250|1000", "5300|200" }, deals.Rows.Cast<DataRow>().Select(r => $"{r["business_price"]}|{r["business_amount"]}"));
            DataTable open = Send(T2FuncPara.QueryCancelOrder, "user_id", "10001", "biz_type", "10");
            Assert.Equal(new[] { "9|7|200" }, open.Select("goods_code = 'CCER0001'").Select(r => $"{r["entrust_no"]}|{r["entrust_status"]}|{r["business_amount"]}"));

            Assert.Null(Send(T2FuncPara.HangTrade, out string error, "user_id", "10003", "trade_account", "C10003", "goods_code", "CCER0001", "entrust_amount", "100",
                "entrust_price", "6000", "entrust_bs", "1", "biz_type", "10"));
            Assert.Equal("委托价格超出涨跌停范围", error);
        }
    }
}

/*
 * Tests the program's trade-server calls in T2Operate against an in-process Exchange. The
 * constructor starts the server and connects the shared T2 client, and Dispose cancels message
 * subscriptions, disconnects and stops the server. The tests cover login state in GlobalData,
 * menus and boards, custom boards, notice and mail read state, and token staleness across logins
 * with a pushed notice. They also cover password changes and a market status driven by the
 * server's replaceable clock. Every assertion depends on the server's seed accounts and rows.
 */
using System;
using System.Collections.Concurrent;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using COM.Model;
using COM.T2;
using COM.XmlOperate;
using ExchangeServer;
using HSUCF.WPF.Core;
using Xunit;

namespace LANVOVIK.Tests
{
    /// <summary>
    /// COM.T2's trade-server calls against the server replacement, started in-process on a free loopback
    /// port. Each test connects the T2 client as ConnectT2 does once the licence check has passed: the
    /// shipped t2sdk.ini, then the server to use, then Connect.
    /// </summary>
    [Collection("Settings files")]
    public class T2Tests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own server, and changes
        /// such as a new password do not carry over.
        /// </summary>
        private readonly Exchange server;

        public T2Tests()
        {
            server = TestServer.Start();
        }

        public void Dispose()
        {
            // Subscriptions are cancelled before the client disconnects and the server stops, so a
            // subscriber set up in one test is not left registered for the next.
            MCHelper.CancelAllTopic();
            UcfContext.T2.Disconnect();
            server.Dispose();
        }

        /// <summary>
        /// The client id is built as the account plus "pcClient", and the server's message becomes
        /// the assertion text when the login fails.
        /// </summary>
        private static void Login(string account, string password, string code = "")
        {
            string msg = string.Empty;
            Assert.True(T2Operate.CheckLogin("", account, password, code, account + "pcClient", ref msg), msg);
        }

        /// <summary>
        /// Calls ToString on each cell, so the returned array keeps the table's row order.
        /// </summary>
        private static string[] Column(DataTable dt, string column) => dt.Rows.Cast<DataRow>().Select(r => r[column].ToString()).ToArray();

        [Fact]
        public void LoginKeepsTheSessionOrShowsTheServersError()
        {
            string msg = string.Empty;
            // A near-miss password is refused, and the server's error text comes back in msg.
            Assert.False(T2Operate.CheckLogin("", "trader01", "Trade#2024", "", "", ref msg));
            Assert.Equal("账号或密码错误", msg);

            Assert.True(T2Operate.CheckLogin("", "trader01", "Trade#2024a", "", "", ref msg));
            // A successful login leaves msg empty.
            Assert.Equal(string.Empty, msg);
            Assert.Equal("10001", GlobalData.UserId);
            Assert.Equal("trader01", GlobalData.Account);
            Assert.Equal("华东能源贸易有限公司", GlobalData.UserFullName);
            // Both the session and the token the server hands out are 32 characters long.
            Assert.Equal(32, GlobalData.Session.Length);
            Assert.Equal(32, GlobalData.Token.Length);
            Assert.Equal(eUserStatus.STATUS_NORMAL, GlobalData.UserStatus);
            Assert.Equal("N", GlobalData.isFirstLogin);
            Assert.Equal("trader01", UcfContext.UserName);
        }

        [Fact]
        public void MenusAndBoardsComeAfterTheLogin()
        {
            Login("trader01", "Trade#2024a");

            DataTable menus = T2Operate.GetMenuList();
            // DataTable.Select with a filter returns the matching rows in table order, and LINQ's
            // Select then maps each row to its name.
            Assert.Equal(new[] { "现货交易", "交易查询" }, menus.Select("group_type = '1'").Select(r => r["biz_group_name"].ToString()));
            Assert.Equal(new[] { "hangBuy", "hangSell", "pickTrade" }, menus.Select("parent_id = '1'").Select(r => r["biz_group_code"].ToString()));
            Assert.Equal(new[] { "风电", "林业与光伏" }, Column(T2Operate.QuerySysBoardList(), "plate_name"));
            Assert.Equal(new[] { "CCER0002", "CCER0003" }, Column(T2Operate.QuerySysBoardStockList("SB02"), "goods_code"));
            Assert.Equal(new[] { "我的自选" }, Column(T2Operate.QueryUserBoardList(GlobalData.UserId), "plate_name"));
            Assert.Equal(new[] { "CCER0001" }, Column(T2Operate.QueryUserBoardStockList(GlobalData.UserId, "U1"), "goods_code"));
        }

        [Fact]
        public void CustomBoardIsAddedRenamedFilledAndRemoved()
        {
            Login("trader01", "Trade#2024a");
            string user = GlobalData.UserId;
            string error;

            // Returns the new board's id, or an empty string with the server's text in error when
            // the call fails.
            string id = T2Operate.AddUserCustomBoard(user, GlobalData.RootUserId, "风电关注", 2, out error);
            Assert.NotEqual(string.Empty, id);
            // A second board with the same name is refused whatever the last argument is.
            Assert.Equal(string.Empty, T2Operate.AddUserCustomBoard(user, GlobalData.RootUserId, "风电关注", 3, out error));
            Assert.Equal("板块名称已存在", error);

            Assert.True(T2Operate.RenameUserCustomBoard(user, id, "风电精选", out error));
            Assert.True(T2Operate.AddStockUserCustomBoard(user, id, "风电精选", "CCER0004", "内蒙风电减排量2019", 1, out error));
            Assert.False(T2Operate.AddStockUserCustomBoard(user, id, "风电精选", "CCER9999", "", 2, out error));
            Assert.Equal("商品不存在", error);
            // The board is found by its id, but its stock list is queried by plate_code.
            DataRow board = T2Operate.QueryUserBoardList(user).Select("id = '" + id + "'").Single();
            Assert.Equal("风电精选", board["plate_name"]);
            Assert.Equal(new[] { "CCER0004" }, Column(T2Operate.QueryUserBoardStockList(user, board["plate_code"].ToString()), "goods_code"));

            Assert.True(T2Operate.RemoveUserCustomBoard(user, id, out error));
            // A second removal of the same board fails and sets error.
            Assert.False(T2Operate.RemoveUserCustomBoard(user, id, out error));
            Assert.Equal("板块不存在", error);
            Assert.Equal(new[] { "我的自选" }, Column(T2Operate.QueryUserBoardList(user), "plate_name"));
        }

        [Fact]
        public void NoticesAndMailCountAsUnreadUntilOpened()
        {
            Login("trader01", "Trade#2024a");
            Assert.Equal(new[] { "N20240301", "N20240102" }, Column(T2Operate.GetNotice("", "", "2", "", 10, 1, "1"), "notice_code"));

            DataTable ticker = null;
            ManualResetEvent answered = new ManualResetEvent(false);
            // The rows arrive through the callback rather than the return value, so the test waits
            // on the event for up to 5000 ms before reading ticker.
            Assert.True(T2Operate.GetNoticeInfoList("", "", "1", "", (msg, dt) => { ticker = dt; answered.Set(); }, 10, 1, "1"));
            Assert.True(answered.WaitOne(5000));
            Assert.Equal(new[] { "X20240315" }, Column(ticker, "notice_code"));

            Assert.True(T2Operate.IsExistUnreadNotice("", ""));
            // Opening each notice by its code marks it read, and once all three are opened no
            // unread notice is left.
            foreach (string code in new[] { "N20240102", "N20240301", "X20240315" })
                Assert.Equal(code, T2Operate.GetNotice(code).NoticeCode);
            Assert.False(T2Operate.IsExistUnreadNotice("", ""));

            Assert.True(T2Operate.IsExistUnreadMsg("", ""));
            // Reading mail "2" is enough to clear the unread-mail flag.
            Assert.True(T2Operate.ReadMailInfo("2"));
            Assert.False(T2Operate.IsExistUnreadMsg("", ""));
        }

        [Fact]
        public void ALaterLoginMakesTheOlderTokenStaleAndTellsTheOlderSession()
        {
            Login("trader01", "Trade#2024a");
            Assert.True(T2Operate.LoginUserHeartBeat());
            Assert.True(T2Operate.RefreshLoginUser());

            DataTable notice = null;
            ManualResetEvent pushed = new ManualResetEvent(false);
            // The subscriber is set up before the second login so that the push about the older
            // session is caught.
            MCHelper.InitMCSubscriber("EXCH_ACCOUC_STATE_NOTICE", (id, data, extra) => { notice = MCHelper.GetPublishedMsg(id, data, extra); pushed.Set(); });
            string olderToken = GlobalData.Token;
            Login("trader01", "Trade#2024a");
            Assert.True(pushed.WaitOne(5000));
            Assert.Equal("10001", notice.Rows[0]["positionAccount"]);
            Assert.Equal("defaultClient", notice.Rows[0]["op_entrust_way"]);

            Assert.True(T2Operate.LoginUserHeartBeat());
            // Putting the first login's token back makes the heartbeat fail, because the later
            // login has replaced it on the server.
            GlobalData.Token = olderToken;
            Assert.False(T2Operate.LoginUserHeartBeat());
        }

        [Fact]
        public void ChangedPasswordHoldsAtTheNextLogin()
        {
            string msg = string.Empty;
            Login("trader01", "Trade#2024a");
            // The forgotten-password window hands on the sealed password the server gave, not the plain one.
            Assert.False(T2Operate.ChangeLoginPwd(GlobalData.UserId, "Trade#2024a", "Carbon#2025x", "password", ref msg));
            Assert.Equal("原密码错误", msg);
            Assert.True(T2Operate.ChangeLoginPwd(GlobalData.UserId, GlobalData.SecretPwd, "Carbon#2025x", "password", ref msg), msg);
            // Once the password is changed, the old password no longer logs in.
            Assert.False(T2Operate.CheckLogin("", "trader01", "Trade#2024a", "", "", ref msg));
            Login("trader01", "Carbon#2025x");

            // A first login changes the password in the change-password window before trading.
            Login("trader02", "Trade#2024b");
            // The seed marks trader02 as a first login.
            Assert.Equal("Y", GlobalData.isFirstLogin);
            // ChangePayPwd takes no user id and acts on the logged-in user, trader02, as the
            // following login with the new password shows.
            Assert.False(T2Operate.ChangePayPwd("Trade#2024", "Forest#2025y", "password", ref msg));
            Assert.Equal("原密码错误", msg);
            Assert.True(T2Operate.ChangePayPwd("Trade#2024b", "Forest#2025y", "password", ref msg), msg);
            Login("trader02", "Forest#2025y");
            Assert.Equal("N", GlobalData.isFirstLogin);
        }

        [Fact]
        public void MarketStatusFollowsTheClockAndIsPushedWhenItChanges()
        {
            // The status comes from the server's replaceable clock rather than the real time.
            server.Clock = () => new DateTime(2024, 3, 6, 10, 0, 0);
            Assert.Equal(1, T2Operate.GetMarketStatus());
            Assert.True(T2Operate.GetTradeTimeList());
            Assert.Equal(new[] { 930, 1300 }, GlobalData.TradeGroup.Select(s => s.OpenTime));
            Assert.Equal(new[] { 690, 900 }, GlobalData.TradeGroup.Select(s => s.CloseMin));

            BlockingCollection<string> modes = new BlockingCollection<string>();
            // Pushes come in on the subscriber's thread, so each trade_mode is queued in a
            // BlockingCollection for the test thread.
            MCHelper.InitMCSubscriber("exchange.uc.tradegoodsname.sync", (id, data, extra) => modes.Add(MCHelper.GetPublishedMsg(id, data, extra).Rows[0]["trade_mode"].ToString()));
            server.Clock = () => new DateTime(2024, 3, 6, 12, 0, 0);
            Assert.Equal(2, T2Operate.GetMarketStatus());
            string mode;
            // Skips earlier modes until "2" arrives; on a 5000 ms timeout TryTake returns false
            // and sets mode to null, so the assertion fails.
            while (modes.TryTake(out mode, 5000) && mode != "2")
            {
            }
            Assert.Equal("2", mode);
        }
    }
}

/*
 * Tests the trade entry form's check order and focus, its clearing rules, the submit pipeline,
 * quick amounts and grid batch selection. Form subclasses the entry view model and records which
 * checks ran, which Focus properties turned true and which thread SendEntrust ran on. It sets Done
 * when the busy state ends. Its price and amount checks are simple local rules, while the code and
 * account checks defer to the base class. Several tests load the settings and then edit the "Hang"
 * flags to choose the clearing and confirmation behaviour.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using COM.Model;
using COM.TradeCore;
using COM.TradeCore.DatagridCore;
using COM.XmlOperate;
using Xunit;

namespace LANVOVIK.Tests
{
    /// <summary>
    /// COM.TradeCore's entry form, checks, order pipeline and batch selection. Under Mono the WPF types come from the
    /// test-only shim (tests/WpfShim), whose message box answers with MessageBox.Result. The pipeline runs
    /// here with the result box off (PickupTests reads that box).
    /// </summary>
    [Collection("Settings files")]
    public class TradeCoreTests
    {
        /// <summary>A form with the price and amount rules of the entry screens (price above 0, amount up to the maximum).</summary>
        private class Form : AsyncXHTYEntrustViewModel
        {
            /// <summary>
            /// Check names in the order the checks were called.
            /// </summary>
            public readonly List<string> Checked = new List<string>();
            public readonly List<string> Focused = new List<string>();
            /// <summary>
            /// The threads SendEntrust ran on, one entry per send.
            /// </summary>
            public readonly List<Thread> SentOn = new List<Thread>();
            public readonly ManualResetEventSlim Done = new ManualResetEventSlim();

            public Form()
            {
                this.PropertyChanged += (s, e) =>
                {
                    // The event carries only the property name, so the value is read through
                    // reflection, and only a change to true is recorded.
                    if (e.PropertyName.StartsWith("Focus") && (bool)GetType().GetProperty(e.PropertyName).GetValue(this))
                        Focused.Add(e.PropertyName);
                };
            }

            public override bool CheckCode(ref string result)
            {
                Checked.Add("Code");
                return base.CheckCode(ref result);
            }

            public override bool CheckPrice(ref string result)
            {
                Checked.Add("Price");
                result = "price";
                // A price of 0 fails; the message "price" is set whether or not the check passes.
                return Price > 0;
            }

            public override bool CheckAmount(ref string result)
            {
                Checked.Add("Amount");
                result = "amount";
                // An amount equal to the maximum passes (100 <= 100), while 101 fails.
                return Amount <= MaxAmount;
            }

            public override bool CheckTradeAccount(ref string result)
            {
                Checked.Add("Account");
                return base.CheckTradeAccount(ref result);
            }

            public override bool SendEntrust(out string result)
            {
                // Contacts no server; it only records the calling thread and reports success.
                SentOn.Add(Thread.CurrentThread);
                result = string.Empty;
                return true;
            }

            public override void SetBusy(bool isBusy)
            {
                base.SetBusy(isBusy);
                // SetBusy(false) ends the pipeline, which is the point the test waits for through
                // Done.
                if (!isBusy)
                    Done.Set();
            }
        }

        /// <summary>
        /// Gives the generic grid a concrete row type with nothing added.
        /// </summary>
        private class Row : ModelCheckBase
        {
        }

        public TradeCoreTests()
        {
            // Settings files are found relative to the working directory, so it is set to the test
            // output folder first.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            WindowsPaths.LinkShippedFiles();
        }

        private static Form ValidForm()
        {
            // These values pass every check: the price is above 0, the amount equals the maximum
            // and an account is selected.
            return new Form { StockCode = "600001", Price = 10.5m, MaxAmount = 100, Amount = 100, SelectAccount = new TradeAccountModel { UserCode = "1" } };
        }

        [Theory]
        [InlineData("code", "FocusCode", "Code", "请输入商品代码")]
        [InlineData("price", "FocusPrice", "Code,Price", "price")]
        [InlineData("amount", "FocusAmount", "Code,Price,Amount", "amount")]
        [InlineData("account", "FocusAccount", "Code,Price,Amount,Account", "交易账号不存在")]
        public void ValidationStopsAtTheFirstFailingFieldAndFocusesIt(string broken, string focus, string checkedFields, string message)
        {
            Form form = ValidForm();
            // Breaks exactly one field, so the checks before it pass and the later ones never run;
            // for example "amount" sets 101, and Checked reads Code,Price,Amount.
            switch (broken)
            {
                case "code": form.StockCode = string.Empty; break;
                case "price": form.Price = 0; break;
                case "amount": form.Amount = 101; break;
                case "account": form.SelectAccount = null; break;
            }
            string result = string.Empty;

            Assert.False(CheckInputCore.CheckXHTYInput(form, form, ref result));
            Assert.Equal(message, result);
            Assert.Equal(checkedFields, string.Join(",", form.Checked));
            // A failing account check follows the code focus that the three passed checks give.
            Assert.Equal(focus, form.Focused.Last());
            // The focus flag is raised and lowered again, so none stays true afterwards.
            Assert.False(form.FocusCode || form.FocusPrice || form.FocusAmount || form.FocusAccount);
        }

        [Fact]
        public void ValidOrderPassesEveryCheckAndGivesTheCodeFieldFocus()
        {
            Form form = ValidForm();
            string result = string.Empty;

            Assert.True(CheckInputCore.CheckXHTYInput(form, form, ref result));
            Assert.Equal("Code,Price,Amount,Account", string.Join(",", form.Checked));
            // On success only FocusCode is raised, and only once.
            Assert.Equal(new[] { "FocusCode" }, form.Focused);
        }

        [Fact]
        public void FormIsClearedAsTheSettingsSay()
        {
            XmlGlobal.InitialXml();
            Dictionary<string, bool> hang = XmlGlobal.OrdRansact["Hang"];

            // With full clearing on and amount clearing off, ClearData resets the price but keeps
            // the amount.
            hang[TradeSettings.KeyIsClear] = true;
            hang[TradeSettings.KeyIsClearAmount] = false;
            Form form = ValidForm();
            Assert.True(form.IsClearData());
            form.ClearData();
            Assert.Equal(0m, form.Price);
            Assert.Equal(100, form.Amount);

            hang[TradeSettings.KeyIsClear] = false;
            // The reverse settings reset the amount but keep the price.
            hang[TradeSettings.KeyIsClearAmount] = true;
            form = ValidForm();
            Assert.True(form.IsClearData());
            form.ClearData();
            Assert.Equal(10.5m, form.Price);
            Assert.Equal(0, form.Amount);

            hang[TradeSettings.KeyIsClearAmount] = false;
            // With both flags off, IsClearData reports false.
            Assert.False(form.IsClearData());
        }

        [Fact]
        public void SubmitAsksToConfirmThenSendsOnceOnAWorkerAndClearsTheForm()
        {
            XmlGlobal.InitialXml();
            Dictionary<string, bool> hang = XmlGlobal.OrdRansact["Hang"];
            hang[TradeSettings.KeySumbitEntrustInfo] = true;
            hang[TradeSettings.KeyDisplayResult] = false;
            hang[TradeSettings.KeyIsClear] = true;
            hang[TradeSettings.KeyIsClearAmount] = false;
            if (Application.Current == null)
                new Application();
            // Result is a static property of the shim's MessageBox and is set through reflection.
            var answer = typeof(MessageBox).GetProperty("Result");
            Form form = ValidForm();

            try
            {
                // Answering No to the confirmation sends nothing.
                answer.SetValue(null, MessageBoxResult.No);
                form.SubmitTradeCmd.Execute(null);
                Assert.Empty(form.SentOn);

                // The confirmation's default button (Yes).
                answer.SetValue(null, null);
                form.SubmitTradeCmd.Execute(null);
                // Waits up to 5000 ms for the pipeline to finish.
                Assert.True(form.Done.Wait(5000));
            }
            finally
            {
                // Reset so that later tests get the box's default answer.
                answer.SetValue(null, null);
            }
            Assert.Single(form.SentOn);
            // The send ran on a worker thread, not the thread that executed the command.
            Assert.NotSame(Thread.CurrentThread, form.SentOn[0]);
            Assert.Equal(0m, form.Price);
            Assert.Equal(100, form.Amount);
            Assert.False(LoadingHelper.IsBusy);
        }

        /// <summary>
        /// The argument is a divisor of MaxAmount: with 1000, "4" gives 250, "0" leaves the amount
        /// unchanged and "1" gives the whole maximum.
        /// </summary>
        [Fact]
        public void QuickAmountTakesItsShareOfTheMaximum()
        {
            Form form = new Form { MaxAmount = 1000 };

            form.QuickAmountCmd.Execute("4");
            Assert.Equal(250, form.Amount);
            form.QuickAmountCmd.Execute("0");
            Assert.Equal(250, form.Amount);
            form.QuickAmountCmd.Execute("1");
            Assert.Equal(1000, form.Amount);
        }

        [Fact]
        public void BatchSelectClearsChecksAllOrInvertsEachRow()
        {
            var grid = new DatagridCheckedBase<Row> { LstData = Enumerable.Range(0, 5).Select(i => new Row { IsChecked = i < 2 }).ToList() };

            // The argument 10 inverts every row, so the two checked rows clear and the other three
            // become checked.
            grid.CmdSelect.Execute(10);
            Assert.Equal(new[] { false, false, true, true, true }, grid.LstData.Select(r => r.IsChecked));
            grid.CmdSelect.Execute(1);
            Assert.All(grid.LstData, r => Assert.True(r.IsChecked));
            grid.CmdSelect.Execute(0);
            Assert.All(grid.LstData, r => Assert.False(r.IsChecked));
        }
    }
}

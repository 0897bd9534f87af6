/*
 * Reads the shipped configuration through the program's static readers and checks concrete values.
 * These cover the function ids and their key lists, a grid's reply-column mapping and the row
 * readers' fallbacks, and the trade dictionary. They also cover the settings InitialXml fills, the
 * login window's language and theme, and the display texts. The constructor runs before each test:
 * it sets the working folder to the output folder and links the shipped files, so the
 * Windows-style relative paths resolve under Mono. Each test loads what it reads itself, since the
 * readers keep their results in statics.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using COM.Model;
using COM.XmlOperate;
using HSUCF.Tools;
using Xunit;

namespace LANVOVIK.Tests
{
    /// <summary>
    /// The shipped settings files (LANVOVIK's Config, copied to the test output) read through COM.XmlOperate's readers.
    /// </summary>
    [Collection("Settings files")]
    public class XmlSettingsTests
    {
        public XmlSettingsTests()
        {
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            WindowsPaths.LinkShippedFiles();
        }

        [Fact]
        public void FunctionTableGivesEveryNamedIdAndItsKeys()
        {
            // This backslash path is written the way the program writes it; on Linux it resolves
            // only through the links made in the constructor.
            T2FuncPara.ReadT2Para(@"Config\sys\DataConfig\Function.xml");

            Assert.Equal(330242, T2FuncPara.Login);
            Assert.Equal(330228, T2FuncPara.QueryTodayOrder);
            // The file spells this one SumbitTransferMall.
            Assert.Equal(330245, T2FuncPara.SubmitTransfer);
            // Every public static int field of T2FuncPara is treated as a function id filled from
            // the file: there must be 46, none left at 0 and none repeated.
            int[] ids = typeof(T2FuncPara).GetFields(BindingFlags.Public | BindingFlags.Static)
                .Where(f => f.FieldType == typeof(int)).Select(f => (int)f.GetValue(null)).ToArray();
            Assert.Equal(46, ids.Length);
            Assert.DoesNotContain(0, ids);
            Assert.Equal(ids.Length, ids.Distinct().Count());

            // A function with no keys, and an id the file does not have, both give an empty list
            // rather than null.
            Assert.Equal(new[] { "user_id", "user_token" }, T2FuncPara.GetT2Para(T2FuncPara.HeartBeat));
            Assert.Equal(9, T2FuncPara.GetT2Para(T2FuncPara.Login).Count);
            Assert.Empty(T2FuncPara.GetT2Para(T2FuncPara.QueryHold));
            Assert.Empty(T2FuncPara.GetT2Para(12345));
        }

        [Fact]
        public void RowReadersTakeTheReplyColumnsOfTheLayoutAndFallBackOnMissingOrBadValues()
        {
            T2FuncPara.ReadT2Para(@"Config\sys\DataConfig\Function.xml");
            // The holdings grid as LANVOVIK.SpotSale.Pickup's holdings query reads it (ColumnLayout.xml).
            Dictionary<string, string> names = FormatterHelper.GetT2OutParaDic(T2FuncPara.QueryHold, "dgvSpotSaleHold",
                new[] { "ProdCode", "CurAmount", "CanUseAmount", "FreezeAmount", "Index", "NoSuchColumn" });
            // Each requested grid column is a key of the result. A column the layout gives no
            // reply field (Index) and an unknown one both map to an empty string.
            Assert.Equal("goods_code", names["ProdCode"]);
            Assert.Equal("current_amount", names["CurAmount"]);
            Assert.Equal(string.Empty, names["Index"]);
            Assert.Equal(string.Empty, names["NoSuchColumn"]);

            // A reply without frozen_amount, with a bad current_amount.
            DataTable dt = new DataTable();
            dt.Columns.Add("goods_code");
            dt.Columns.Add("current_amount");
            dt.Columns.Add("enable_amount");
            // The row has goods_code, a non-numeric current_amount ("12a") and enable_amount, but
            // no frozen_amount column.
            DataRow row = dt.Rows.Add("CCER0001", "12a", "300");

            Assert.Equal("CCER0001", FormatterHelper.GetColStringValue(dt, row, names["ProdCode"]));
            Assert.Equal(string.Empty, FormatterHelper.GetColStringValue(dt, row, names["Index"]));
            // The decimal reader parses the text. The unparsable "12a" and the missing
            // frozen_amount both give 0.
            Assert.Equal(300m, FormatterHelper.GetColDecimalValue(dt, row, names["CanUseAmount"]));
            Assert.Equal(0m, FormatterHelper.GetColDecimalValue(dt, row, names["CurAmount"]));
            Assert.Equal(0m, FormatterHelper.GetColDecimalValue(dt, row, names["FreezeAmount"]));
            // With no default given, the int reader returns 1 for the bad "12a". With a default of
            // 5, the long reader returns 5 for the missing column. With false as the last
            // argument, both readers return 0 instead of the default.
            Assert.Equal(300, FormatterHelper.GetColIntValue(dt, row, "enable_amount"));
            Assert.Equal(1, FormatterHelper.GetColIntValue(dt, row, "current_amount"));
            Assert.Equal(0, FormatterHelper.GetColIntValue(dt, row, "frozen_amount", 1, false));
            Assert.Equal(5L, FormatterHelper.GetColLongValue(dt, row, "frozen_amount", 5));
            Assert.Equal(0L, FormatterHelper.GetColLongValue(dt, row, "current_amount", 1, false));
        }

        [Fact]
        public void TradeDictionaryLooksUpByNameAndKey()
        {
            // This reader takes a forward-slash path, which resolves on either platform without
            // the links.
            TradeKeyValues.LoadTradeKeyValuesFromXml("Config/sys/DataConfig/TradeDataDictionary.xml");

            Assert.Equal("买入", TradeKeyValues.GetDictionValue("EntrustDirection", "1"));
            Assert.Equal("卖出", TradeKeyValues.GetDictionValue("EntrustDirection", "2"));
            // A key that is not listed under the name gives an empty string, as does a name whose
            // entries lack the key.
            Assert.Equal(string.Empty, TradeKeyValues.GetDictionValue("EntrustDirection", "3"));
            Assert.Equal(string.Empty, TradeKeyValues.GetDictionValue("MarketType", "1"));
        }

        [Fact]
        public void InitialXmlFillsSystemAndUserSettings()
        {
            // Fills GlobalData, XmlGlobal and TradeSettings from the three files named in the
            // comments below.
            XmlGlobal.InitialXml();

            // SystemSettings.xml
            Assert.True(GlobalData.CanNoName);
            Assert.False(GlobalData.IsTradeGetOnePrice);
            Assert.False(GlobalData.ShowZiXun);
            Assert.Empty(XmlGlobal.StatusStockList);
            // UserSettings.xml
            Assert.Equal("15", XmlGlobal.OperateSystem["MarqueeTime"]);
            Assert.False(XmlGlobal.NeverShowWelcome);
            Assert.Equal(Key.F2, TradeSettings.ShortCutBuy);
            Assert.Equal(Key.F4, TradeSettings.ShortCutCancel);
            Assert.Equal(Key.F9, TradeSettings.ShortCutDeal);
            Assert.True(TradeSettings.IsCheckPrice);
            Assert.True(TradeSettings.SumbitEntrustInfo);
            Assert.False(TradeSettings.IsUseKeyboard);
            // DisplayMain.xml
            Assert.Equal("请先选择商品", XmlGlobal.GB_MessageBoxDic["NoStock"]);
        }

        [Fact]
        public void UserSettingsGiveTheLoginWindowItsLanguageAndSkin()
        {
            // As LoginWndNew's constructor reads them, the language without a check.
            HSXmlReader reader = new HSXmlReader { Document = DESCryptoService.GetDocument("Config/user/UserSettings.xml") };
            // The language text goes straight into GetCultureInfo, which throws on an unknown
            // culture name, so the shipped value must be valid.
            Assert.Equal("zh-CN", CultureInfo.GetCultureInfo(reader.GetXmlNode("UserSettings/Language", 0).InnerText).Name);
            Assert.Equal("Dark", reader.GetXmlNode("UserSettings/CurrentTheme", 0).InnerText);
        }

        [Fact]
        public void ContinuousSettingsReadTheHangEntryOrFallBack()
        {
            XmlGlobal.InitialXml();

            // None is in the shipped file: each falls back.
            Assert.True(TradeSettings.IsShowEntrustConfirmInfoOfContinuous);
            Assert.True(TradeSettings.IsResetPriceAfterEntrustOkOfContinuous);
            Assert.False(TradeSettings.IsAdd2HqAfterEntrustOkOfContinuous);

            // These properties are read from the Hang entry each time, so writing it changes them
            // at once. A key that is still absent keeps its fallback, as
            // IsRefreshEnableInfoOfContinuous shows.
            XmlGlobal.OrdRansact["Hang"][TradeSettings.ContinuousKey_IsShowEntrustConfirmInfo] = false;
            XmlGlobal.OrdRansact["Hang"][TradeSettings.ContinuousKey_IsAdd2HqAfterEntrustOk] = true;
            Assert.False(TradeSettings.IsShowEntrustConfirmInfoOfContinuous);
            Assert.True(TradeSettings.IsAdd2HqAfterEntrustOkOfContinuous);
            Assert.True(TradeSettings.IsRefreshEnableInfoOfContinuous);
        }

        [Fact]
        public void DisplayTextsByPathAndKey()
        {
            // Loads the display texts that GetMainContent and GetMainDictionary look up, so it
            // must run first.
            XMLForTxtHelper.SaveMainTxt();

            Assert.Equal("账号或密码错误", XMLForTxtHelper.GetMainContent("MainDisplay/LoginWnd/Display", "LoginFail"));
            // A key missing under an existing path gives an empty string.
            Assert.Equal(string.Empty, XMLForTxtHelper.GetMainContent("MainDisplay/LoginWnd/Display", "NoSuchText"));
            var fiveBuy = XMLForTxtHelper.GetMainDictionary("MainDisplay/MarketUc/H5Connect/FiveBuy/Display");
            // Assert.Equal compares the keys in order, so the dictionary must enumerate them as
            // one to five.
            Assert.Equal(new[] { "1", "2", "3", "4", "5" }, fiveBuy.Keys);
            Assert.Equal("买一", fiveBuy["1"]);
        }
    }
}

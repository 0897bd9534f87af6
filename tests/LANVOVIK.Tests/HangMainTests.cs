using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using System.Xml.Linq;
using COM.Model;
using COM.XmlOperate;
using LANVOVIK.Controls.UIHelp;
using LANVOVIK.Trade.MainViewModel;
using Xunit;

namespace LANVOVIK.Tests
{
    /// <summary>
    /// The listing trade's main view model (LANVOVIK.Trade.MainViewModel), which the trade panel drives: its menu from the shipped
    /// HangMenu.xml, its hot keys and its refresh setting from the shipped user settings. The pages it builds
    /// are WPF pages and are not made here.
    /// </summary>
    [Collection("Settings files")]
    public class HangMainTests
    {
        /// <summary>The menu ids GetPage builds a page for.</summary>
        private static readonly int[] PageIds = { 11, 12, 14, 16, 17, 18, 19, 20, 21, 111, 112, 113, 114, 115, 117, 118, 119 };

        public HangMainTests()
        {
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            WindowsPaths.LinkShippedFiles();
        }

        private static IEnumerable<MenuInfo> All(IEnumerable<MenuInfo> menus)
        {
            return menus.SelectMany(m => new[] { m }.Concat(All(m.Children)));
        }

        [Fact]
        public void MenuFromTheShippedFileHoldsEveryPageId()
        {
            HangMainViewModel vm = new HangMainViewModel();

            List<int> ids = All(vm.LstMenu).Select(m => m.ID).ToList();
            Assert.All(PageIds, id => Assert.Contains(id, ids));
            Assert.Equal(ids.Count, ids.Distinct().Count());
            Assert.Equal(11, vm.GetLatestID());
        }

        [Fact]
        public void QuickKeysOpenTheirPagesAndAnUnboundKeyNone()
        {
            XmlGlobal.InitialXml();
            HangMainViewModel vm = new HangMainViewModel();

            Key[] keys = { TradeSettings.ShortCutBuy, TradeSettings.ShortCutSell, TradeSettings.ShortCutCancel,
                TradeSettings.ShortCutHold, TradeSettings.ShortCutOrder, TradeSettings.ShortCutDeal };
            Assert.Equal(new[] { 11, 12, 14, 111, 112, 113 }, keys.Select(vm.GetQuickKeyId).ToArray());
            Assert.DoesNotContain(Key.Z, keys);
            Assert.Equal(-1, vm.GetQuickKeyId(Key.Z));
        }

        [Fact]
        public void QuickButtonsOpenThePagesOfTheirKeys()
        {
            XmlGlobal.InitialXml();
            HangMainViewModel vm = new HangMainViewModel();

            // TradeMain's quick buttons hand their Tag to ClickbtnFrame as a menu id, which opens the page a menu group holds.
            XDocument xaml = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../EntrustAll/src/View/TradeMain.xaml"));
            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
            int[] tags = new[] { "btnBuy", "btnSell", "btnCancel", "btnHold", "btnOrder", "btnDeal" }
                .Select(name => (int)xaml.Descendants().Single(e => (string)e.Attribute(x + "Name") == name).Attribute("Tag")).ToArray();
            Key[] keys = { TradeSettings.ShortCutBuy, TradeSettings.ShortCutSell, TradeSettings.ShortCutCancel,
                TradeSettings.ShortCutHold, TradeSettings.ShortCutOrder, TradeSettings.ShortCutDeal };
            Assert.Equal(keys.Select(vm.GetQuickKeyId), tags);
            Assert.All(tags, id => Assert.True(UICommerHelp.IndexOfParent(vm.LstMenu, id, out MenuInfo group) > -1));
        }

        [Fact]
        public void RefreshFollowsTheHangSetting()
        {
            XmlGlobal.InitialXml();
            HangMainViewModel vm = new HangMainViewModel();

            XmlGlobal.OrdRansact["Hang"][TradeSettings.KeyIsRefresh] = true;
            Assert.True(vm.IsNeedRefresh());
            XmlGlobal.OrdRansact["Hang"][TradeSettings.KeyIsRefresh] = false;
            Assert.False(vm.IsNeedRefresh());
        }
    }
}

/*
 * Round-trips pre-orders through SpotSaleXmlHelper. A user's buy list is filled, saved twice,
 * loaded back and compared field by field, and then a second user is shown to see none of those
 * orders. The test first sets the working folder and links the shipped files. It then runs the
 * body in a separate domain whose application base ends with a separator, because the helper
 * writes under that base. The shipped UserAccount.xml is read before the run and written back in
 * finally, with the user id cleared.
 */
using System;
using System.IO;
using COM.Model;
using COM.Model.TradeModel;
using COM.XmlOperate;
using Xunit;

namespace LANVOVIK.Tests
{
    [Collection("Settings files")]
    public class XmlPreOrderTests
    {
        [Fact]
        public void PreOrdersAreSavedAndLoadedBackPerUser()
        {
            // Relative Config paths resolve against the test output folder, where the links are
            // made.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            WindowsPaths.LinkShippedFiles();
            // The pre-orders are written under the application base ("base + path").
            WindowsPaths.RunWithSeparatedBase("PreOrders", SaveAndLoad);
        }

        /// <summary>
        /// This method runs inside the new domain, so the statics it sets belong to that domain
        /// only.
        /// </summary>
        private static void SaveAndLoad()
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "user", "UserAccount.xml");
            string shipped = File.ReadAllText(file);
            try
            {
                // The saved orders are tied to this id, as the later load under u2 shows.
                GlobalData.UserId = "u1";
                SpotSaleXmlHelper.LoadPreXml();
                var buy = SpotSaleXmlHelper.GetPreLst("PreBuy");
                buy.Add(new HangPreBuyModel { StockCode = "G001", StockName = "铜", IsNoName = true, TradeAccount = "A1", OrderAmount = 5, OrderPrice = 12.5m, JqNoInfo = "J1", MarkOrTransfer = "0" });
                buy.Add(new HangPreBuyModel { StockCode = "G002", StockName = "铝", TradeAccount = "A1", OrderAmount = 1, OrderPrice = 3m, MarkOrTransfer = "1" });
                // The sell list is requested too; it stays empty and is checked empty after
                // reloading.
                SpotSaleXmlHelper.GetPreLst("PreSell");
                SpotSaleXmlHelper.SavePreXml();
                // Saved again with one order left: the user's orders are replaced, not added to.
                buy.RemoveAt(1);
                SpotSaleXmlHelper.SavePreXml();

                SpotSaleXmlHelper.LoadPreXml();
                var loaded = SpotSaleXmlHelper.GetPreLst("PreBuy");
                // Loading builds new lists, so the list held from before the save is not the one
                // returned.
                Assert.NotSame(buy, loaded);
                HangPreBuyModel order = Assert.Single(loaded);
                Assert.Equal("G001", order.StockCode);
                Assert.Equal("铜", order.StockName);
                Assert.True(order.IsNoName);
                Assert.Equal(5, order.OrderAmount);
                Assert.Equal(12.5m, order.OrderPrice);
                Assert.Equal("J1", order.JqNoInfo);
                Assert.Empty(SpotSaleXmlHelper.GetPreLst("PreSell"));

                // Another user id loads no buy orders: the saved ones belong to u1 only.
                GlobalData.UserId = "u2";
                SpotSaleXmlHelper.LoadPreXml();
                Assert.Empty(SpotSaleXmlHelper.GetPreLst("PreBuy"));
            }
            finally
            {
                GlobalData.UserId = null;
                File.WriteAllText(file, shipped);
            }
        }
    }
}

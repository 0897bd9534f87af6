/*
 * Three xUnit facts call the controls' static number check, three converters' Convert with a null
 * target type, parameter or culture as needed, and the quote panel's shared instance fed one
 * snapshot.
 */
using System.Collections.Generic;
using System.Linq;
using Alnonex.Framework.H5Common;
using COM.Model;
using LANVOVIK.Controls;
using LANVOVIK.Controls.Converter;
using LANVOVIK.Controls.Model;
using LANVOVIK.Controls.Dialog.View;
using LANVOVIK.Controls.Rules;
using Xunit;

namespace LANVOVIK.Tests
{
    /// <summary>
    /// LANVOVIK.Controls: the input rules, the pick windows' saved position, the converters, the quote panel.
    /// </summary>
    public class ControlsTests
    {
        [Fact]
        public void NumberRuleTakesOnlyAPointAsDecimalPoint()
        {
            Assert.True(LegalInputHelper.IsNumber("12.5"));
            Assert.True(LegalInputHelper.IsNumber("0.05"));
            Assert.False(LegalInputHelper.IsNumber("12x5"));
            // A comma is refused as a decimal point.
            Assert.False(LegalInputHelper.IsNumber("0,05"));
            Assert.True(LegalInputHelper.IsIpPoint("192."));
            Assert.False(LegalInputHelper.IsIpPoint("1921"));
        }

        [Fact]
        public void ConvertersTellEachSideApart()
        {
            // SpotSellConvert (the query rows' colour by sign) is run through the rows it colours (PickupTests, QueryTests).
            var image = new BtBackgroundConverter();
            Assert.Equal("../../DefIm/Res/heimask_cangdan.png", image.Convert("摘牌考克", null, null, null));
            Assert.Equal("../../DefIm/Res/honmask_huotong.png", image.Convert("挂牌", null, null, null));
            // A null value gets the same image as 挂牌.
            Assert.Equal("../../DefIm/Res/honmask_huotong.png", image.Convert(null, null, null, null));

            var area = new AreaConverter();
            // The third argument is matched against the mode: Up matches 0 but not 1, UpDown
            // matches 1, and a value that is not an AreaMode gives false.
            Assert.Equal(true, area.Convert(AreaMode.Up, null, 0, null));
            Assert.Equal(false, area.Convert(AreaMode.Up, null, 1, null));
            Assert.Equal(true, area.Convert(AreaMode.UpDown, null, 1, null));
            Assert.Equal(false, area.Convert("?", null, 0, null));

            var project = new ProjectConverter();
            // The int 7 counts as a project and 0 does not; the string "7" gets 非项目商品 too, so its
            // text is not read as a number.
            Assert.Equal("项目商品", project.Convert(7, null, null, null));
            Assert.Equal("非项目商品", project.Convert(0, null, null, null));
            Assert.Equal("非项目商品", project.Convert("7", null, null, null));
        }

        [Fact]
        public void QuotePanelShowsTheFiveLevelsOfASnapshot()
        {
            QuotePanelViewModel panel = QuotePanelViewModel.Instance;
            panel.CurStock = new CCERStock { ProdCode = "CCER0001", HqTypeCode = "CTS.SB01" };
            SpotData snapshot = new SpotData
            {
                ProdCode = "CCER0001",
                last = 51.5m,
                vol = 300m,
                bidInfos = new List<BidOfferInfo> { new BidOfferInfo { Price = 51.4m, Amount = 100m }, new BidOfferInfo { Price = 51.3m, Amount = 200m } },
                offerInfos = new List<BidOfferInfo> { new BidOfferInfo { Price = 51.6m, Amount = 50m } }
            };

            // The snapshot has two bids and one offer, yet the panel fills five levels on each
            // side.
            panel.UpdateData(snapshot, true);

            Assert.Equal(new[] { "买1", "买2", "买3", "买4", "买5" }, panel.BuyList.Select(r => r.Title));
            Assert.Equal(new[] { "卖1", "卖2", "卖3", "卖4", "卖5" }, panel.SellList.Select(r => r.Title));
            // Prices and amounts come back as text, and each level the snapshot lacks shows "--".
            Assert.Equal(new[] { "51.4", "51.3", "--", "--", "--" }, panel.BuyList.Select(r => r.LimitPirce));
            Assert.Equal(new[] { "100", "200", "--", "--", "--" }, panel.BuyList.Select(r => r.Amount));
            Assert.Equal(new[] { "51.6", "--", "--", "--", "--" }, panel.SellList.Select(r => r.LimitPirce));
            // LastPx takes the snapshot's last, and BusinessAmount takes its vol.
            Assert.Equal(51.5m, panel.LastPx);
            Assert.Equal(300m, panel.BusinessAmount);
        }
    }
}

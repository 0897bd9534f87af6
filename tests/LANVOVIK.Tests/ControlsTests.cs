using LANVOVIK.Controls.Dialog.View;
using LANVOVIK.Controls.Rules;
using Xunit;

namespace LANVOVIK.Tests
{
    /// <summary>
    /// 017 LANVOVIK.Controls: the input rules, the pick windows' saved position.
    /// </summary>
    public class ControlsTests
    {
        [Fact]
        public void NumberRuleTakesOnlyAPointAsDecimalPoint()
        {
            Assert.True(LegalInputHelper.IsNumber("12.5"));
            Assert.True(LegalInputHelper.IsNumber("0.05"));
            Assert.False(LegalInputHelper.IsNumber("12x5"));
            Assert.False(LegalInputHelper.IsNumber("0,05"));
            Assert.True(LegalInputHelper.IsIpPoint("192."));
            Assert.False(LegalInputHelper.IsIpPoint("1921"));
        }

        [Fact]
        public void PickWindowPositionReadsUnsetUntilSaved()
        {
            // PickBuy/PickSell centre on their owner while WinLeft is -1.
            Assert.Equal(-1, SpotSalePostion.WinLeft);
            Assert.Equal(-1, SpotSalePostion.WinTop);
            SpotSalePostion.WinLeft = 0;
            SpotSalePostion.WinTop = 0;
            Assert.Equal(0, SpotSalePostion.WinLeft);
            SpotSalePostion.WinLeft = SpotSalePostion.WinTop = -1;
        }
    }
}

/*
 * Tests the COM.Utils helpers: building the trade-info log text, converting a DataTable to and
 * from JSON, and string conversions that fall back to a value on bad input.
 */
using System.Collections.Generic;
using System.Data;
using COM.Utils;
using Xunit;

namespace LANVOVIK.Tests
{
    public class UtilsTests
    {
        [Fact]
        public void TradeInfoStrListsKeysAndValues()
        {
            string s = T2Utils.GetTradeInfoStr(100, "Q", new List<string> { "a", "b" }, new List<object> { 1, 2 });
            string nl = System.Environment.NewLine;
            // The keys, then the values, each item followed by "|", on lines after the header,
            // split by Environment.NewLine.
            Assert.Equal("FuncID[100],FuncName[Q]:" + nl + "a|b|" + nl + "1|2|", s);

            string bad = T2Utils.GetTradeInfoStr(7, "X", new List<string> { "a" }, new List<object>());
            // When the key and value counts differ, a message is appended instead of an exception
            // being thrown.
            Assert.EndsWith("Para Length not equal value length", bad);
        }

        [Fact]
        public void JsonRoundTripOfATable()
        {
            var dt = new DataTable();
            dt.Columns.Add("code");
            dt.Columns.Add("price", typeof(decimal));
            dt.Rows.Add("G001", 12.5m);
            string json = dt.ToJson();
            // The decimal column is written as a number without quotes.
            Assert.Equal("[{\"code\":\"G001\",\"price\":12.5}]", json);
            DataTable back = json.FromJson<DataTable>();
            Assert.Equal("G001", back.Rows[0]["code"]);
            Assert.Null(JsonUtils.ToJson(null));
            Assert.Equal("v", JsonUtils.GetJsonValueByCode("{\"k\":\"v\"}", "k"));
        }

        [Fact]
        public void StringConversionsFallBackOnBadInput()
        {
            // Non-numeric text gives -1, and the decimal conversion returns the given fallback.
            Assert.Equal(-1, StringUtils.ConvertString2Int("x1"));
            Assert.Equal(42, StringUtils.ConvertString2Int("42"));
            Assert.Equal(3m, StringUtils.SafeConvertString2Decimal("abc", 3m));
            // Splits only at the first separator; when the separator is the first character, the
            // string comes back whole with an empty second part.
            Assert.Equal(new[] { "a", "b:c" }, StringUtils.SplitFromFirstChar("a:b:c", ':'));
            Assert.Equal(new[] { ":a", "" }, StringUtils.SplitFromFirstChar(":a", ':'));
            Assert.Equal("MTIz", StringUtils.Base64Encode(System.Text.Encoding.UTF8, "123"));
        }
    }
}

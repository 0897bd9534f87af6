using System;
using System.Collections;
using System.Globalization;

namespace Alnonex.Framework.H5Common
{
    /// <summary>
    /// A K-line bar as the chart reads it: named fields (fieldValue, addField, the indexer). A name
    /// not set reads the bar's own value: "open", "high", "low", "close" in price units, "volume"
    /// (business_amount) and "amount" (the turnover); DateTime is the bar's time.
    /// </summary>
    public partial class Kentity
    {
        public Hashtable fieldValue = new Hashtable();

        public void addField(string name, enumFieldType type, object value)
        {
            fieldValue[name] = value;
        }

        public FieldValue this[string name]
        {
            get { return new FieldValue(fieldValue.ContainsKey(name) ? fieldValue[name] : BarValue(name)); }
            set { fieldValue[name] = value?.Value; }
        }

        public FieldValue Value(string name)
        {
            return this[name];
        }

        public DateTime DateTime
        {
            get
            {
                if (fieldValue["DateTime"] is DateTime time)
                    return time;
                DateTime.TryParseExact(date_time.ToString(), "yyyyMMddHHmm", CultureInfo.InvariantCulture, DateTimeStyles.None, out time);
                return time;
            }
        }

        public int CompareTo(DateTime time)
        {
            return DateTime.CompareTo(time);
        }

        private object BarValue(string name)
        {
            switch (name)
            {
                case "open": return new_px / 1000m;
                case "high": return high_px / 1000m;
                case "low": return low_px / 1000m;
                case "close": return close_px / 1000m;
                case "volume": return business_amount;
                case "amount": return business_balance / 100m;
                default: return null;
            }
        }
    }

    /// <summary>The kind of a bar's named field.</summary>
    public enum enumFieldType
    {
        Ft_Date,
        ft_varchar,
        ft_number
    }

    /// <summary>The value of a bar's named field: empty (null or ""), a number, a text or a date.</summary>
    public class FieldValue
    {
        public FieldValue(object value)
        {
            Value = value;
        }

        public object Value { get; }

        public bool IsEmpty => Value == null || Value as string == "";

        public decimal AsMoney()
        {
            return IsEmpty ? 0 : Convert.ToDecimal(Value, CultureInfo.InvariantCulture);
        }

        public string AsString()
        {
            return Convert.ToString(Value, CultureInfo.InvariantCulture) ?? "";
        }

        public override string ToString()
        {
            return AsString();
        }

        public static implicit operator FieldValue(decimal value) => new FieldValue(value);
        public static implicit operator FieldValue(double value) => new FieldValue(value);
        public static implicit operator FieldValue(int value) => new FieldValue(value);
        public static implicit operator FieldValue(string value) => new FieldValue(value);
    }
}

using System.Windows.Input;

namespace COM.Model
{
    /// <summary>
    /// A shortcut key of the trade screens (UserSettings/TradeUI/ShutKeys/ShutKey).
    /// </summary>
    public class TradeKUiKeyModel
    {
        public string Name { get; set; }
        public string Func { get; set; }
        public int ID { get; set; }
        public Key FuncKey { get; set; }
    }
}

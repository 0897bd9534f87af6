using System.Windows.Input;

namespace COM.Model
{
    /// <summary>
    /// A button's hot key: the key, its modifier keys and the text shown for it.
    /// </summary>
    public class HotKeyModel
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public Key HotKey { get; set; }
        public ModifierKeys ModiKeys { get; set; }
    }
}

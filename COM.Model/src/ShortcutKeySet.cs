namespace COM.Model
{
    /// <summary>
    /// A function and the name of its shortcut key (UserSettings/Operatesetting/ShortcutKeys).
    /// </summary>
    public class ShortcutKeySet
    {
        public string FuncName { get; set; }
        public string ShortcutKeyName { get; set; }
    }
}

using System.Collections.Generic;
using System.Windows;

namespace COM.Model
{
    /// <summary>
    /// A menu entry read from the menu files, with its sub-menus.
    /// </summary>
    public partial class MenuInfo
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string IconResourceKey { get; set; }
        public string IndexURL { get; set; }
        public string GroupCode { get; set; }
        public Visibility IsVisible { get; set; }
        public FuncType FuncType { get; set; }
        public List<MenuInfo> Children { get; set; } = new List<MenuInfo>();
    }

    /// <summary>
    /// What a menu entry does when chosen.
    /// </summary>
    public enum FuncType
    {
        OpenURL,
        URL,
        LocalFunc
    }
}

using System.Collections.ObjectModel;
using COM.Model;

namespace COM.XmlOperate
{
    public static partial class XmlGlobal
    {
        /// <summary>The menus of the logged-in user (the server's menu list and the system menus), which the
        /// login fills and the main window's side menu shows.</summary>
        public static ObservableCollection<MenuInfo> SystemMenuList = new ObservableCollection<MenuInfo>();
    }
}

using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using COM.Model;

namespace LANVOVIK.Controls.UIHelp
{
    /// <summary>
    /// Menu helpers of the main window and the trade panel: the group of a menu id, and the button of a
    /// menu id inside a menu's visual tree.
    /// </summary>
    public static class UICommerHelp
    {
        /// <summary>The index of the group whose children hold id (-1 when none), and that group.</summary>
        public static int IndexOfParent(List<MenuInfo> menus, int id, out MenuInfo parent)
        {
            parent = null;
            if (menus == null)
            {
                return -1;
            }
            for (int index = 0; index < menus.Count; index++)
            {
                if (menus[index].Children != null && menus[index].Children.Exists(m => m.ID == id))
                {
                    parent = menus[index];
                    return index;
                }
            }
            return -1;
        }

        /// <summary>The first element of type T below parent whose Tag reads tag, or null.</summary>
        public static T GetChildObjectByTag<T>(DependencyObject parent, string tag) where T : FrameworkElement
        {
            for (int index = 0; index < VisualTreeHelper.GetChildrenCount(parent); index++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, index);
                T element = child as T;
                if (element != null && element.Tag != null && element.Tag.ToString() == tag)
                {
                    return element;
                }
                T found = GetChildObjectByTag<T>(child, tag);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}

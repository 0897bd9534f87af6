using System.Windows;
using System.Windows.Media;

namespace LANVOVIK
{
    /// <summary>
    /// Finds a named element below another in the visual tree.
    /// </summary>
    public static class TreeHelper
    {
        /// <summary>The first descendant of type T with the name (any of type T when the name is empty), or null.</summary>
        public static T FindChild<T>(DependencyObject parent, string childName) where T : DependencyObject
        {
            if (parent == null)
            {
                return null;
            }
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                T found = child as T;
                if (found != null && (string.IsNullOrEmpty(childName) || (child as FrameworkElement)?.Name == childName))
                {
                    return found;
                }
                found = FindChild<T>(child, childName);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}

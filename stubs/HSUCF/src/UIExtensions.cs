// Stand-in for the HSUCF UI helpers (outside code): finding child elements of a given type.
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace HSUCF.Tools.UIExtensions
{
    public static class UIElementExtensions
    {
        /// <summary>The children of type T (all descendants when deep), as a list the caller may change the tree under.</summary>
        public static List<T> FindChildren<T>(this DependencyObject parent, bool deep) where T : DependencyObject
        {
            var found = new List<T>();
            foreach (var child in LogicalTreeHelper.GetChildren(parent).OfType<DependencyObject>())
            {
                if (child is T match)
                    found.Add(match);
                if (deep)
                    found.AddRange(child.FindChildren<T>(true));
            }
            return found;
        }
    }
}

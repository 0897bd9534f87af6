// Test-only stand-in for WPF under Mono, never shipped: the control types of the message center's fields
// (LANVOVIK.Controls MsgCenter), which Mono resolves when the window's class is loaded.
namespace System.Windows.Controls
{
    public class DatePicker : Control
    {
    }

    public class Label : ContentControl
    {
    }

    public class TabControl : Primitives.Selector
    {
    }

    public class DataGrid : Primitives.MultiSelector
    {
    }
}

namespace System.Windows.Controls.Primitives
{
    public class Selector : ItemsControl
    {
        private int selectedIndex = -1;

        /// <summary>The position of the chosen item in ItemsSource, or -1.</summary>
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set { selectedIndex = value; }
        }

        /// <summary>The item of ItemsSource at SelectedIndex, or null.</summary>
        public object SelectedItem
        {
            get
            {
                int i = 0;
                if (ItemsSource != null)
                {
                    foreach (object item in ItemsSource)
                    {
                        if (i++ == selectedIndex)
                        {
                            return item;
                        }
                    }
                }
                return null;
            }
        }
    }

    public class MultiSelector : Selector
    {
    }
}

// Test-only stand-in for WPF under Mono, never shipped: the context menus, menu items and bindings the
// chart view models build, and the application's resources they read.
using System.Collections;
using System.Windows.Input;

namespace System.Windows
{
    /// <summary>
    /// Backs Application.Resources with a Hashtable, so reading a key that was never stored gives
    /// null instead of throwing.
    /// </summary>
    public class ResourceDictionary
    {
        private readonly Hashtable items = new Hashtable();

        /// <summary>The resource under the key; null when there is none.</summary>
        public object this[object key]
        {
            get { return items[key]; }
            set { items[key] = value; }
        }
    }

    public partial class Application
    {
        /// <summary>
        /// Starts non-null, so code that reads the application's resources gets null values rather
        /// than a null reference.
        /// </summary>
        public ResourceDictionary Resources { get; set; } = new ResourceDictionary();
    }

    public partial class FrameworkElement
    {
        /// <summary>Keeps the binding; nothing is bound.</summary>
        public Data.BindingExpressionBase SetBinding(DependencyProperty dp, Data.BindingBase binding)
        {
            // Callers that keep the result get null.
            return null;
        }
    }
}

namespace System.Windows.Data
{
    public abstract class BindingBase
    {
    }

    public class Binding : BindingBase
    {
        public object Source { get; set; }
        public IValueConverter Converter { get; set; }
    }

    public abstract class BindingExpressionBase
    {
    }
}

namespace System.Windows.Controls
{
    public sealed class ItemCollection
    {
        /// <summary>
        /// Add returns the new item's index, and the indexer throws outside 0 to Count-1, as
        /// ArrayList does.
        /// </summary>
        private readonly ArrayList items = new ArrayList();

        public int Count => items.Count;

        public object this[int index] => items[index];

        public int Add(object newItem)
        {
            return items.Add(newItem);
        }

        public void Clear()
        {
            items.Clear();
        }
    }

    public class ItemsControl : Control
    {
        /// <summary>
        /// Items and ItemsSource are kept apart; Selector.SelectedItem walks only ItemsSource.
        /// </summary>
        public ItemCollection Items { get; } = new ItemCollection();
        public IEnumerable ItemsSource { get; set; }
    }

    public class HeaderedItemsControl : ItemsControl
    {
        public object Header { get; set; }
    }

    public class MenuItem : HeaderedItemsControl
    {
        /// <summary>
        /// CommandParameter is registered as a dependency property and set through SetValue, while
        /// Command is a plain property.
        /// </summary>
        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter", typeof(object), typeof(MenuItem));

        public ICommand Command { get; set; }
    }

    public abstract class MenuBase : ItemsControl
    {
    }

    public class ContextMenu : MenuBase
    {
    }
}

// Test-only stand-in for WPF under Mono, never shipped: the application (none until a test makes one,
// as in WPF; no windows are shown) and the message box, which shows nothing and answers at once.
using System.Windows.Threading;

namespace System.Windows
{
    public partial class Application : DispatcherObject
    {
        public Application()
        {
            Current = this;
            // WPF's DispatcherObject makes the thread's dispatcher; Mono's only records the thread.
            Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
        }

        public static Application Current { get; private set; }

        public Window MainWindow { get; set; }

        /// <summary>A window's XAML is not loaded under the tests: its named parts stay null.</summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
        }
    }

    public enum MessageBoxButton
    {
        OK = 0,
        OKCancel = 1,
        YesNoCancel = 3,
        YesNo = 4,
    }

    public enum MessageBoxImage
    {
        None = 0,
        Hand = 16,
        Stop = 16,
        Error = 16,
        Question = 32,
        Exclamation = 48,
        Warning = 48,
        Asterisk = 64,
        Information = 64,
    }

    public enum MessageBoxResult
    {
        None = 0,
        OK = 1,
        Cancel = 2,
        Yes = 6,
        No = 7,
    }

    public sealed class MessageBox
    {
        /// <summary>The answer of every box while set (tests set it by reflection); null: the box's default button.</summary>
        public static MessageBoxResult? Result { get; set; }

        /// <summary>The text of the last box shown (tests read it by reflection).</summary>
        public static string LastText { get; private set; }

        public static MessageBoxResult Show(string messageBoxText)
        {
            return Show(messageBoxText, string.Empty, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.None);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            return Show(messageBoxText, caption, button, MessageBoxImage.None, MessageBoxResult.None);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return Show(messageBoxText, caption, button, icon, MessageBoxResult.None);
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button)
        {
            return Show(messageBoxText, caption, button, MessageBoxImage.None, MessageBoxResult.None);
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult)
        {
            return Show(messageBoxText, caption, button, icon, defaultResult);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult)
        {
            LastText = messageBoxText;
            if (Result.HasValue)
                return Result.Value;
            if (defaultResult != MessageBoxResult.None)
                return defaultResult;
            return button == MessageBoxButton.YesNo || button == MessageBoxButton.YesNoCancel ? MessageBoxResult.Yes : MessageBoxResult.OK;
        }
    }
}

// Stand-in for the HSUCF UI manager and settings of HSUCF.WPF.Controls.Select (outside code):
// theme resources looked up in the program's resources, the blur over the main window, and
// the depth-quote switch (off: no level-2 quotes here).
using System.Windows;
using System.Windows.Media.Effects;

namespace HSUCF.WPF.Controls.Select
{
    public static class THEMECONST
    {
        public const string Key_Font = "Key_Font";
    }

    public static class HsUiManager
    {
        public static ResourceLookup StaticResource { get; } = new ResourceLookup();
        public static MainWindowLook HsMainWin { get; } = new MainWindowLook();

        public class ResourceLookup
        {
            /// <summary>The program's resource of that key, or default when there is none of type T.</summary>
            public T GetResource<T>(string key)
            {
                return Application.Current?.TryFindResource(key) is T value ? value : default(T);
            }
        }

        public class MainWindowLook
        {
            public void EnableBlur(bool enable)
            {
                Window main = Application.Current?.MainWindow;
                if (main != null)
                    main.Effect = enable ? new BlurEffect() : null;
            }
        }
    }

    public static class HsConfiguration
    {
        public static SystemParameter C1SystemParameter { get; } = new SystemParameter();

        public class SystemParameter
        {
            /// <summary>Whether level-2 (depth) quotes are subscribed.</summary>
            public bool DepthSubscribe { get; set; }
        }
    }
}

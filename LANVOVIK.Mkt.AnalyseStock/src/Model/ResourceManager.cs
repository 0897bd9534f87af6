using System.Windows;

namespace LANVOVIK.Mkt.AnalyseStock.Model
{
    /// <summary>The application's resources by key (null when there is none).</summary>
    public class ResourceManager
    {
        private static readonly ResourceManager instance = new ResourceManager();

        public static ResourceManager GetInstance()
        {
            return instance;
        }

        public object Get(string key)
        {
            return Application.Current?.TryFindResource(key);
        }
    }
}

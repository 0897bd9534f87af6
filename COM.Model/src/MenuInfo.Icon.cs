using System.Windows.Media;

namespace COM.Model
{
    /// <summary>The menu's icon, loaded from IconResourceKey when the trade panel shows its menu.</summary>
    public partial class MenuInfo
    {
        public Brush IconResourceImage { get; set; }
    }
}

namespace COM.Model
{
    /// <summary>
    /// One step of the back navigation: the plugin and the panel that were shown.
    /// </summary>
    public class FallBack
    {
        public int PluginId { get; set; }
        public int PanelId { get; set; }
    }
}

// Stand-in for the HSUCF plugin layout store: layouts are kept as files named after the layout
// under the program's Layout folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace HSUCF.WPF.Core
{
    public class LayoutInfo
    {
        public string Name { get; set; }
        public DateTime SaveTime { get; set; }
    }

    public class PluginOperator
    {
        /// <summary>Names of the plugins open now; saving a layout stores them.</summary>
        public List<string> OpenPlugins { get; } = new List<string>();

        public string LayoutFolder => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Layout");

        public List<LayoutInfo> GetLayoutInfos()
        {
            if (!Directory.Exists(LayoutFolder))
                return new List<LayoutInfo>();
            return Directory.GetFiles(LayoutFolder, "*.layout")
                .Select(f => new LayoutInfo { Name = Path.GetFileNameWithoutExtension(f), SaveTime = File.GetLastWriteTime(f) })
                .ToList();
        }

        public IEnumerable<string> SaveLayouts(string name)
        {
            Directory.CreateDirectory(LayoutFolder);
            File.WriteAllLines(Path.Combine(LayoutFolder, name + ".layout"), OpenPlugins);
            return OpenPlugins.ToList();
        }

        /// <summary>Opens the plugins of a saved layout, asking <paramref name="args"/> for each one's arguments.</summary>
        public void OpenLayouts(string name, Func<string, object[]> args)
        {
            string path = Path.Combine(LayoutFolder, name + ".layout");
            OpenPlugins.Clear();
            foreach (string plugin in File.ReadAllLines(path))
            {
                args(plugin);
                OpenPlugins.Add(plugin);
            }
        }
    }
}

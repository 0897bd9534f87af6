using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Alnonex.Framework.H5Common;
using Alnonex.Framework.H5Sdk;
using COM.Model;
using LANVOVIK.Mkt.AnalyseStock.View.Common;

namespace LANVOVIK.Mkt.AnalyseStock.Executer
{
    /// <summary>The analysis module's session: controls and objects kept by name.</summary>
    public static class CurrentApp
    {
        public static Session Session { get; } = new Session();

        public static T GetDynObject<T>(string name) where T : class
        {
            return Session[name] as T;
        }
    }

    public class Session
    {
        private readonly Dictionary<string, object> items = new Dictionary<string, object>();

        /// <summary>The object kept under the name; null when there is none.</summary>
        public object this[string name]
        {
            get { lock (items) return items.TryGetValue(name, out object item) ? item : null; }
            set { lock (items) items[name] = value; }
        }

        public void RegisterControl(string name, object control)
        {
            this[name] = control;
        }

        public T Get<T>(string name) where T : class
        {
            return this[name] as T;
        }

        public T GetDynGoods<T>(string name) where T : class
        {
            return this[name] as T;
        }
    }

    /// <summary>Keeps the objects that carry out the module's events, in the session by name.</summary>
    public class EventExecutor
    {
        public void Register<T>(T executer, string name, bool replace) where T : class
        {
            if (replace || CurrentApp.Session[name] == null)
                CurrentApp.Session[name] = executer;
        }
    }

    /// <summary>Exports the day K-line of a goods to a text file under the export folder.</summary>
    public class ExportFile
    {
        public string Path { get; private set; }

        public void SetData(Stock stock)
        {
            string folder = Config.FilePath.FileDir + Config.FilePath.ResoourseFile;
            Directory.CreateDirectory(folder);
            Path = System.IO.Path.Combine(folder, stock.ProdCode + ".txt");
            RequestFileHelper.RequestExportToFile(Path, stock.ProdCode, Peroid.Peroid_Day, "0", "0", SelfType.SELF_INT);
        }
    }

    /// <summary>A named value the module hands to its listeners.</summary>
    public class ReadInfo
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }

    public static class PropEvaluator
    {
        public static void SetBindingProperty(object target, string name, object value)
        {
            target.GetType().GetProperty(name).SetValue(target, value, null);
        }
    }

    public class FileTools
    {
        public void WriteStrToLocal(string path, string text)
        {
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            File.WriteAllText(path, text, Encoding.UTF8);
        }

        /// <summary>Puts the text in as line row (1 first) of the file, or at its end when it has fewer lines.</summary>
        public void WriteStartRowIndex(string path, int row, string text)
        {
            List<string> lines = File.ReadAllLines(path, Encoding.UTF8).ToList();
            lines.Insert(Math.Min(Math.Max(row - 1, 0), lines.Count), text);
            File.WriteAllLines(path, lines, Encoding.UTF8);
        }
    }

    public static class UtilFuncs
    {
        /// <summary>The text for the clipboard; .NET strings are Unicode already.</summary>
        public static string ConvertString(string text)
        {
            return text;
        }
    }
}

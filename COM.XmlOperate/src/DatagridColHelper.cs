/*
 * Keeps an in-memory tree of datagrid column settings, made of groups that hold named datagrids
 * that hold columns, and converts it to and from XML under UserSettings/DatagridGroup/Group by
 * default. ReadConfigXml rebuilds the tree from an HSXmlReader, UpdataGroup and UpdataDatagridCol
 * change it, and SaveConfigXml rebuilds the target node of an XmlDocument from it; saving the
 * document to disk is left to the caller. At each level lookups take the first item whose name
 * matches. Errors during reading or saving are logged and swallowed, not thrown.
 */
using HSUCF.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace COM.XmlOperate
{
    public class DatagridColHelper
    {
        /// <summary>
        /// UpdataGroup replaces this reference with the caller's list, and ReadConfigXml then
        /// clears and refills that same list, so the caller sees those changes too.
        /// </summary>
        private List<ConfigGroup> lstGroup = new List<ConfigGroup>();
        /// <summary>
        /// 更新所有的列
        /// </summary>
        /// <param name="lstCol"></param>
        public void UpdataDatagridCol(string groupName, string gridName, IList<ConfigCol> lstCol)
        {
            // An unknown group or datagrid name is ignored silently, without creating it; inside a
            // known grid each column is updated or appended by Name.
            ConfigGroup group = lstGroup.FirstOrDefault(a => a.GroupName == groupName);
            if (group == null)
            {
                return;
            }
            ConfigDatagrid datagrid = group.GetDatagrid(gridName);
            if (datagrid == null)
            {
                return;
            }

            foreach (var item in lstCol)
            {
                datagrid.ChangeCol(item);        
            }
        }

        /// <summary>
        /// 更新整个顶层的数据
        /// </summary>
        /// <param name="inlstGroup"></param>
        public void UpdataGroup(List<ConfigGroup> inlstGroup)
        {
            // Stores the list reference itself, without copying it.
            this.lstGroup = inlstGroup;
        }

        private const string xpathHq = "UserSettings/DatagridGroup/Group";
        private const string attrGridName = "Name";
        private const string attrFontFamily = "FontFamily";
        private const string attrWidth = "Width";
        private const string attrVisibility = "Visibility";
        private const string attrHeader = "Header";
        private const string attrBasic = "Basic";
        private const string attrOrder = "Order";
        private const string attrDefaultOrder = "DefaultOrder";
        private const string attrTooltip = "Tooltip";

        public void SaveConfigXml(XmlDocument xmlDoc, string xpath = DatagridColHelper.xpathHq)
        {
            try
            {
                // If the XPath finds no node, SelectSingleNode returns null and the
                // NullReferenceException is caught and logged. RemoveAll on an element also drops
                // its attributes, and an exception raised partway leaves the node only partly
                // rebuilt.
                System.Xml.XmlNode xmlNodes = xmlDoc.SelectSingleNode(xpath);
                xmlNodes.RemoveAll();
                
                foreach (ConfigGroup item in this.lstGroup)
                {
                    // Every level stores its name in the Name attribute, which ReadConfigXml reads
                    // back at the Group, Datagrid and Col levels.
                    XmlElement xmlElement = xmlDoc.CreateElement("Group");
                    xmlElement.SetAttribute(DatagridColHelper.attrGridName, item.GroupName);
                    foreach (ConfigDatagrid datagrid in item.GetDatagrid())
                    {
                        XmlElement xmlElement2 = xmlDoc.CreateElement("Datagrid");
                        xmlElement2.SetAttribute(DatagridColHelper.attrGridName, datagrid.GridName);
                        foreach (ConfigCol col in datagrid.LstCols)
                        {
                            XmlElement xmlElement3 = xmlDoc.CreateElement("Col");
                            xmlElement3.SetAttribute(DatagridColHelper.attrGridName, col.Name);
                            // Numbers and booleans are written with ToString, for example "True"
                            // or "-1"; ReadConfigXml parses them back with Convert, and both use
                            // the current culture.
                            xmlElement3.SetAttribute(DatagridColHelper.attrOrder, col.Order.ToString());
                            xmlElement3.SetAttribute(DatagridColHelper.attrDefaultOrder, col.DefaultOrder.ToString());
                            xmlElement3.SetAttribute(DatagridColHelper.attrFontFamily, col.FontFamily);
                            xmlElement3.SetAttribute(DatagridColHelper.attrBasic, col.Basic.ToString());
                            xmlElement3.SetAttribute(DatagridColHelper.attrHeader, col.Header.ToString());
                            xmlElement3.SetAttribute(DatagridColHelper.attrWidth, col.Width.ToString());
                            xmlElement3.SetAttribute(DatagridColHelper.attrVisibility, col.Vis.ToString());
                            // A null Tooltip is written as an empty attribute.
                            xmlElement3.SetAttribute(DatagridColHelper.attrTooltip, col.Tooltip ?? string.Empty);
                            xmlElement2.AppendChild(xmlElement3);
                        }
                        xmlElement.AppendChild(xmlElement2);
                    }
                    xmlNodes.AppendChild(xmlElement);
                }
            }
            catch (System.Exception ex)
            {
                HSUCF.WPF.Core.UcfContext.LogError(ex.ToString());
            }
        }

        public void ReadConfigXml(HSXmlReader reader, string xpath = DatagridColHelper.xpathHq)
        {
            try
            {
                // The list is cleared first, so after a failure it holds only the groups that were
                // completed before the error.
                this.lstGroup.Clear();
                
                foreach (System.Xml.XmlNode xmlNode in reader.GetXmlNodeList(xpath))
                {
                    ConfigGroup config = new ConfigGroup();
                    config.GroupName = xmlNode.Attributes[DatagridColHelper.attrGridName].Value;
                    // Every child node of a Group is taken as a datagrid and every child of a
                    // Datagrid as a column, whatever its element name.
                    foreach (System.Xml.XmlNode grid in xmlNode.ChildNodes)
                    {
                        ConfigDatagrid datagrid = new ConfigDatagrid();
                        datagrid.GridName = grid.Attributes[DatagridColHelper.attrGridName].Value;
                        foreach (System.Xml.XmlNode col in grid.ChildNodes)
                        {
                            ConfigCol configcol = new ConfigCol();
                            configcol.FontFamily = col.Attributes[attrFontFamily].Value;
                            // Each attribute except Tooltip must be present, or the null access
                            // throws and reading stops. Empty values fall back to defaults: Order
                            // and DefaultOrder become -1, Width becomes 0, and Basic and
                            // Visibility become true.
                            configcol.Order = col.Attributes[attrOrder].Value == string.Empty ? -1 : Convert.ToInt32(col.Attributes[attrOrder].Value);
                            configcol.DefaultOrder = col.Attributes[attrDefaultOrder].Value == string.Empty ? -1 : Convert.ToInt32(col.Attributes[attrDefaultOrder].Value);
                            configcol.Width = col.Attributes[attrWidth].Value == string.Empty ? 0d : Convert.ToDouble(col.Attributes[attrWidth].Value);
                            configcol.Name = col.Attributes[attrGridName].Value;
                            configcol.Header = col.Attributes[attrHeader].Value;
                            configcol.Basic = col.Attributes[attrBasic].Value == string.Empty ? true : Convert.ToBoolean(col.Attributes[attrBasic].Value);
                            configcol.Vis = col.Attributes[attrVisibility].Value == string.Empty ? true : Convert.ToBoolean(col.Attributes[attrVisibility].Value);
                            // Tooltip is the only optional attribute; when it is missing, an empty
                            // string is used.
                            configcol.Tooltip = col.Attributes[attrTooltip]?.Value ?? string.Empty;
                            datagrid.AddCol(configcol);
                        }
                        config.AddDatagrid(datagrid);
                    }
                    this.lstGroup.Add(config);
                }
            }
            catch (System.Exception ex)
            {
                HSUCF.WPF.Core.UcfContext.LogError(ex.ToString());
            }
        }

        /// <summary>
        /// Returns the live list, so changes made by the caller alter what SaveConfigXml writes.
        /// </summary>
        public List<ConfigGroup> LstGroup
        {
            get { return lstGroup; }
        }
    }

    public class ConfigGroup
    {
        private string groupName;

        public string GroupName
        {
            get { return groupName; }
            // The equality check only skips an identical assignment; no change notification is
            // raised.
            set { if (groupName != value) { groupName = value; } }
        }

        private List<ConfigDatagrid> configDatagrids = new List<ConfigDatagrid>();

        internal void AddDatagrid(ConfigDatagrid datagrid)
        {
            configDatagrids.Add(datagrid);
        }

        public ConfigDatagrid GetDatagrid(string datagridName)
        {
            return configDatagrids.FirstOrDefault(a => a.GridName == datagridName);
        }
 
        /// <summary>
        /// Returns the internal list itself; SaveConfigXml iterates over it to write each Datagrid
        /// element.
        /// </summary>
        internal List<ConfigDatagrid> GetDatagrid()
        {
            return configDatagrids;
        }

    }

    public class ConfigDatagrid
    {
        private List<ConfigCol> lstCols = new List<ConfigCol>();
        private string gridName;


        public string GridName
        {
            get { return gridName; }
            set { if (gridName != value) { gridName = value; } }
        }

        public List<ConfigCol> LstCols
        {
            get { return this.lstCols; }
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if two columns share a Name.
        /// </summary>
        public Dictionary<string, string> GetAllColumns()
        {
            var dic = new Dictionary<string, string>();
            foreach (var c in this.lstCols)
            {
                dic.Add(c.Name,c.Header);
            }
            return dic;
        }

        /// <summary>
        /// Keeps columns that are visible and have Order &gt;= 0, adds them in ascending Order and
        /// maps Name to Header. For example, visible A (Order 2), visible B (Order 0), visible C
        /// (Order -1) and hidden D (Order 1) give B then A.
        /// </summary>
        public Dictionary<string, string> GetVisibleColumns()
        {
            //1.只有可见和某一部分
            var lst = this.lstCols.Where(q => q.Vis).ToList();

            //2.将列按照 order 进行排序
            var dic_columns = new Dictionary<string, string>();
            //3.先给他赋初值
            foreach (var q in lst.Where(q => q.Order >= 0).OrderBy(q => q.Order))
            {
                dic_columns.Add(q.Name, q.Header);
            }
            return dic_columns;
        }

        /// <summary>
        /// Matches by Name. A missing column is appended as the passed object itself; for an
        /// existing one every field except Name and Basic is copied over.
        /// </summary>
        internal void ChangeCol(ConfigCol datagrid)
        {
            var col = this.GetCol(datagrid.Name);
            if (col == null)
            {
                this.LstCols.Add(datagrid);
                return;
            }

            col.Order = datagrid.Order;
            col.DefaultOrder = datagrid.DefaultOrder;
            col.Header = datagrid.Header;
            col.Vis = datagrid.Vis;
            col.Width = datagrid.Width;
            col.FontFamily = datagrid.FontFamily;
            col.Tooltip = datagrid.Tooltip;
        }

        public ConfigCol GetCol(string name)
        {
            return this.LstCols.FirstOrDefault(a => a.Name == name);
        }

        /// <summary>
        /// Returns the first column whose Header matches, or null if none does.
        /// </summary>
        public ConfigCol GetColByHeader(string header)
        {
            return this.LstCols.FirstOrDefault(a => a.Header == header);
        }

        internal void AddCol(ConfigCol datagrid)
        {
            LstCols.Add(datagrid);
        }
    }

    /// <summary>
    /// Holds the settings for one column; an Order of -1 means the column has no position and is
    /// left out of GetVisibleColumns.
    /// </summary>
    public class ConfigCol
    {
        private double width;

        public double Width
        {
            get { return width; }
            set { if (width != value) { width = value; } }
        }

        private string name;

        public string Name
        {
            get { return name; }
            set { if (name != value) { name = value; } }
        }

        private string header;

        public string Header
        {
            get { return header; }
            set { if (header != value) { header = value; } }
        }

        private bool vis;

        public bool Vis
        {
            get { return vis; }
            set { if (vis != value) { vis = value; } }
        }

        /// <summary>
        /// Basic is read and saved, but ChangeCol never copies it onto an existing column.
        /// </summary>
        public bool Basic { get; set; }

        private string fontFamily;

        public string FontFamily
        {
            get { return fontFamily; }
            set { if (fontFamily != value) { fontFamily = value; } }
        }

        public int Order { get; set; }
        public int DefaultOrder { get; set; }
        public string Tooltip { get; set; } = string.Empty;
    }
}

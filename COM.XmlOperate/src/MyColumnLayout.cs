/*
 * Builds the grid column layouts once, from the document that DESCryptoService.GetDocument returns
 * for Const.DataGridConfig_Path, and hands every caller that same object. Read walks each Group,
 * then its Grid nodes, then their Column nodes in document order. Missing attributes take
 * defaults. FindGroupByName then looks a group up by its Name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace COM.XmlOperate
{
    /// <summary>
    /// The grid column layouts of ColumnLayout.xml, read once: groups named after a T2 function id,
    /// each with its grids and their columns.
    /// <code>
    /// &lt;ColumnLayout&gt;&lt;Group Name="id"&gt;&lt;Grid Name="dgv..."&gt;
    ///   &lt;Column ColName="" ColValue="" HeaderText="" Visible="True" DisplayIndex="0" Width="80"
    ///           Halignment="Center" CoverterPara="" DisplayFormat="" CanSort="True" ColumnType="TextBlock"/&gt;
    /// </code>
    /// ColName is the column's name on the screen, ColValue the column of the T2 reply it shows.
    /// </summary>
    public class MyColumnLayout
    {
        /// <summary>
        /// Locking here means that concurrent first calls create and read only one instance.
        /// </summary>
        private static readonly object instanceLock = new object();
        private static MyColumnLayout instance;
        private readonly List<MyGroup> groupList = new List<MyGroup>();

        public static MyColumnLayout CreateInstance()
        {
            lock (instanceLock)
            {
                if (instance == null)
                {
                    instance = new MyColumnLayout();
                    // The instance is stored before Read runs. A read that throws therefore leaves
                    // it set, and later calls return it as filled so far, without reading again.
                    instance.Read(DESCryptoService.GetDocument(Const.DataGridConfig_Path));
                }
                return instance;
            }
        }

        /// <summary>The first group with this name, or null.</summary>
        public MyGroup FindGroupByName(string name)
        {
            // The match is ordinal and case-sensitive. When no group matches, including when the
            // document was null, the result is null.
            return groupList.FirstOrDefault(g => g.GroupName == name);
        }

        private void Read(XmlDocument doc)
        {
            // A null document leaves groupList empty, so every lookup finds nothing.
            if (doc == null)
            {
                return;
            }
            foreach (XmlNode groupNode in doc.SelectNodes("ColumnLayout/Group"))
            {
                MyGroup group = new MyGroup();
                group.GroupName = Attr(groupNode, "Name");
                group.GroupValue = Attr(groupNode, "Value");
                foreach (XmlNode gridNode in groupNode.SelectNodes("Grid"))
                {
                    MyGrid grid = new MyGrid();
                    grid.GridName = Attr(gridNode, "Name");
                    foreach (XmlNode colNode in gridNode.SelectNodes("Column"))
                    {
                        MyGrid.Column col = new MyGrid.Column();
                        col.ColName = Attr(colNode, "ColName");
                        col.ColValue = Attr(colNode, "ColValue");
                        col.HeaderText = Attr(colNode, "HeaderText");
                        // A missing Visible or CanSort counts as false. Present text goes through
                        // Convert.ToBoolean: "True" or "false" in any case parse, and other text
                        // throws.
                        col.Visible = Attr(colNode, "Visible") != null && Convert.ToBoolean(Attr(colNode, "Visible"));
                        // A missing DisplayIndex or Width becomes 0. The invariant culture makes
                        // Width "80.5" read as 80.5 whatever the machine's decimal separator is.
                        col.DisplayIndex = Attr(colNode, "DisplayIndex") == null ? 0 : Convert.ToInt32(Attr(colNode, "DisplayIndex"), CultureInfo.InvariantCulture);
                        col.Width = Attr(colNode, "Width") == null ? 0 : Convert.ToDouble(Attr(colNode, "Width"), CultureInfo.InvariantCulture);
                        col.Halignment = Attr(colNode, "Halignment");
                        col.CoverterPara = Attr(colNode, "CoverterPara");
                        col.DisplayFormat = Attr(colNode, "DisplayFormat");
                        col.CanSort = Attr(colNode, "CanSort") != null && Convert.ToBoolean(Attr(colNode, "CanSort"));
                        // A missing ColumnType means TextBlock. Enum.Parse is case-sensitive here,
                        // so "CheckBox" maps and "checkbox" throws.
                        col.ColumnType = Attr(colNode, "ColumnType") == null ? ColType.TextBlock : (ColType)Enum.Parse(typeof(ColType), Attr(colNode, "ColumnType"));
                        grid.ColumnList.Add(col);
                    }
                    group.GridList.Add(grid);
                }
                groupList.Add(group);
            }
        }

        private static string Attr(XmlNode node, string name)
        {
            // A missing attribute gives null, which the defaults above test for; an empty
            // attribute gives "".
            return node.Attributes[name]?.Value;
        }
    }
}

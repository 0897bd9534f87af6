/*
 * Holds one named grid layout: a list of column settings that FormatterHelper reads to build
 * DataGrid columns and to fetch column values. Lookups scan the list in order and return on the
 * first column whose ColName equals the name by case-sensitive string comparison.
 */
using System.Collections.Generic;

namespace COM.XmlOperate
{    
    public class MyGrid
    {
        /// <summary>
        /// Starts as an empty list. The setter accepts null, after which isColumnExist and
        /// findColumnByName throw NullReferenceException.
        /// </summary>
        private List<Column> columnList;
    
        public MyGrid()
        {
            columnList = new List<Column>();
        }

        public List<Column> ColumnList
        {
            get
            {
                return columnList;
            }

            set
            {
                columnList = value;
            }
        }

        
        private string gridName;
        public string GridName
        {
            get
            {
                return gridName;
            }

            set
            {
                gridName = value;
            }
        }

        /// <summary>
        /// Stops at the first match; a null name matches a column whose ColName is null.
        /// </summary>
        public bool isColumnExist(string columnName)
        {
            bool isExist = false;
            for (int i = 0; i < columnList.Count; i++)
            {
                if(columnList[i].ColName==columnName)
                {
                    isExist = true;
                    break;
                }
            }

            return isExist;
        }

        /// <summary>
        /// Returns the first column with this ColName, so later duplicates are never returned; null
        /// when none matches.
        /// </summary>
        public Column findColumnByName(string columnName)
        {
            Column col = null;
            for (int i = 0; i < columnList.Count; i++)
            {
                if (columnList[i].ColName == columnName)
                {
                    col = columnList[i];
                    break;
                }
            }

            return col;
        }

        /// <summary>
        /// ColName serves as both the binding path and the lookup key, DisplayIndex sets build
        /// order, and Width becomes the DataGridLength width of the built column.
        /// </summary>
        public class Column
        {
            private string colname;
            private string colvalue;
            private int dataType;
            private string headerText;
            private bool visible;
            private int displayIndex;
            private bool frozen;
            private double width;
            private int summaryType;
            private string summaryDisplayFormat;
            private string halignment;

            public string ColName
            {
                set { colname = value; }
                get { return colname; }
            }

            public string ColValue
            {
                set { colvalue = value; }
                get { return colvalue; }
            }

            public int DataType
            {
                set { dataType = value; }
                get { return dataType; }
            }

            public string HeaderText
            {
                set { headerText = value; }
                get { return headerText; }
            }

            /// <summary>
            /// Defaults to false, and a column is built only when this is true.
            /// </summary>
            public bool Visible
            {
                set { visible = value; }
                get { return visible; }
            }

            /// <summary>
            /// Any value except an empty string, null included, routes the text column through the
            /// shared converter with this as its parameter.
            /// </summary>
            public string CoverterPara
            {
                set;
                get;
            }

            public int DisplayIndex
            {
                set { displayIndex = value; }
                get { return displayIndex; }
            }

            public bool Frozen
            {
                set { frozen = value; }
                get { return frozen; }
            }

            public double Width
            {
                set { width = value; }
                get { return width; }
            }

            public int SummaryType
            {
                set { summaryType = value; }
                get { return summaryType; }
            }

            public string SummaryDisplayFormat
            {
                set { summaryDisplayFormat = value; }
                get { return summaryDisplayFormat; }
            }
            /// <summary>
            /// Read as "Left", "Right" or "Center" by exact match; any other value displays
            /// centered.
            /// </summary>
            public string Halignment
            {
                set { halignment = value; }
                get { return halignment; }
            }
            /// <summary>
            /// Used as the StringFormat of text column bindings.
            /// </summary>
            public string DisplayFormat
            {
                set;
                get;
            }

            /// <summary>
            /// Defaults to false, which makes text columns unsortable unless the layout sets it.
            /// </summary>
            public bool CanSort
            {
                set;
                get;
            }

            public ColType ColumnType
            {
                get;
                set;
            }
        }
        
    }

}

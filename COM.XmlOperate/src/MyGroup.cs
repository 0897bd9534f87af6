/*
 * Groups grid layouts under a name and value and finds a grid by name within the group;
 * FormatterHelper reaches groups through MyColumnLayout by function id and then looks up grids
 * inside them.
 */
using System.Collections.Generic;

namespace COM.XmlOperate
{
    public class MyGroup
    {
        private List<MyGrid> gridList;

        public List<MyGrid> GridList
        {
            get { return gridList; }
            set { gridList = value; }
        }
       
        private string groupName;

        public string GroupName
        {
            get { return groupName; }
            set { groupName = value; }
        }

        

        private string groupValue;

        public string GroupValue
        {
            get { return groupValue; }
            set { groupValue = value; }
        }

        public MyGroup()
        {
            gridList = new List<MyGrid>();
        }

        /// <summary>
        /// Returns the first grid whose GridName matches exactly, or null; throws if GridList was
        /// set to null.
        /// </summary>
        public MyGrid FindGridByName(string name)
        {
            MyGrid temp = null;
            foreach (MyGrid item in gridList)
            {
                if(item.GridName== name)
                {
                    temp = item;
                    break;
                }
            }
            return temp;
        }
    }
}

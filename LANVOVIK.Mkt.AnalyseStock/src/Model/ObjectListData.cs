using System.Collections.Generic;
using COM.Interface;

namespace DB.Database
{
    /// <summary>The parts of the quote area whose events the main window lets go when it switches plugins.</summary>
    public static class ObjectListData
    {
        public static List<RegistEventIF> RegistEventList = new List<RegistEventIF>();
    }
}

using System.Collections.Generic;

namespace COM.Model
{
    /// <summary>
    /// A menu entry whose ID is text, with the index of the top-level menu it belongs to.
    /// </summary>
    public class MenuInfoStrID
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string IconResourceKey { get; set; }
        public int parentIndex { get; set; }
        public List<MenuInfoStrID> Children { get; set; } = new List<MenuInfoStrID>();
    }
}

using System.Collections.Generic;

namespace COM.Model
{
    /// <summary>
    /// A block (board) of block.xml: its place in the block tree and its member goods.
    /// </summary>
    public class BlockInfo
    {
        public string Name { get; set; }
        public int Level { get; set; }
        public string ParentCode { get; set; }
        public string Code { get; set; }
        public string Market { get; set; }
        public List<BlockMber> MemChildren { get; set; } = new List<BlockMber>();
        public List<BlockInfo> Children { get; set; } = new List<BlockInfo>();
    }

    /// <summary>
    /// A goods in a block: its code, market and market type.
    /// </summary>
    public class BlockMber
    {
        public string code { get; set; }
        public string marketCode { get; set; }
        public string typeCode { get; set; }
    }
}

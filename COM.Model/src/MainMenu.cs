namespace COM.Model
{
    /// <summary>
    /// A row of the server's menu list (T2 GetMenuList): a menu group (GroupType 1) or one of its entries
    /// (GroupType 2, under ParentId), which the login turns into the MenuInfo tree.
    /// </summary>
    public class MainMenu
    {
        public int MenuId { get; set; }
        public string GroupCode { get; set; }
        public string GroupName { get; set; }
        public int GroupType { get; set; }
        public string IndexURL { get; set; }
        public int ParentId { get; set; }
    }
}

namespace COM.Model
{
    /// <summary>The type's id ("0" general accounts, "1" borrowed-allowance accounts) and its shown name.</summary>
    public partial class AccountTypeModel
    {
        public string TypeID { get; set; }
        public string TypeName { get; set; }

        public override string ToString()
        {
            return TypeName;
        }
    }
}

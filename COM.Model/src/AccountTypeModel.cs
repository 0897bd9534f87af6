namespace COM.Model
{
    /// <summary>
    /// A kind of trade account offered in an entry form's account-type list.
    /// </summary>
    public partial class AccountTypeModel
    {
    }
}

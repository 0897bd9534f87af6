/*
 * A plain data holder: fourteen settable string properties with no logic, defaults or validation,
 * so each stays null until a caller sets it.
 */
namespace COM.Model
{
    /// <summary>
    /// The user's invoice details.
    /// </summary>
    public class BillInfoModel
    {
        public string ExchangeId { get; set; }
        public string UserId { get; set; }
        public string UserName { get; set; }
        public string FullName { get; set; }
        public string ShortName { get; set; }
        public string Account { get; set; }
        public string TaxRegister { get; set; }
        public string Address { get; set; }
        public string Phone { get; set; }
        public string BankName { get; set; }
        public string BankAccount { get; set; }
        /// <summary>
        /// Nothing here checks the format of any field or ties the contact and phone fields
        /// together.
        /// </summary>
        public string Contact { get; set; }
        public string ContactTelphone { get; set; }
        public string ContactMobile { get; set; }
    }
}

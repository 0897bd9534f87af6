/*
 * Runs the order-input checks in a fixed order and moves focus to the first field that fails.
 */
namespace COM.TradeCore
{
    public class CheckInputCore
    {
        /// <summary>
        /// The first failing check stops the chain, and its message stays in str for the caller to
        /// show. When all pass, focus returns to the code field, ready for the next order.
        /// </summary>
        public static bool CheckInput(ICheckInput checker, ISetTradeFocus focuser, ref string str)
        {
            if (!checker.CheckCode(ref str))
            {
                focuser.SetCodeFocus();
                return false;
            }
            if (!checker.CheckPrice(ref str))
            {
                focuser.SetPriceFocus();
                return false;
            }
            if (!checker.CheckAmount(ref str))
            {
                focuser.SetAmountFocus();
                return false;
            }
            focuser.SetCodeFocus();
            return true;
        }

        public static bool CheckXHTYInput(IXHTYCheckInput checker, IXHTYSetFocus focuser, ref string str)
        {
            if (CheckInput(checker, focuser, ref str))
            {
                // Runs only after code, price and amount pass, so focus has already moved to the
                // code field before this check.
                if (!checker.CheckTradeAccount(ref str))
                {
                    focuser.SetTradeAccountFocus();
                    return false;
                }
                return true;
            }
            return false;
        }
    }
}

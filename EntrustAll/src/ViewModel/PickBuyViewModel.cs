/*
 * Loads the goods accounts for a code through an asynchronous query and turns the active rows into
 * display accounts and account types. GetGoodsAccount must run first: it gives TradeAccountList,
 * LstAccount and AccountTypeList fresh empty lists and then sends the query. CallbackGoodsAccount
 * adds active rows to TradeAccountList in place, rebuilds AccountTypeList with type "0" ahead of
 * type "1", and gives LstAccount its own filtered list before resetting the selection indexes.
 */
using System;
using System.Collections.Generic;

using COM.Model;
using COM.T2;
using COM.XmlOperate;
using LANVOVIK.Controls.BizHelper;
using LANVOVIK.Controls.Converter;
using LANVOVIK.Controls.ViewModel;
using LANVOVIK.SpotSale.T2;
using DB.Database;
using HSUCF.Communication;
using System.Data;

namespace EntrustAll.ViewModel
{
    /// <summary>
    /// Buy-side listed-order view model. It loads goods accounts for a given code into LstAccount
    /// and AccountTypeList.
    /// </summary>
    public class PickBuyViewModel : HangEntrustViewModel
    {
        /// <summary>
        /// No setup of its own; the parameterless base constructor runs implicitly.
        /// </summary>
        public PickBuyViewModel()
        {

        }

        /// <summary>
        /// Both lists start as the same empty instance, so stale accounts vanish while the
        /// asynchronous query runs.
        /// </summary>
        public void GetGoodsAccount(string code)
        {
            // New instances are created rather than the old lists being cleared, so a list handed
            // out earlier keeps its former contents.
            List<TradeAccountModel> lstAccounts = new List<TradeAccountModel>();
            this.TradeAccountList = lstAccounts;
            this.LstAccount = lstAccounts;

            List<AccountTypeModel> lstStock = new List<AccountTypeModel>();

            // If the callback finds no active row with code 9, 14 or 1, AccountTypeList stays this
            // empty list.
            this.AccountTypeList = lstStock;

            // Only the code is sent; which accounts come back is decided by the query, and this
            // object only handles the rows.
            T2Func.GetGoodsAccount(code, CallbackGoodsAccount);
        }

        private void CallbackGoodsAccount(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            // On a null or empty table both loops are skipped, TradeAccountList stays as it is,
            // and LstAccount is rebuilt from it below.
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                // Types are gathered here first and reordered after the loop, so AccountTypeList
                // is assigned once per callback.
                List<AccountTypeModel> lstType = new List<AccountTypeModel>();
                foreach (DataRow item in dataTable.Rows)
                {
                    // Only rows with account_status "0" are used; other rows add no account and no
                    // type.
                    if (item["account_status"].ToString() == "0")
                    {
                        //取市场交易类型
                        if (item["user_code"].ToString() == "9" || item["user_code"].ToString() == "14")
                        {
                            // Each type ID is added at most once. Codes "9" and "14" map to type
                            // "0" and code "1" maps to type "1".
                            if (lstType.Count < 1)
                            {
                                // The Count check only short-cuts the Find below: Find on an empty
                                // list returns null, so either branch adds type "0" exactly once.
                                AccountTypeModel atModel = new AccountTypeModel()
                                {
                                    TypeID = "0",
                                    TypeName = "一般账户"
                                };

                                lstType.Add(atModel);
                            }
                            else
                            {
                                if (lstType.Find(delegate(AccountTypeModel a) { return a.TypeID == "0"; }) == null)
                                {
                                    AccountTypeModel atModel = new AccountTypeModel()
                                    {
                                        TypeID = "0",
                                        TypeName = "一般账户"
                                    };

                                    lstType.Add(atModel);
                                }
                            }
                        }
                        //取碳账户及借碳账户交易类型
                        if ((item["user_code"].ToString() == "1"))
                        {
                            // Same pattern for type "1": the first code "1" row adds it, and later
                            // ones find it and add nothing.
                            if (lstType.Count < 1)
                            {
                                AccountTypeModel atModel = new AccountTypeModel()
                                {
                                    TypeID = "1",
                                    TypeName = "借碳账户"
                                };

                                lstType.Add(atModel);
                            }
                            else
                            {

                                if (lstType.Find(delegate(AccountTypeModel a) { return a.TypeID == "1"; }) == null)
                                {
                                    AccountTypeModel atModel = new AccountTypeModel()
                                    {
                                        TypeID = "1",
                                        TypeName = "借碳账户"
                                    };

                                    lstType.Add(atModel);
                                }
                            }
                        }

                        //碳市场账户信息

                        TradeAccountModel taModel = new TradeAccountModel()
                        {
                            UserID = item["user_id"].ToString(),
                            UserCode = item["user_code"].ToString(),
                            TradeAccount = item["trade_account"].ToString(),
                            Prop = item["account_property"].ToString(),
                            MarketID = item["market_id"].ToString(),
                            SettlementAccount = item["settlement_account"].ToString()
                        };

                        // Known codes get a labelled display text. Any other code shows the bare
                        // account number.
                        switch (item["user_code"].ToString())
                        {
                            // The switch reads the same user_code text as the type checks, so
                            // codes "3" and "4" get a label but add no account type.
                            case "1":
                                taModel.ShowAccount = "借碳配额账户(" + item["trade_account"].ToString() + ")";
                                break;
                            case "3":
                                taModel.ShowAccount = "质押配额账户(" + item["trade_account"].ToString() + ")";
                                break;
                            case "4":
                                taModel.ShowAccount = "质押CCER账户(" + item["trade_account"].ToString() + ")";
                                break;
                            case "9":
                                taModel.ShowAccount = "CCER账户(" + item["trade_account"].ToString() + ")";
                                break;
                            case "14":
                                taModel.ShowAccount = "配额账户(" + item["trade_account"].ToString() + ")";
                                break;
                            default:
                                taModel.ShowAccount = item["trade_account"].ToString();
                                break;
                        }
                        
                        // Rows go into the list object TradeAccountList already holds, without
                        // assigning the property again.
                        this.TradeAccountList.Add(taModel);
                    }
                }

                if (lstType.Count > 0)
                {
                    // Type "0" always comes first. For example, rows with codes 1 then 9 give [0,
                    // 1].
                    this.AccountTypeList = lstType.FindAll(delegate(AccountTypeModel a) { return a.TypeID == "0"; });
                    // At most one item is appended here, because lstType holds each type ID only
                    // once.
                    foreach (AccountTypeModel item in lstType)
                    {
                        if (item.TypeID == "1")
                        {
                            // FindAll returned a new list, so appending to it leaves lstType
                            // unchanged.
                            this.AccountTypeList.Add(item);
                        }
                    }
                }
            }

            // LstAccount gets a separate list without user_code "1" accounts. TradeAccountList
            // keeps all of them.
            List<TradeAccountModel> lstAccounts = new List<TradeAccountModel>();

            // Example: active rows with codes 14, 1 and 9 give TradeAccountList [14, 1, 9] and
            // LstAccount [14, 9].
            foreach (TradeAccountModel item in this.TradeAccountList)
            {
                if (item.UserCode != "1")
                {
                    lstAccounts.Add(item);
                }
            }
            // LstAccount now holds a different instance from TradeAccountList, so later changes to
            // one do not show in the other.
            this.LstAccount = lstAccounts;



            // Selection resets only when the filtered list is non-empty. An empty result leaves
            // the previous indexes in place.
            if (this.LstAccount.Count > 0)
            {
                // Both index properties are set; they are separate members and each is reset to
                // the first entry.
                this.SelectedIndex = 0;
                this.SelectIndex = 0;

            }
        }
    }
}

/*
 * Plain data holder for an operator's account, phone-number account and name, with no logic of its
 * own.
 */
namespace LANVOVIK
{
    public class Operator
    {
      

        public string userAccount { get; set; }
        /// <summary>
        /// 手机号	
        /// </summary>
        public string Account
        {
            get;
            set;
        }

        /// <summary>
        /// 用户姓名	
        /// </summary>
        public string Name
        {
            get;
            set;
        }
        #region 构造函数

        public Operator()
        {
            
        }

        #endregion
    }
}

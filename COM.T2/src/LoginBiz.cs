/*
 * Sends the login check-code request for a token as an asynchronous T2 call to function 314322,
 * with parameter names and values kept in matching lists; the reply reaches the caller only
 * through the callback.
 */
using COM.Model;
using HSUCF.Communication;
using System.Collections.Generic;

namespace COM.T2
{
    public class LoginBiz
    {
      

        /// <summary>
        /// 请求验证码
        /// </summary>
        /// <param name="token"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        public static bool GetLoginCheckCode(string token,OnReceivedDataTableDelegate callback)
        {
           // 输入
           List<string> listPara = new List<string>()
            {
                "token"
            };
            List<object> listValue = new List<object>()
            {
              token  
            };
            T2Exception t2ex = null;
            //发送交易
            T2Operate.AsyncSendT2(314322, "获取登录验证码", listPara, listValue, callback, ref t2ex);

            // True means only that sending set no T2Exception, not that a code has arrived.
            if (t2ex == null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}

// Stand-in for the HSUCF context's signed-in user (outside code): the account the program
// names after logging in.
namespace HSUCF.WPF.Core
{
    public static partial class UcfContext
    {
        /// <summary>Account of the signed-in user; null before SetUser.</summary>
        public static string UserName { get; private set; }

        public static void SetUser(string userName)
        {
            UserName = userName;
        }
    }
}

using System.Reflection;
using System.Runtime.Serialization;
using LANVOVIK.Login.Window;
using Xunit;

namespace LANVOVIK.Tests
{
    /// <summary>
    /// The start (015): the login window's rules, run through the program's own code.
    /// </summary>
    public class LoginTests
    {
        [Fact]
        public void NewPasswordNeedsThreeKindsOfCharacters()
        {
            // changePasswordWindow's check of a new password (upper, lower, digits, symbols: three of the
            // four), on a window that is not shown (Mono has no WPF to build one).
            object window = FormatterServices.GetUninitializedObject(typeof(changePasswordWindow));
            MethodInfo isStrong = typeof(changePasswordWindow).GetMethod("isMatchPassword_strong", BindingFlags.Instance | BindingFlags.NonPublic);
            Assert.True((bool)isStrong.Invoke(window, new object[] { "Forest#2025y" }));
            Assert.False((bool)isStrong.Invoke(window, new object[] { "forest2025y" }));
        }
    }
}

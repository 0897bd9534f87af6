using System.IO;
using Xunit;

namespace LANVOVIK.Tests
{
    /// <summary>
    /// The start (015): the login window's rules, run through the program's own code.
    /// </summary>
    public class LoginTests
    {
        private static string ProgramFile => File.Exists(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "LANVOVIK.exe")) ? "LANVOVIK.exe" : "LANVOVIK.dll";

        [Fact]
        public void NewPasswordNeedsThreeKindsOfCharacters()
        {
            // changePasswordWindow's check of a new password (upper, lower, digits, symbols: three of the four).
            var isStrong = ProgramIL.Method(ProgramFile, "LANVOVIK.Login.Window.changePasswordWindow", "isMatchPassword_strong");
            Assert.True((bool)isStrong(new object[] { null, "Forest#2025y" }));
            Assert.False((bool)isStrong(new object[] { null, "forest2025y" }));
        }
    }
}

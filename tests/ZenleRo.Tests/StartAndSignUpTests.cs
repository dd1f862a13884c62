/*
 * Checks how the app starts and how sign-up works. With no stored user the app opens on SignUp.
 * Sign-up goes SignUp, then OTP_Verification, then Profile: the test reads the generated code from
 * the verification page, types it one digit per field, saves the profile and expects the new user
 * in the backend and in Preferences. With a stored user the app opens on the menu, whose header
 * comes from the backend's Company record.
 */
using System.Linq;
using Xamarin.Forms;
using Xunit;
using ZenleRo.Models;

namespace ZenleRo.Tests
{
    public class StartAndSignUpTests
    {
        [Fact]
        public void NewInstallStartsOnSignUp()
        {
            // No user is passed, so nothing is stored and the app starts on SignUp.
            using (var session = new Session(TestData.Catalogue()))
            {
                Assert.IsType<SignUp>(session.Top);
                Assert.Contains("txtPhoneNumber: [Mobile (e.g 03xxxxxxxxx)]", session.Screen);
            }
        }

        [Fact]
        public void StoredUserStartsOnTheMenuWithHome()
        {
            using (var session = new Session(TestData.Catalogue(TestData.Ann()), TestData.Ann()))
            {
                // The main page is a NavigationPage whose current page is the menu, while Top
                // gives the page shown inside it.
                Assert.IsType<MainNavigationPage>(((NavigationPage)session.Phone.App.MainPage).CurrentPage);
                Assert.IsType<Home>(session.Top);
                Assert.Contains("  1. Home", session.Screen);
            }
        }

        [Fact]
        public void HomeWithNoBackendShowsServerError()
        {
            using (var session = new Session(TestData.Catalogue(), TestData.Ann(), serverRunning: false))
            {
                // Output is read rather than Do, because the alert appears while the phone starts,
                // before any command runs.
                Assert.Contains("ALERT Server Error: Check your internet connection. [OK]", session.Output);
            }
        }

        /// <summary>Opens OTP_Verification for the number through SignUp.</summary>
        static string RequestCode(Session session, string phone)
        {
            session.Do("set txtPhoneNumber " + phone, "tap Send Code");
            // The code is read from the page's OTP property, so no message has to be received.
            return Assert.IsType<OTP_Verification>(session.Top).OTP;
        }

        /// <summary>
        /// Splits a six-character code into one command per digit field; for "482913" the first
        /// command is "set txtDigit1 4" and the last is "set txtDigit6 3".
        /// </summary>
        static string[] TypeCode(string code) => Enumerable.Range(0, 6).Select(i => $"set txtDigit{i + 1} {code[i]}").ToArray();

        [Fact]
        public void SignUpRegistersTheUserAndOpensTheMenu()
        {
            using (var session = new Session(TestData.Catalogue()))
            {
                string code = RequestCode(session, "03005556666");
                Assert.Matches("^[0-9]{6}$", code);
                session.Do(TypeCode(code));
                string shown = session.Do("tap Verify");
                Assert.Contains("ALERT Welcome to Caltaro", shown);
                Assert.IsType<Profile>(session.Top);

                shown = session.Do("set txtFName Sara", "set txtLName Ali", "tap Save");
                // The missing address is enough to block saving, and no user is created yet.
                Assert.Contains("ALERT Error...: First name, last name and address are required. [OK]", shown);
                Assert.DoesNotContain("(busy)", shown);
                shown = session.Do("set txtAddress 5 Hill Rd", "tap Save");
                var user = Assert.Single(session.Data.Users);
                Assert.Equal(("03005556666", "Sara", "Ali", "5 Hill Rd"), (user.Phonenumber, user.FirstName, user.LastName, user.Address));
                // The second step of the registration, not a profile update.
                Assert.DoesNotContain("Profile Updated", shown);
                Assert.Contains(user.Id, session.StoredUser);
                Assert.Contains("== Menu", shown);
            }
        }

        [Fact]
        public void SignUpRefusesAWrongCodeAndAnEmptyNumber()
        {
            using (var session = new Session(TestData.Catalogue()))
            {
                // Sending a code with an empty number is refused before any code is made.
                Assert.Contains("ALERT Warning", session.Do("tap Send Code"));
                string code = RequestCode(session, "03005556666");
                // Chooses six digits that are certain to differ from the real code, so the
                // mismatch never depends on chance.
                string wrong = code == "000000" ? "111111" : "000000";
                session.Do(TypeCode(wrong));
                Assert.Contains("ALERT Error...: OTP didn't match. [OK]", session.Do("tap Verify"));
                // A rejected code must not register anyone.
                Assert.Empty(session.Data.Users);
            }
        }

        [Fact]
        public void MenuHeaderShowsTheCompany()
        {
            using (var session = new Session(TestData.Catalogue(TestData.Ann()), TestData.Ann()))
            {
                Assert.Contains("Test Repairs\nFixed by noon\n", session.Screen.Replace("\r", ""));
                var menu = (MainNavigationPage)((NavigationPage)session.Phone.App.MainPage).CurrentPage;
                // The logo's source is the Company's SplashImage file name, read back from the
                // menu's flyout.
                var logo = (FileImageSource)menu.Flyout.FindByName<Image>("ImgLogo").Source;
                Assert.Equal("logo.png", logo.File);
            }
        }
    }
}

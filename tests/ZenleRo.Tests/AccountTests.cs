/*
 * Drives the app's account pages through a Session for a signed-in user, sending it typed phone
 * commands and checking both the printed screen and the server's data. Each test opens a menu
 * entry by its index in navigationList, fills entries with set and taps buttons. It then reads
 * session.Data, session.StoredUser or session.Top. Several tests set a list in session.Data to
 * null so that the server's handler throws on it. They then check that the app shows
 * InternalServerError and leaves no (busy) marker on screen.
 */
using Xamarin.Forms;
using Xunit;

namespace ZenleRo.Tests
{
    public class AccountTests
    {
        static Session SignedIn() => new Session(TestData.Catalogue(TestData.Ann()), TestData.Ann());

        [Fact]
        public void ProfileShowsTheStoredUserAndUpdatesIt()
        {
            using (var session = SignedIn())
            {
                string shown = session.Do("tap navigationList 6");
                Assert.Contains("txtFName: [Ann]", shown);
                Assert.Contains("txtAddress: [12 Main St]", shown);
                // After the update, both the user held by the server and the copy the app keeps in
                // its own storage must show the new first name. The stored copy uses camelCase
                // JSON names.
                shown = session.Do("set txtFName Anna", "set txtEmail anna@mail.example", "tap Update");
                Assert.Contains("ALERT Profile Updated: Anna's info updated. [OK]", shown);
                var user = Assert.Single(session.Data.Users);
                Assert.Equal(("Anna", "anna@mail.example"), (user.FirstName, user.Email));
                Assert.Contains("\"firstName\":\"Anna\"", session.StoredUser);
            }
        }

        [Fact]
        public void ProfileRefusesDigitsInNamesAndMissingFields()
        {
            using (var session = SignedIn())
            {
                session.Do("tap navigationList 6");
                // A digit in the last name is refused with a warning. The page is then reached
                // through session.Top so that the address can be set to null straight on its
                // Entry.
                Assert.Contains("ALERT Warning: First Name and Last Name should not contain any numeric value [OK]", session.Do("set txtLName Khan2", "tap Update"));
                var page = (Profile)session.Top;
                page.FindByName<Entry>("txtLName").Text = "Khan";
                page.FindByName<Entry>("txtAddress").Text = null;
                Assert.Contains("ALERT Warning: First Name ,Last Name and Address is compulsory. [OK]", session.Do("tap Update"));
                // Neither refused update reached the server: the last name stays Khan, not Khan2,
                // and the address is unchanged.
                Assert.Equal("Khan", session.Data.Users[0].LastName);
                Assert.Equal("12 Main St", session.Data.Users[0].Address);

                // With the user list null, the server's FindUser throws on it, so the update fails
                // as a server error. The test checks the alert and that the busy marker is cleared
                // after the failure.
                session.Data.Users = null;
                string shown = session.Do("set txtAddress 12 Main St", "tap Update");
                Assert.Contains("ALERT Error...: InternalServerError [OK]", shown);
                Assert.DoesNotContain("(busy)", shown);
            }
        }

        [Fact]
        public void FeedbackSendsTheMessageWithTheStoredUser()
        {
            using (var session = SignedIn())
            {
                string shown = session.Do("tap navigationList 7");
                Assert.Contains("txtName: [Ann]", shown);
                Assert.Contains("txtEmail: [ann@mail.example]", shown);
                Assert.Contains("ALERT Message Sent: Ann thanks for contact us. [OK]", session.Do("set txtMessage Great work", "tap Send"));
                var contact = Assert.Single(session.Data.Contacts);
                Assert.Equal(("Ann", "03001112222", "Great work"), (contact.Name, contact.Phonenumber, contact.Message));

                // The name, number and message from the first send are still on the page. The
                // Contact handler therefore passes its checks, throws on the null Contacts list
                // and gives a server error.
                session.Data.Contacts = null;
                shown = session.Do("tap Send");
                Assert.Contains("ALERT Error...: InternalServerError [OK]", shown);
                Assert.DoesNotContain("(busy)", shown);
            }
        }

        [Fact]
        public void AboutUsShowsTheLogoAndTagline()
        {
            using (var session = SignedIn())
            {
                Assert.Contains("Fixed by noon", session.Do("tap navigationList 8"));
                // The cast fails the test unless the logo's source is a file source, and the file
                // must be logo.png.
                Assert.Equal("logo.png", ((FileImageSource)session.Top.FindByName<Image>("ImgLogo").Source).File);
            }
        }

        [Fact]
        public void TermsPageOpensFromTheMenu()
        {
            using (var session = SignedIn())
            {
                Assert.Contains("== Terms & Conditions", session.Do("tap navigationList 9"));
                Assert.IsType<Terms_Conditions>(session.Top);
            }
        }

        [Fact]
        public void RemoveAccountNeedsTheUsersNumberThenRemovesTheUser()
        {
            using (var session = SignedIn())
            {
                session.Do("tap navigationList 10");
                // A number other than the user's own is refused, and the server's users are not
                // changed.
                Assert.Contains("ALERT Error: Phone number is not matched with your associated account. [OK]", session.Do("set txtPhoneNumber 03009999999", "tap Remove Account"));
                Assert.Single(session.Data.Users);

                var users = session.Data.Users;
                // The list is set aside and nulled so that the removal throws on the server.
                // Putting it back lets the next tap, with the matching number still entered,
                // remove Ann.
                session.Data.Users = null;
                string shown = session.Do("set txtPhoneNumber 03001112222", "tap Remove Account");
                Assert.Contains("ALERT Error...: InternalServerError [OK]", shown);
                Assert.DoesNotContain("(busy)", shown);
                session.Data.Users = users;

                shown = session.Do("tap Remove Account");
                Assert.Contains("ALERT Account Removed: Your account has been removed [OK]", shown);
                Assert.Empty(session.Data.Users);
                // After the removal the app keeps no stored user and returns to the SignUp page.
                Assert.Null(session.StoredUser);
                Assert.IsType<SignUp>(session.Top);
            }
        }
    }
}

/*
 * Drives the signed-in home screen and the service-request pages through a Session, then checks
 * what the phone printed and what the backend stored. The SignedIn helper builds a catalogue that
 * holds the test user and stores that user as signed in, so every test here starts on Home.
 * Failures are forced from inside a test in two ways: by changing App.BaseUrl so calls reach a
 * path that does not exist, or by setting the backend's Requests list to null. Each such failure
 * must end with an error alert and no leftover "(busy)" marker.
 */
using System;
using System.Linq;
using Xamarin.Essentials;
using Xunit;
using ZenleRo.Models;
using ZenleRo.Server;

namespace ZenleRo.Tests
{
    public class HomeAndRequestTests
    {
        /// <summary>
        /// The user is both in the catalogue and passed as signed in, so the app skips sign-up. The
        /// optional location is handed to the phone as its current position.
        /// </summary>
        static Session SignedIn(Location location = null)
        {
            return new Session(TestData.Catalogue(TestData.Ann()), TestData.Ann(), location);
        }

        [Fact]
        public void HomeListsTheServices()
        {
            using (var session = SignedIn())
            {
                // Carriage returns are removed so the expected text matches on any line-ending
                // convention. Rows are numbered from 1 in the order of the catalogue's Services
                // list.
                Assert.Contains("listView:\n  1. Plumbing | Leaks and pipes\n  2. Electrical | Wiring\n", session.Screen.Replace("\r", ""));

                // Appending a path segment makes the next backend call reach a route that does not
                // exist, so the tapped row's load fails with NotFound.
                App.BaseUrl += "/gone";
                string shown = session.Do("tap navigationList 1");
                Assert.Contains("ALERT Error...: NotFound [OK]", shown);
                // The failed call must not leave the busy indicator in the printed output.
                Assert.DoesNotContain("(busy)", shown);
            }
        }

        [Fact]
        public void OneServiceIsRequestedWithTheCurrentLocation()
        {
            // The location set here is the value that "set CurrentLocation true" copies into the
            // request's Latitude and Longitude.
            using (var session = SignedIn(new Location(31.5, 74.3)))
            {
                // Row 2 is Electrical, the service with Id 2, which is why ServiceIds is expected
                // to be exactly [2].
                string shown = session.Do("tap listView 2");
                Assert.IsType<NewService>(session.Top);
                Assert.Contains("Electrical", shown);
                shown = session.Do("set txtDescription No power in kitchen", "set txtAddress 12 Main St", "set RequestedDate 2027-01-05",
                    "set RequestedTime 14:30", "set CurrentLocation true", "tap Send");
                Assert.Contains("ALERT New Service Request...: New Service Request has been sent successfully. [OK]", shown);
                var request = Assert.Single(session.Data.Requests);
                Assert.Equal(("Electrical", "No power in kitchen", "12 Main St", "u-ann", RequestStatus.Initiated), (request.Title, request.Description, request.Address, request.UserId, request.RequestStatus));
                // The separate date and time fields are combined into a single VisitingTime; the
                // 14:30 entry becomes hour 14, minute 30 and second 0.
                Assert.Equal(new DateTime(2027, 1, 5, 14, 30, 0), request.VisitingTime);
                Assert.Equal((31.5, 74.3), (request.Latitude, request.Longitude));
                Assert.Equal(new[] { 2 }, request.ServiceIds);
            }
        }

        [Fact]
        public void ARefusedRequestShowsTheServersMessage()
        {
            using (var session = SignedIn())
            {
                // Sending with an empty description is refused by the backend, and the app shows
                // the server's own wording.
                string shown = session.Do("tap listView 1", "tap Send");
                Assert.Contains("ALERT Error...: Please describe the problem. [OK]", shown);
                Assert.Empty(session.Data.Requests);

                // A null Requests list makes the backend fail on the next send, and the app
                // reports that failure as InternalServerError.
                session.Data.Requests = null;
                shown = session.Do("set txtDescription Leak", "tap Send");
                Assert.Contains("ALERT Error...: InternalServerError [OK]", shown);
                Assert.DoesNotContain("(busy)", shown);
            }
        }

        [Fact]
        public void SeveralServicesArePickedRemovedAndRequested()
        {
            using (var session = SignedIn())
            {
                // The button text doubles as the control name for the tap command.
                session.Do("tap Click Here for Multiple Services");
                Assert.IsType<MultipleNewServices>(session.Top);
                // Each picker selection appends one row, so two selections produce rows 1 and 2.
                string shown = session.Do("set ServicePicker Plumbing", "set ServicePicker Electrical");
                Assert.Contains("  2. Electrical | <btnRemove>", shown);
                // Removing row 1 drops Plumbing and leaves Electrical alone, so the request later
                // carries only service Id 2.
                shown = session.Do("tap btnRemove 1");
                Assert.DoesNotContain("Plumbing | <btnRemove>", shown);
                shown = session.Do("set txtDescription Fix all", "set txtAddress 12 Main St", "tap Send");
                Assert.Contains("ALERT New Request: Your request has been sent. [OK]", shown);
                var request = Assert.Single(session.Data.Requests);
                // A request for several services takes this fixed title rather than the name of
                // any one service.
                Assert.Equal("Multiple Services", request.Title);
                Assert.Equal(new[] { 2 }, request.ServiceIds);

                session.Data.Requests = null;
                shown = session.Do("tap Send");
                Assert.Contains("ALERT Error...: InternalServerError [OK]", shown);
                Assert.DoesNotContain("(busy)", shown);
            }
        }

        [Fact]
        public void HomeToolbarOpensChatDialerAndStoreAndBackAsksToExit()
        {
            using (var session = SignedIn())
            {
                // The chat link carries a URL-encoded greeting in which "%20" stands for a space.
                Assert.Contains("OPEN https://wa.me/15550100000?text=Welcome%20to%20CaltaRo", session.Do("tap whatsappCall"));
                Assert.Contains("DIAL +15550100000", session.Do("tap CallDialer"));
                Assert.Contains("== E-Store Coming Soon...", session.Do("tap EStore"));
                // Back pops the E-Store page and returns to Home.
                session.Do("back");
                Assert.IsType<Home>(session.Top);
                // Back on Home does not leave the app; it asks first, and answering "no" must keep
                // the phone open and Home on top.
                Assert.Contains("ALERT Alert: Do you really want to exit? [Yes/No]", session.Do("back"));
                session.Do("no");
                Assert.False(session.Phone.Closed);
                Assert.IsType<Home>(session.Top);
            }
        }
    }
}

/*
 * Checks the service-status lists, which show the signed-in user's requests grouped by
 * RequestStatus, and their detail pages. Requests are seeded straight into the backend's data. A
 * test opens row 2 of the menu, taps a status tile and reads the printed screen. Each detail
 * page's action changes the stored request's status, and each page's phone button dials its own
 * number.
 */
using Xunit;
using ZenleRo.Models;
using ZenleRo.Server;

namespace ZenleRo.Tests
{
    public class ServiceStatusTests
    {
        /// <summary>
        /// Row 2 of the menu's navigation list opens the status tiles.
        /// </summary>
        const string ServicesRow = "tap navigationList 2";

        [Fact]
        public void RequestedListsOnlyTheUsersInitiatedRequests()
        {
            var data = TestData.Catalogue(TestData.Ann());
            // Only the first seeded request is both the user's and Initiated; the other two differ
            // in status or in owner and must stay hidden.
            TestData.Request(data, 1, "u-ann", RequestStatus.Initiated, "Leak");
            TestData.Request(data, 2, "u-ann", RequestStatus.Accepted, "Wiring");
            TestData.Request(data, 3, "u-other", RequestStatus.Initiated, "Other");
            using (var session = new Session(data, TestData.Ann()))
            {
                string shown = session.Do(ServicesRow, "tap btnRequested");
                Assert.IsType<RequestedServices>(session.Top);
                // Rows show the request's Description, which TestData builds as the title plus "
                // problem".
                Assert.Contains("Leak problem", shown);
                Assert.DoesNotContain("Wiring", shown);
                Assert.DoesNotContain("Other", shown);
            }
        }

        /// <summary>
        /// Each status list opens its own detail page with the request's materials, its action
        /// changes the request's status, and its phone button dials.
        /// </summary>
        [Theory]
        [InlineData(RequestStatus.Pendding, "btnPending", typeof(ServicesDetailPage), "Accept", RequestStatus.Accepted, "ALERT Accepted", "DIAL +15550100000")]
        [InlineData(RequestStatus.Accepted, "btnAccepted", typeof(AcceptedServicesDetails), "Reject", RequestStatus.Canceled, "ALERT Cancelled", "DIAL +920000000000")]
        [InlineData(RequestStatus.InProgress, "btnInProcess", typeof(In_Process_ServicesDetails), "Report an Issue", RequestStatus.Disputed, "ALERT Issue Reported", "DIAL +925550100100")]
        [InlineData(RequestStatus.Completed, "btnCompleted", typeof(CompletedServicesDetails), "Report an Issue", RequestStatus.Disputed, "ALERT Issue Reported", "DIAL +920000000000")]
        [InlineData(RequestStatus.Canceled, "btnCancelled", typeof(CancelledServicesDetails), "Request Again", RequestStatus.Initiated, "ALERT Requested", "DIAL +10005550100")]
        public void StatusListOpensTheDetailsWhoseActionChangesTheStatus(RequestStatus status, string tile, System.Type detailPage, string action, RequestStatus after, string alert, string dial)
        {
            var data = TestData.Catalogue(TestData.Ann());
            // Request 7 gets a material named "Leak part" with quantity 3, and services 1 and 2.
            var request = TestData.Request(data, 7, "u-ann", status, "Leak");
            using (var session = new Session(data, TestData.Ann()))
            {
                string shown = session.Do(ServicesRow, "tap " + tile);
                Assert.Contains("Leak problem", shown);
                shown = session.Do("tap listView 1");
                Assert.IsType(detailPage, session.Top);
                Assert.Contains("Name: | Leak part | Quantity: | 3", shown);
                // The request's service ids 1 and 2 are shown as the services' names, joined by a
                // comma in id order.
                Assert.Contains("Plumbing, Electrical", shown);
                Assert.Contains(alert, session.Do("tap " + action));
                // The action updates the same object the test holds, because the backend works on
                // the shared StoreData.
                Assert.Equal(after, request.RequestStatus);
                Assert.Contains(dial, session.Do("tap btnPhone"));
            }
        }

        [Fact]
        public void AnEmptyStatusListShowsItsNoRecordsLabel()
        {
            using (var session = new Session(TestData.Catalogue(TestData.Ann()), TestData.Ann()))
            {
                // Nothing is seeded, so the Accepted list is empty.
                string shown = session.Do(ServicesRow, "tap btnAccepted");
                Assert.Contains("There are no accepted services to show...", shown);
                // An empty list prints its label in place of any listView block.
                Assert.DoesNotContain("listView:", shown);
            }
        }
    }
}

/*
 * Checks the quotation lists and their detail pages for the signed-in user. Each case seeds one
 * quotation of the user and one of another user with the same status. It opens the matching tile,
 * checks that only the user's quotation is listed, opens the detail page and taps its action. The
 * case then passes only if the user's quotation moved to the new status and the other one kept the
 * old status.
 */
using Xunit;
using ZenleRo.Models;

namespace ZenleRo.Tests
{
    public class QuotationTests
    {
        /// <summary>
        /// Row 3 of the menu's navigation list opens the quotation tiles.
        /// </summary>
        const string QuotationsRow = "tap navigationList 3";

        /// <summary>
        /// Each quotation list shows the user's quotations of its status; the detail page shows
        /// the request, the quotation and its materials, and its action changes the status.
        /// </summary>
        [Theory]
        [InlineData(QoutationStatus.Pending, "btnPending", typeof(PendingQoutationsDetails), "Accept", QoutationStatus.Accepted, "ALERT Accepted")]
        [InlineData(QoutationStatus.Pending, "btnPending", typeof(PendingQoutationsDetails), "Cancel", QoutationStatus.Rejected, "ALERT Cancelled")]
        [InlineData(QoutationStatus.Accepted, "btnAccepted", typeof(AcceptedQoutationDetails), "Reject", QoutationStatus.Rejected, "ALERT Cancelled")]
        [InlineData(QoutationStatus.InProcess, "btnInProcess", typeof(InProcessQoutationDetails), "Complete", QoutationStatus.Completed, "ALERT Completed")]
        [InlineData(QoutationStatus.InProcess, "btnInProcess", typeof(InProcessQoutationDetails), "Report an Issue", QoutationStatus.Disputed, "ALERT Issue Reported")]
        [InlineData(QoutationStatus.Completed, "btnCompleted", typeof(CompletedQoutationDetails), "Report an Issue", QoutationStatus.Disputed, "ALERT Issue Reported")]
        [InlineData(QoutationStatus.Rejected, "btnCancelled", typeof(CancelledQoutationDetails), "Re Qoute", QoutationStatus.Reqoutation, "ALERT Reqoute")]
        public void QuotationListOpensTheDetailsWhoseActionChangesTheStatus(QoutationStatus status, string tile, System.Type detailPage, string action, QoutationStatus after, string alert)
        {
            // The request is Accepted, so only the quotation's status decides which list the
            // request appears in.
            var data = TestData.Catalogue(TestData.Ann());
            var request = TestData.Request(data, 4, "u-ann", RequestStatus.Accepted, "Leak");
            var qoutation = TestData.Qoutation(data, 9, request, status);
            // This quotation has the same status but belongs to another user's request, so it
            // checks that lists are filtered by user and that actions change only the chosen
            // quotation.
            var other = TestData.Qoutation(data, 10, TestData.Request(data, 5, "u-other", RequestStatus.Accepted, "Other"), status);
            using (var session = new Session(data, TestData.Ann()))
            {
                // The list shows each quotation by its Description, which TestData sets to "Quote
                // " plus the id.
                string shown = session.Do(QuotationsRow, "tap " + tile);
                Assert.Contains("Quote 9", shown);
                Assert.DoesNotContain("Quote 10", shown);
                string list = session.Top.Title;
                shown = session.Do("tap listView 1");
                Assert.IsType(detailPage, session.Top);
                // Each detail page's title is its list's title with "Qoutations" replaced, so the
                // pair of pages must keep matching names.
                Assert.Equal(list.Replace("Qoutations", "Qoutation Details"), session.Top.Title);
                // The detail page also shows the linked request, whose description TestData builds
                // as the title plus " problem".
                Assert.Contains("Leak problem", shown);
                // Materials are linked by QoutationId; TestData gives quotation 9 a material named
                // "Quoted part 9" with quantity 2.
                Assert.Contains("Name: | Quoted part 9 | Quantity: | 2", shown);
                Assert.Contains(alert, session.Do("tap " + action));
                Assert.Equal(after, qoutation.QoutationStatus);
                Assert.Equal(status, other.QoutationStatus);
            }
        }

        [Theory]
        [InlineData("btnCompleted", "There are no Completed Qoutations")]
        [InlineData("btnCancelled", "There are no Cancelled Qoutations")]
        [InlineData("btnInProcess", "There are no In-Process Qoutations")]
        public void AnEmptyQuotationListSaysWhichListIsEmpty(string tile, string message)
        {
            // No quotations are seeded, so every tile finds an empty list.
            using (var session = new Session(TestData.Catalogue(TestData.Ann()), TestData.Ann()))
            {
                // An empty list is reported by an alert that names the list, rather than by
                // opening an empty page.
                Assert.Contains($"ALERT Not Found...: {message} [OK]", session.Do(QuotationsRow, "tap " + tile));
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;
using ZenleRo.Models;
using ZenleRo.Server;

namespace ZenleRo.Tests
{
    /// <summary>The server stand-in's rules that the app rests on, called as the app calls them.</summary>
    public sealed class BackendTests : IDisposable
    {
        /// <summary>
        /// Seeded with the catalogue and the single user u-ann. The server's handlers work on this
        /// same object, so a change made on either side shows on the other.
        /// </summary>
        readonly StoreData data = TestData.Catalogue(TestData.Ann());
        readonly WebApplication server;
        readonly string url;
        readonly HttpClient client = new HttpClient();

        public BackendTests()
        {
            // Start binds port 0, so the system picks a free port, and url is the address the
            // server reports for it.
            server = Backend.Start(data, out url);
        }

        public void Dispose() => server.StopAsync().GetAwaiter().GetResult();

        /// <summary>
        /// Newtonsoft writes PascalCase names, and the server's minimal-API binding reads JSON
        /// names case-insensitively, so the bodies bind. Each call blocks on Result, so it has
        /// finished before the next line reads data.
        /// </summary>
        HttpResponseMessage Post(string path, object body) =>
            client.PostAsync(url + path, new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json")).Result;

        HttpResponseMessage Get(string path) => client.GetAsync(url + path).Result;

        static string Body(HttpResponseMessage response) => response.Content.ReadAsStringAsync().Result;

        [Fact]
        public void AKnownNumberSignsInAgainAsTheSameUser()
        {
            // The code texted here is the one RegisterUserFirstStep compares against. Ann's number
            // is already stored, so she signs in again as u-ann with only her TokenId replaced,
            // and the list keeps one user.
            Post("/api/users/SendOTP", new { PhoneNumber = "03001112222", OTP = "123456" });
            var response = Post("/api/users/RegisterUserFirstStep", new FirstRegisterViewModel { PhoneNumber = "03001112222", TokenId = "player-2", OTP = "123456" });
            Assert.Equal(HttpStatusCode.Created, response.StatusCode);
            Assert.Equal("u-ann", JsonConvert.DeserializeObject<UserReturnviewModel>(Body(response)).Id);
            Assert.Single(data.Users);
            Assert.Equal("player-2", data.Users[0].TokenId);

            // A number not yet stored gets a new user with a new Guid id, so the count goes to
            // two.
            Post("/api/users/SendOTP", new { PhoneNumber = "03007778888", OTP = "654321" });
            response = Post("/api/users/RegisterUserFirstStep", new FirstRegisterViewModel { PhoneNumber = "03007778888", OTP = "654321" });
            Assert.Equal(HttpStatusCode.Created, response.StatusCode);
            Assert.NotEqual("u-ann", JsonConvert.DeserializeObject<UserReturnviewModel>(Body(response)).Id);
            Assert.Equal(2, data.Users.Count);
        }

        /// <summary>
        /// Each case gives a path, a body that the handler refuses and the status it refuses with.
        /// The test below also checks that the store is left as it was.
        /// </summary>
        public static IEnumerable<object[]> Refusals()
        {
            // These users are built from Ann with one field changed. stranger has an id that no
            // user has: 400 from RegisterUserSecondStep, 404 from UpdateUserProfile. noAddress
            // fails the required-field check. wrongPhone has Ann's id but another number, and
            // RemoveAccount needs both to match.
            var ann = TestData.Ann();
            var stranger = TestData.Ann();
            stranger.Id = "u-nobody";
            var noAddress = TestData.Ann();
            noAddress.Address = "";
            var wrongPhone = TestData.Ann();
            wrongPhone.Phonenumber = "03009999999";
            var annRequest = new Request { UserId = "u-ann", Description = "Leak" };
            var plumbing = new List<Models.Services> { new Models.Services { Id = 1 } };
            yield return new object[] { "/api/users/SendOTP", new { PhoneNumber = "", OTP = "123456" }, 400 };
            // An empty model has no phone number, which fails the first check of
            // RegisterUserFirstStep.
            yield return new object[] { "/api/users/RegisterUserFirstStep", new FirstRegisterViewModel(), 400 };
            // A number that no code was texted to.
            yield return new object[] { "/api/users/RegisterUserFirstStep", new FirstRegisterViewModel { PhoneNumber = "03001112222", OTP = "123456" }, 400 };
            yield return new object[] { "/api/users/RegisterUserSecondStep", stranger, 400 };
            yield return new object[] { "/api/users/RegisterUserSecondStep", noAddress, 400 };
            yield return new object[] { "/api/users/UpdateUserProfile", stranger, 404 };
            yield return new object[] { "/api/users/UpdateUserProfile", noAddress, 400 };
            yield return new object[] { "/api/users/RemoveAccount", wrongPhone, 404 };
            // The contact has no message, so it fails the required-field check with 400.
            yield return new object[] { "/api/app/Contact", new Contact { Name = "Ann", Phonenumber = "0300" }, 400 };
            yield return new object[] { "/api/app/generaterequest", new RequestViewModel { Request = new Request { UserId = "u-nobody", Description = "Leak" }, Services = plumbing }, 400 };
            yield return new object[] { "/api/app/generaterequest", new RequestViewModel { Request = annRequest, Services = new List<Models.Services>() }, 400 };
            // Id 99 expects that no request and no quotation in the catalogue has that id. These
            // handlers return 404 only when their lookup finds nothing.
            yield return new object[] { "/api/app/ChangeRequestStatus", new ChangeServiceStatus { RequestId = 99, RequestStatus = RequestStatus.Accepted }, 404 };
            yield return new object[] { "/api/app/ChangeQoutationStatus", new ChangeQoutationStatusModel { QoutationId = 99, QoutationStatus = QoutationStatus.Accepted }, 404 };
            // CreatePurchase answers each refusal with 404: an unknown user, no items, or an item
            // whose product id is not in the catalogue.
            yield return new object[] { "/api/app/CreatePurchase", new CreatePurchaseModel { UserId = "u-nobody", PurchasedItems = new List<PurchasedProductModel> { new PurchasedProductModel { ProductId = 1, ProductQuantity = 1 } } }, 404 };
            yield return new object[] { "/api/app/CreatePurchase", new CreatePurchaseModel { UserId = "u-ann", PurchasedItems = new List<PurchasedProductModel>() }, 404 };
            yield return new object[] { "/api/app/CreatePurchase", new CreatePurchaseModel { UserId = "u-ann", PurchasedItems = new List<PurchasedProductModel> { new PurchasedProductModel { ProductId = 42, ProductQuantity = 1 } } }, 404 };
        }

        [Theory]
        [MemberData(nameof(Refusals))]
        public void RefusedCallsChangeNothing(string path, object body, int status)
        {
            // The whole store is serialised before and after the call, so any list changed by a
            // refused call fails the test. The texted codes live outside StoreData and are not
            // covered by this check.
            string before = JsonConvert.SerializeObject(data);
            Assert.Equal(status, (int)Post(path, body).StatusCode);
            Assert.Equal(before, JsonConvert.SerializeObject(data));
        }

        [Fact]
        public void RequestListsFilterByUserAndStatus()
        {
            // TestData.Request adds a request to data with this id, user, status and description.
            // The expected services, remarks and materials below come from what it stores.
            TestData.Request(data, 1, "u-ann", RequestStatus.Accepted, "Leak");
            TestData.Request(data, 2, "u-ann", RequestStatus.Completed, "Wiring");
            TestData.Request(data, 3, "u-other", RequestStatus.Accepted, "Other");
            var response = Post("/api/app/getRequestsByStatus", new GetRequestViewModel { UserId = "u-ann", Status = RequestStatus.Accepted });
            // The list comes back as 302 with no Location header, so the client has nothing to
            // follow and returns the 302 itself.
            Assert.Equal(HttpStatusCode.Found, response.StatusCode);
            Assert.Null(response.Headers.Location);
            var listed = Assert.Single(JsonConvert.DeserializeObject<List<RequestModel>>(Body(response)));
            // ServiceRequests is the service names, joined with a comma and a space in the order
            // of the request's ServiceIds, each looked up in the catalogue's services.
            Assert.Equal((1, "Plumbing, Electrical", "We will bring the parts."), (listed.Id, listed.ServiceRequests, listed.Remarks));

            // None of Ann's requests has status Initiated, so the empty list gives 404.
            Assert.Equal(HttpStatusCode.NotFound, Post("/api/app/getRequestsByStatus", new GetRequestViewModel { UserId = "u-ann", Status = RequestStatus.Initiated }).StatusCode);
            // Another user's request has no details for this user.
            Assert.Equal(HttpStatusCode.NotFound, Post("/api/app/GetRequestDetailsById", new GetRequestDetailsViewModel { UserId = "u-ann", RequestId = 3 }).StatusCode);
            // Found for Ann's own request 1 means TestData.Request stored materials with that
            // RequestId. The details are built only from those.
            Assert.Equal(HttpStatusCode.Found, Post("/api/app/GetRequestDetailsById", new GetRequestDetailsViewModel { UserId = "u-ann", RequestId = 1 }).StatusCode);
        }

        [Fact]
        public void QuotationListsFilterByTheRequestsUserAndStatus()
        {
            var request = TestData.Request(data, 1, "u-ann", RequestStatus.Accepted, "Leak");
            var qoutation = TestData.Qoutation(data, 5, request, QoutationStatus.Pending);
            // Quotation 6 belongs to another user's request, so the handler skips it and Ann gets
            // only quotation 5.
            TestData.Qoutation(data, 6, TestData.Request(data, 2, "u-other", RequestStatus.Accepted, "Other"), QoutationStatus.Pending);
            var response = Post("/api/app/GetQoutationsByStatus", new QoutationByStatusModel { UserId = "u-ann", QoutationStatus = QoutationStatus.Pending });
            var summary = Assert.Single(JsonConvert.DeserializeObject<List<QoutationsSummaryViewModel>>(Body(response)));
            // The handler attaches the matching request to the quotation before returning it,
            // which is how the description reaches the summary.
            Assert.Equal((5, "Leak problem"), (summary.Qoutation.Id, summary.Qoutation.Request.Description));
            Assert.Equal("Quoted part 5", Assert.Single(summary.Materials).MaterialName);
            // None of Ann's quotations is Completed, so the handler answers 404.
            Assert.Equal(HttpStatusCode.NotFound, Post("/api/app/GetQoutationsByStatus", new QoutationByStatusModel { UserId = "u-ann", QoutationStatus = QoutationStatus.Completed }).StatusCode);

            Assert.Equal(HttpStatusCode.OK, Post("/api/app/ChangeQoutationStatus", new ChangeQoutationStatusModel { QoutationId = 5, QoutationStatus = QoutationStatus.Accepted }).StatusCode);
            Assert.Equal(QoutationStatus.Accepted, qoutation.QoutationStatus);
            // ChangeQoutationStatus stamps LastModified with the server's local time. The
            // one-minute window leaves room for a slow run.
            Assert.True(qoutation.LastModified > DateTime.Now.AddMinutes(-1));
        }

        [Fact]
        public void PurchaseAmountsComeFromTheCatalogue()
        {
            // The price and subtotal sent for item 1, and the total of 2, are ignored: the handler
            // prices each item from the catalogue and adds the store's ShippingAmount. Here 3 of
            // product 1 and 2 of product 2 sum to 1350. Shipping is 150, so the total is 1500, and
            // a new purchase is always Pending.
            var items = new List<PurchasedProductModel>
            {
                new PurchasedProductModel { ProductId = 1, ProductQuantity = 3, Price = 1, SubTotal = 1 },
                new PurchasedProductModel { ProductId = 2, ProductQuantity = 2 }
            };
            Assert.Equal(HttpStatusCode.OK, Post("/api/app/CreatePurchase", new CreatePurchaseModel { UserId = "u-ann", TotalAmount = 2, PurchasedItems = items }).StatusCode);
            var purchase = Assert.Single(data.Purchases);
            Assert.Equal((1350.0, 150.0, 1500.0, PurchaseStatus.Pending), (purchase.PurchaseAmount, purchase.ShippingAmount, purchase.TotalAmount, purchase.Status));

            // Query keys bind case-insensitively, so UserId fills the handler's userId.
            var response = Get("/api/app/GetPurchaseDetails?UserId=u-ann");
            var listed = Assert.Single(JArray.Parse(Body(response)));
            Assert.Equal("Water Tap", (string)listed["purchaseDetail"][0]["product"]["name"]);
            // The handler copies each detail with its Product filled in but Purchase left unset,
            // so it serialises as null. Results.Json writes camelCase names.
            Assert.Equal(JTokenType.Null, listed["purchaseDetail"][0]["purchase"].Type);
            // u-other has no purchases, so the handler answers 404.
            Assert.Equal(HttpStatusCode.NotFound, Get("/api/app/GetPurchaseDetails?UserId=u-other").StatusCode);
            // The test expects 404 for service 9, which the handler gives when no product has that
            // ServiceId.
            Assert.Equal(HttpStatusCode.NotFound, Get("/api/app/getproductsbyservice/?ServiceId=9").StatusCode);
        }
    }
}

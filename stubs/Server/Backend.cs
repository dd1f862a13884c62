// Stand-in for the app's REST backend, which is not part of this repository: the endpoints that the
// app calls, with the statuses and bodies that its code checks, computed from the data in memory.
// Texting a code is not rebuilt: the server prints the text it would send.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using ZenleRo.Models;

namespace ZenleRo.Server
{
    public class OtpRequest
    {
        public string PhoneNumber { get; set; }

        public string OTP { get; set; }
    }

    public static class Backend
    {
        public static void Main(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            string dataPath = builder.Configuration["data"] ?? System.IO.Path.Combine(AppContext.BaseDirectory, "data.json");
            var app = builder.Build();
            Map(app, StoreData.Load(dataPath));
            app.Run();
        }

        /// <summary>Starts a server on a free loopback port and gives its address.</summary>
        public static WebApplication Start(StoreData data, out string url)
        {
            var builder = WebApplication.CreateBuilder();
            builder.WebHost.UseUrls("http://127.0.0.1:0");
            builder.Logging.ClearProviders();
            var app = builder.Build();
            Map(app, data);
            app.StartAsync().GetAwaiter().GetResult();
            url = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            return app;
        }

        static IResult Message(int status, string text) => Results.Text(text, statusCode: status);

        /// <summary>302 Found with the list and no Location header: the app reads it as success.</summary>
        static IResult Found(object value) => Results.Json(value, statusCode: StatusCodes.Status302Found);

        public static void Map(WebApplication app, StoreData data)
        {
            // One request at a time works on the data.
            object gate = new object();
            IResult Locked(Func<IResult> handler)
            {
                lock (gate)
                    return handler();
            }
            StoredUser FindUser(string id) => data.Users.FirstOrDefault(u => u.Id == id);
            // The last code texted to each number.
            var codes = new Dictionary<string, string>();

            app.MapGet("/api/app/getAppIcons", () => Locked(() => Results.Json(data.Company)));

            app.MapGet("/api/app/getservices", () => Locked(() => Results.Json(data.Services)));

            app.MapPost("/api/users/SendOTP", (OtpRequest otp) => Locked(() =>
            {
                if (string.IsNullOrEmpty(otp.PhoneNumber) || string.IsNullOrEmpty(otp.OTP))
                    return Message(400, "Phone number and code are required.");
                codes[otp.PhoneNumber] = otp.OTP;
                Console.WriteLine($"SMS to {otp.PhoneNumber}: Your verification code is {otp.OTP}");
                return Results.Ok();
            }));

            app.MapPost("/api/users/RegisterUserFirstStep", (FirstRegisterViewModel model) => Locked(() =>
            {
                if (string.IsNullOrEmpty(model.PhoneNumber))
                    return Message(400, "Phone number is required.");
                if (!codes.TryGetValue(model.PhoneNumber, out string code) || code != model.OTP)
                    return Message(400, "OTP didn't match.");
                // A known number signs in again as the same user.
                var user = data.Users.FirstOrDefault(u => u.Phonenumber == model.PhoneNumber);
                if (user == null)
                {
                    user = new StoredUser { Id = Guid.NewGuid().ToString(), Phonenumber = model.PhoneNumber };
                    data.Users.Add(user);
                }
                user.TokenId = model.TokenId;
                return Results.Json(user, statusCode: 201);
            }));

            app.MapPost("/api/users/RegisterUserSecondStep", (UserReturnviewModel model) => Locked(() =>
            {
                var user = FindUser(model.Id);
                if (user == null)
                    return Message(400, "No such user.");
                if (MissesProfileFields(model))
                    return Message(400, "First name, last name and address are required.");
                SaveProfile(user, model);
                return Results.Json(user, statusCode: 201);
            }));

            app.MapPost("/api/users/UpdateUserProfile", (UserReturnviewModel model) => Locked(() =>
            {
                var user = FindUser(model.Id);
                if (user == null)
                    return Message(404, "No such user.");
                if (MissesProfileFields(model))
                    return Message(400, "First name, last name and address are required.");
                SaveProfile(user, model);
                return Results.Json(user);
            }));

            app.MapPost("/api/users/RemoveAccount", (UserReturnviewModel model) => Locked(() =>
            {
                var user = data.Users.FirstOrDefault(u => u.Id == model.Id && u.Phonenumber == model.Phonenumber);
                if (user == null)
                    return Results.NotFound();
                data.Users.Remove(user);
                return Results.Ok();
            }));

            app.MapPost("/api/app/Contact", (Contact contact) => Locked(() =>
            {
                if (string.IsNullOrEmpty(contact.Name) || string.IsNullOrEmpty(contact.Phonenumber) || string.IsNullOrEmpty(contact.Message))
                    return Results.BadRequest();
                data.Contacts.Add(contact);
                return Results.Ok();
            }));

            app.MapPost("/api/app/generaterequest", (RequestViewModel model) => Locked(() =>
            {
                var sent = model.Request;
                if (sent == null || FindUser(sent.UserId) == null)
                    return Message(400, "Unknown user.");
                if (string.IsNullOrEmpty(sent.Description))
                    return Message(400, "Please describe the problem.");
                if (model.Services == null || model.Services.Count == 0)
                    return Message(400, "Please choose at least one service.");
                var request = new StoredRequest
                {
                    Id = data.Requests.Select(r => r.Id).DefaultIfEmpty().Max() + 1,
                    Title = sent.Title,
                    RequestStatus = sent.RequestStatus,
                    Description = sent.Description,
                    Address = sent.Address,
                    Latitude = sent.Latitude,
                    Longitude = sent.Longitude,
                    EntryDate = DateTime.Now,
                    VisitingTime = sent.VisitingTime,
                    UserId = sent.UserId,
                    ServiceIds = model.Services.Select(s => s.Id).ToList()
                };
                data.Requests.Add(request);
                return Results.Json(request, statusCode: 201);
            }));

            app.MapPost("/api/app/getRequestsByStatus", (GetRequestViewModel model) => Locked(() =>
            {
                var requests = data.Requests.Where(r => r.UserId == model.UserId && r.RequestStatus == model.Status)
                    .Select(r => new RequestModel
                    {
                        Id = r.Id,
                        Title = r.Title,
                        Description = r.Description,
                        Address = r.Address,
                        VisitingTime = r.VisitingTime,
                        AvalibilityTiming = r.AvalibilityTiming,
                        VisitingCharges = r.VisitingCharges,
                        Cost = r.Cost,
                        ServiceRequests = string.Join(", ", r.ServiceIds.Select(id => data.Services.FirstOrDefault(s => s.Id == id)?.Name)),
                        Remarks = r.Remarks
                    }).ToList();
                return requests.Count == 0 ? Results.NotFound() : Found(requests);
            }));

            app.MapPost("/api/app/GetRequestDetailsById", (GetRequestDetailsViewModel model) => Locked(() =>
            {
                var request = data.Requests.FirstOrDefault(r => r.Id == model.RequestId && r.UserId == model.UserId);
                var details = data.Materials.Where(m => request != null && m.RequestId == request.Id)
                    .Select(m => new DetailsViewModel { MaterialName = m.MaterialName, MaterialQuantity = m.MaterialQuantity }).ToList();
                return details.Count == 0 ? Results.NotFound() : Found(details);
            }));

            app.MapPost("/api/app/ChangeRequestStatus", (ChangeServiceStatus model) => Locked(() =>
            {
                var request = data.Requests.FirstOrDefault(r => r.Id == model.RequestId);
                if (request == null)
                    return Message(404, "No such request.");
                request.RequestStatus = model.RequestStatus;
                return Results.Ok();
            }));

            app.MapPost("/api/app/GetQoutationsByStatus", (QoutationByStatusModel model) => Locked(() =>
            {
                var summaries = new List<QoutationsSummaryViewModel>();
                foreach (var qoutation in data.Qoutations.Where(q => q.QoutationStatus == model.QoutationStatus))
                {
                    var request = data.Requests.FirstOrDefault(r => r.Id == qoutation.RequestId && r.UserId == model.UserId);
                    if (request == null)
                        continue;
                    qoutation.Request = request;
                    summaries.Add(new QoutationsSummaryViewModel
                    {
                        Qoutation = qoutation,
                        Materials = data.Materials.Where(m => m.QoutationId == qoutation.Id)
                            .Select(m => new Material { MaterialName = m.MaterialName, MaterialQuantity = m.MaterialQuantity }).ToList()
                    });
                }
                return summaries.Count == 0 ? Message(404, "No quotations found.") : Results.Json(summaries);
            }));

            app.MapPost("/api/app/ChangeQoutationStatus", (ChangeQoutationStatusModel model) => Locked(() =>
            {
                var qoutation = data.Qoutations.FirstOrDefault(q => q.Id == model.QoutationId);
                if (qoutation == null)
                    return Message(404, "No such quotation.");
                qoutation.QoutationStatus = model.QoutationStatus;
                qoutation.LastModified = DateTime.Now;
                return Results.Ok();
            }));

            app.MapGet("/api/app/getproducts", () => Locked(() => Results.Json(data.Products)));

            app.MapGet("/api/app/getproductsbyservice", (int serviceId) => Locked(() =>
            {
                var products = data.Products.Where(p => p.ServiceId == serviceId).ToList();
                return products.Count == 0 ? Message(404, "No products for this service.") : Results.Json(products);
            }));

            app.MapPost("/api/app/CreatePurchase", (CreatePurchaseModel model) => Locked(() =>
            {
                var items = model.PurchasedItems ?? new List<PurchasedProductModel>();
                if (FindUser(model.UserId) == null || items.Count == 0 || items.Any(i => !data.Products.Any(p => p.Id == i.ProductId)))
                    return Results.NotFound();
                var purchase = new Purchase
                {
                    Id = data.Purchases.Select(p => p.Id).DefaultIfEmpty().Max() + 1,
                    PurchaseDate = DateTime.Now,
                    Status = PurchaseStatus.Pending,
                    ShippingAmount = data.ShippingAmount,
                    UserId = model.UserId
                };
                foreach (var item in items)
                {
                    var product = data.Products.First(p => p.Id == item.ProductId);
                    var detail = new PurchaseDetail
                    {
                        Id = data.PurchaseDetails.Select(d => d.Id).DefaultIfEmpty().Max() + 1,
                        Quantity = item.ProductQuantity,
                        Price = product.Price,
                        SubTotal = product.Price * item.ProductQuantity,
                        ProductId = product.Id,
                        PurchaseId = purchase.Id
                    };
                    data.PurchaseDetails.Add(detail);
                    purchase.PurchaseAmount += detail.SubTotal;
                }
                purchase.TotalAmount = purchase.PurchaseAmount + purchase.ShippingAmount;
                data.Purchases.Add(purchase);
                return Results.Json(purchase);
            }));

            app.MapGet("/api/app/GetPurchaseDetails", (string userId) => Locked(() =>
            {
                var purchases = data.Purchases.Where(p => p.UserId == userId).Select(p => new PurchaseDetailsViewModel
                {
                    Purchase = p,
                    PurchaseDetail = data.PurchaseDetails.Where(d => d.PurchaseId == p.Id).Select(d => new PurchaseDetail
                    {
                        Id = d.Id,
                        Quantity = d.Quantity,
                        Price = d.Price,
                        SubTotal = d.SubTotal,
                        ProductId = d.ProductId,
                        Product = data.Products.FirstOrDefault(pr => pr.Id == d.ProductId),
                        PurchaseId = d.PurchaseId
                    }).ToList()
                }).ToList();
                return purchases.Count == 0 ? Message(404, "You have no purchases yet.") : Results.Json(purchases);
            }));
        }

        static bool MissesProfileFields(UserReturnviewModel model) =>
            string.IsNullOrEmpty(model.FirstName) || string.IsNullOrEmpty(model.LastName) || string.IsNullOrEmpty(model.Address);

        static void SaveProfile(StoredUser user, UserReturnviewModel model)
        {
            user.FirstName = model.FirstName;
            user.LastName = model.LastName;
            user.Email = model.Email;
            user.Address = model.Address;
        }
    }
}

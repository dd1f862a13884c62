/*
 * Runs the app against an in-process backend for a test and gives the test a way to send text
 * commands and read what the phone printed. The constructor starts the backend on the given
 * StoreData unless told not to, points StandInDevice at a fresh temporary folder, and stores the
 * signed-in user before the Phone starts. Everything the phone prints goes into one StringWriter,
 * and Do returns only the part added by its own commands. Dispose stops the backend and deletes
 * the folder. TestData builds the catalogue, requests and quotations that tests seed into that
 * StoreData.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using ZenleRo.Host;
using ZenleRo.Models;
using ZenleRo.Server;

// The app's tests share Xamarin.Forms' static state: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZenleRo.Tests
{
    /// <summary>
    /// The app on the phone stand-in against the server stand-in on a free loopback port, with a
    /// fresh phone storage.
    /// </summary>
    public sealed class Session : IDisposable
    {
        /// <summary>
        /// Null when the session was created with serverRunning false.
        /// </summary>
        readonly WebApplication server;
        /// <summary>
        /// The GUID in "N" format, 32 hex digits with no hyphens, gives each session its own
        /// folder.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "zenlero-test-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Every command's printout accumulates here for the session's whole life.
        /// </summary>
        readonly StringWriter output = new StringWriter();

        public Session(StoreData data, StoredUser signedIn = null, Location location = null, bool serverRunning = true)
        {
            Data = data;
            // Used only when no backend is started, so the phone still has an address; the "Server
            // Error" test in StartAndSignUpTests depends on nothing answering there.
            string url = "http://127.0.0.1:9";
            if (serverRunning)
                server = Backend.Start(data, out url);
            StandInDevice.DataFolder = folder;
            // A user stored under "User" before Start makes the app open on the menu; without one
            // it opens on SignUp.
            if (signedIn != null)
                Preferences.Set("User", JsonConvert.SerializeObject(signedIn));
            Phone = new Phone(output, url, folder, location);
            // Start runs last, after the folder and the user are in place.
            Phone.Start();
        }

        public StoreData Data { get; }

        public Phone Phone { get; }

        public string Output => output.ToString();

        public Page Top => Phone.TopPage;

        /// <summary>Runs the commands and gives what they printed, the last screen included.</summary>
        public string Do(params string[] commands)
        {
            // The current length marks where this call's output begins; if 120 characters were
            // already written, the result is the text from index 120 on.
            int start = output.GetStringBuilder().Length;
            foreach (string command in commands)
                Phone.Run(command);
            // Earlier output is cut off, so assertions see only what these commands produced.
            return output.ToString().Substring(start);
        }

        public string Screen => Phone.Screen();

        /// <summary>
        /// The raw JSON the app keeps under "User", or null when nothing is stored.
        /// </summary>
        public string StoredUser => Preferences.Get("User", null);

        public void Dispose()
        {
            // Stopping blocks until the backend has shut down.
            server?.StopAsync().GetAwaiter().GetResult();
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }
    }

    /// <summary>Test data that each test makes for itself.</summary>
    public static class TestData
    {
        /// <summary>
        /// The one user these tests sign in with; its Id is the one that seeded requests use to
        /// mark them as the user's own.
        /// </summary>
        public static StoredUser Ann() => new StoredUser { Id = "u-ann", FirstName = "Ann", LastName = "Khan", Email = "ann@mail.example", Address = "12 Main St", Phonenumber = "03001112222" };

        /// <summary>
        /// Two services and two products, one product per service, with a shipping amount of 150
        /// that checkout adds to every purchase. The given users become the backend's users, and an
        /// empty call gives a catalogue with no users.
        /// </summary>
        public static StoreData Catalogue(params StoredUser[] users)
        {
            return new StoreData
            {
                Company = new Company { Name = "Test Repairs", Tagline = "Fixed by noon", SplashImage = "logo.png" },
                ShippingAmount = 150,
                Services = new List<Models.Services>
                {
                    new Models.Services { Id = 1, Name = "Plumbing", Description = "Leaks and pipes" },
                    new Models.Services { Id = 2, Name = "Electrical", Description = "Wiring" }
                },
                Products = new List<StoredProduct>
                {
                    new StoredProduct { Id = 1, Name = "Water Tap", Description = "Chrome", Price = 250, ServiceId = 1 },
                    new StoredProduct { Id = 2, Name = "LED Bulb", Description = "12 watt", Price = 300, ServiceId = 2 }
                },
                Users = users.ToList()
            };
        }

        /// <summary>A request of the user with the provider's figures, its services and a material.</summary>
        public static StoredRequest Request(StoreData data, int id, string userId, RequestStatus status, string title)
        {
            var request = new StoredRequest
            {
                Id = id,
                Title = title,
                Description = title + " problem",
                UserId = userId,
                RequestStatus = status,
                VisitingCharges = 500,
                Cost = 1500,
                Remarks = "We will bring the parts.",
                ServiceIds = new List<int> { 1, 2 }
            };
            // The request and its material are added to the shared data, so the backend sees them
            // as soon as it is asked.
            data.Requests.Add(request);
            // The material is linked by RequestId, so detail pages list it under this request.
            data.Materials.Add(new StoredMaterial { MaterialName = title + " part", MaterialQuantity = 3, RequestId = id });
            return request;
        }

        public static Qoutation Qoutation(StoreData data, int id, StoredRequest request, QoutationStatus status)
        {
            // Description is what the quotation lists print, so tests find a quotation by the text
            // "Quote " followed by its id.
            var qoutation = new Qoutation { Id = id, RequestId = request.Id, QoutationStatus = status, MaterialCost = 800, Description = "Quote " + id };
            data.Qoutations.Add(qoutation);
            // Linked by QoutationId rather than RequestId, so it is listed with the quotation and
            // not with the request.
            data.Materials.Add(new StoredMaterial { MaterialName = "Quoted part " + id, MaterialQuantity = 2, QoutationId = id });
            return qoutation;
        }
    }
}

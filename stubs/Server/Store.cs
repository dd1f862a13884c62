// The backend stand-in's data: what the app's backend keeps, loaded from one JSON file and held in
// memory while the server runs. The provider's side (visiting charges, costs, quotations,
// materials) comes only from the file; the app only reads it.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using ZenleRo.Models;

namespace ZenleRo.Server
{
    public class StoreData
    {
        public Company Company { get; set; } = new Company();

        public double ShippingAmount { get; set; }

        public List<Models.Services> Services { get; set; } = new List<Models.Services>();

        public List<StoredProduct> Products { get; set; } = new List<StoredProduct>();

        public List<StoredUser> Users { get; set; } = new List<StoredUser>();

        public List<StoredRequest> Requests { get; set; } = new List<StoredRequest>();

        public List<Qoutation> Qoutations { get; set; } = new List<Qoutation>();

        public List<StoredMaterial> Materials { get; set; } = new List<StoredMaterial>();

        public List<Contact> Contacts { get; set; } = new List<Contact>();

        public List<Purchase> Purchases { get; set; } = new List<Purchase>();

        public List<PurchaseDetail> PurchaseDetails { get; set; } = new List<PurchaseDetail>();

        public static StoreData Load(string path)
        {
            return JsonSerializer.Deserialize<StoreData>(File.ReadAllText(path), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
        }
    }

    public class StoredProduct : Product
    {
        public int ServiceId { get; set; }
    }

    public class StoredUser : UserReturnviewModel
    {
        public string TokenId { get; set; }
    }

    public class StoredRequest : Request
    {
        public string Remarks { get; set; }

        public List<int> ServiceIds { get; set; } = new List<int>();
    }

    /// <summary>A material of a request (RequestId) or of a quotation (QoutationId).</summary>
    public class StoredMaterial : Material
    {
        public int? RequestId { get; set; }

        public int? QoutationId { get; set; }
    }
}

// The stand-in backend's in-memory state, loaded from seed.json at each server start.
using Newtonsoft.Json;
using ZaldaTia.Models;

namespace ZaldaTia.Api
{
    public class Store
    {
        public List<CountryEntry> Countries { get; set; } = new();
        public List<VendorCategory> VendorCategories { get; set; } = new();
        public List<TypeValue> TypeValues { get; set; } = new();
        public List<Supplier> Suppliers { get; set; } = new();
        public List<Promotion> Promotions { get; set; } = new();
        public List<BlogCategory> BlogCategories { get; set; } = new();
        public List<Slide> Slides { get; set; } = new();
        public WebContent Content { get; set; } = new();
        public List<StoredUser> Users { get; set; } = new();
        public List<UserNote> Notes { get; set; } = new();
        public List<CalendarEvent> Events { get; set; } = new();
        public List<WishList> WishLists { get; set; } = new();
        public List<Message> Messages { get; set; } = new();

        /// <summary>Folder of this server start's uploaded files, served under /Media/.</summary>
        [JsonIgnore] public string MediaFolder { get; set; }

        int lastId;
        public int NextId() => Interlocked.Increment(ref lastId);

        public static Store Load()
        {
            return JsonConvert.DeserializeObject<Store>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")));
        }
    }

    public class CountryEntry
    {
        public Country Country { get; set; }
        public bool ShowFacebookLogin { get; set; }
    }

    public class Supplier
    {
        public VendorItem Item { get; set; }
        public int CountryId { get; set; }
        public List<int> CategoryIds { get; set; } = new();
        public List<int> ValueIds { get; set; } = new();
        public bool Featured { get; set; }
    }

    public class TypeValue
    {
        public int CategoryId { get; set; }
        public VendorTypeValue Value { get; set; }
    }

    public class Promotion
    {
        public Blog Blog { get; set; }
        public int CountryId { get; set; }
        public bool Featured { get; set; }
    }

    /// <summary>A home (Ads false) or ads (Ads true) slide of one country, linking a supplier by id.</summary>
    public class Slide
    {
        public int Id { get; set; }
        public int CountryId { get; set; }
        public bool Ads { get; set; }
        public string Media { get; set; }
        public MediaType MediaType { get; set; }
        public int VendorItemId { get; set; }
    }

    public class StoredUser
    {
        public Users User { get; set; }
        public string Password { get; set; }
        public string FacebookId { get; set; }
        public string Token { get; set; }
    }

    public class Message
    {
        public string FullName { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }
        public string Comment { get; set; }
    }
}

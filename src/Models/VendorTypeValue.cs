namespace ZaldaTia.Models
{
    /// <summary>
    /// One value a supplier of a category can hold, such as a capacity or a style.
    /// </summary>
    public class VendorTypeValue
    {
        public int Id { get; set; }
        public string Title { get; set; }
    }
}

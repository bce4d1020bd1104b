/*
 * Search request naming a category id and a list of VendorTypeValue filters.
 */
using System.Collections.Generic;

namespace ZaldaTia.Models
{
    public class VendorItemSearch
    {
        public int CategoryId { get; set; }
        public List<VendorTypeValue> Values { get; set; }
    }
}

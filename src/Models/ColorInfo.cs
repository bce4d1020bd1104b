using System.Collections.Generic;

namespace ZaldaTia.Models
{
    /// <summary>
    /// The colour names a calendar event can take.
    /// </summary>
    public class ColorInfo
    {
        public List<string> Colors { get; } = new List<string> { "Red", "Orange", "Gold", "Green", "Blue", "Purple", "Pink", "Gray" };
    }
}

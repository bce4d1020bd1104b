/*
 * Holds an outcome with a Succeeded flag plus any number of IdentityError entries, each pairing a
 * code with a description.
 */
using System.Collections.Generic;

namespace ZaldaTia.Models
{
    public class IdentityResult {
        public bool Succeeded { get; set; }
        public IEnumerable<IdentityError> Errors { get; set; }
    }
    public class IdentityError
    {
        public string Code { get; set; }
        public string Description { get; set; }
    }
}

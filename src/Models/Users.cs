using System;

namespace ZaldaTia.Models
{
    /// <summary>
    /// A signed-in user as the server answers it; a null Id means no one is signed in.
    /// </summary>
    public class Users
    {
        public string Id { get; set; }
        public string UserName { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Age { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string Address { get; set; }
        public string PhoneNumber { get; set; }
        public DateTime? WeddingDate { get; set; }
        /// <summary>
        /// Path of the profile photo under Statics.MediaLink.
        /// </summary>
        public string Image { get; set; }
    }
}

/*
 * The profile the platform's Facebook sign-in returns; LoginPage stores and sends it.
 */
namespace ZaldaTia.Models
{
    public class FacebookProfile
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public Picture Picture { get; set; }
    }
}

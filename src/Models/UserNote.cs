/*
 * A titled note that belongs to the user whose Id is in UserId.
 */
namespace ZaldaTia.Models
{
    public class UserNote
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string UserId { get; set; }
    }
}

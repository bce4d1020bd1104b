using System;

namespace ZaldaTia.Models
{
    /// <summary>
    /// Color is a colour name, one of ColorInfo.Colors.
    /// </summary>
    public class CalendarEvent
    {
        public int Id { get; set; }
        public string Subject { get; set; }
        public string Color { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public string UserId { get; set; }
    }
}

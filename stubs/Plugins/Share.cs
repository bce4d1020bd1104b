// Stand-in for Plugin.Share, which no registry serves here: a share is printed instead of opening the
// phone's share sheet.
using System;
using System.Threading.Tasks;
using Plugin.Share.Abstractions;

namespace Plugin.Share.Abstractions
{
    public class ShareMessage
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public string Url { get; set; }
    }

    public interface IShare
    {
        Task<bool> Share(ShareMessage message);
    }
}

namespace Plugin.Share
{
    public static class CrossShare
    {
        public static IShare Current { get; } = new ShareImplementation();

        class ShareImplementation : IShare
        {
            public Task<bool> Share(ShareMessage message)
            {
                Console.WriteLine($"shared: {message.Title} | {message.Text} | {message.Url}");
                return Task.FromResult(true);
            }
        }
    }
}

// Stand-in for the share plugin, which is not served: it holds only what the pages call, and
// its Share writes the message to standard output, the stand-in phone's screen.
using System;
using Plugin.Share.Abstractions;

namespace Plugin.Share.Abstractions
{
    public class ShareMessage
    {
        public string Title { get; set; }
        public string Text { get; set; }
    }

    public interface IShare
    {
        void Share(ShareMessage message);
    }
}

namespace Plugin.Share
{
    public class CrossShare : IShare
    {
        public static IShare Current { get; } = new CrossShare();

        public void Share(ShareMessage message)
        {
            Console.WriteLine("Shared: " + message.Title + " " + message.Text);
        }
    }
}

using Xamarin.Forms;

namespace ZaldaTia.Models
{
    public static class ImageResizer
    {
        public static async System.Threading.Tasks.Task<byte[]> ResizeImage(byte[] imageData, float width, float height)
        {
            return new byte[0];
        }
    }
}

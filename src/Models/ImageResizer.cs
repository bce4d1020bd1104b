using SkiaSharp;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ZaldaTia.Models
{
    public static class ImageResizer
    {
        /// <summary>
        /// Decodes the image, scales it to width × height and gives it back encoded as JPEG.
        /// </summary>
        public static async Task<byte[]> ResizeImage(byte[] imageData, float width, float height)
        {
            return await Task.Run(() =>
            {
                using (SKBitmap original = SKBitmap.Decode(imageData))
                using (SKBitmap resized = original.Resize(new SKImageInfo((int)width, (int)height), SKFilterQuality.High))
                using (SKImage image = SKImage.FromBitmap(resized))
                using (SKData data = image.Encode(SKEncodedImageFormat.Jpeg, 90))
                {
                    return data.ToArray();
                }
            });
        }
    }
}

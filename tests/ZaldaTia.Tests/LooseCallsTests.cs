/*
 * Calls parts of the app directly rather than through the screen: the signing helper, the image
 * resizer and the About page's Learn more button. The last test still starts a phone so that the
 * opened address appears in its screen output.
 */
using SkiaSharp;
using Xamarin.Forms;
using Xunit;
using ZaldaTia.Host;
using ZaldaTia.Models;
using ZaldaTia.Views;

namespace ZaldaTia.Tests
{
    public class LooseCallsTests
    {
        [Fact]
        public void SignHashesTheSignedFieldsInTheirListedOrder()
        {
            // Only the names listed in signed_field_names are signed, in the listed order, so
            // swapping them to b,a must change the hash.
            var fields = new Dictionary<string, string> { ["a"] = "1", ["b"] = "2", ["signed_field_names"] = "a,b" };
            Assert.Equal("LbHUDFyu9cilYNkE4QM10vSfBYpEeoFtFVSIk59O/EK=", Security.sign(fields, "secret"));

            fields["signed_field_names"] = "b,a";
            Assert.Equal("I19m43WL5L3+ns0zBRhvAFvZVBiCTEN4slBlNtZoyZZ=", Security.sign(fields, "secret"));
        }

        [Fact]
        public async Task ResizeImageGivesAJpegOfTheAskedSize()
        {
            byte[] png;
            using (var bitmap = new SKBitmap(120, 80))
            {
                bitmap.Erase(SKColors.Red);
                using var data = SKImage.FromBitmap(bitmap).Encode(SKEncodedImageFormat.Png, 100);
                png = data.ToArray();
            }

            // A 120×80 red PNG asked for at 30×20 must come back as a JPEG of exactly that size.
            byte[] resized = await ImageResizer.ResizeImage(png, 30, 20);

            using var codec = SKCodec.Create(new SKMemoryStream(resized));
            Assert.Equal(SKEncodedImageFormat.Jpeg, codec.EncodedFormat);
            Assert.Equal(new SKSizeI(30, 20), codec.Info.Size);
        }

        [Fact]
        public async Task AboutPagesLearnMoreOpensItsAddress()
        {
            await using var phone = await Phone.StartAsync();
            var about = new AboutPage();
            // Learn more is reached through the page's layout: the last child of the stack inside
            // the scroll view in the grid's second child, so reshaping that layout breaks this
            // line.
            var learnMore = (Button)((StackLayout)((ScrollView)((Grid)about.Content).Children[1]).Content).Children.Last();

            ((IButtonController)learnMore).SendClicked();

            Assert.Equal("About", about.Title);
            Assert.Contains("opened: https://aka.ms/xamarin-quickstart", await phone.SendAsync(""));
        }
    }
}

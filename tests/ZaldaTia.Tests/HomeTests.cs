/*
 * Exercises the home and profile screens of a signed-up user through the phone's screen text. The
 * first test opens a supplier from its thumbnail and from a slide, and a promotion from its cover.
 * It then waits until six seconds after sign-up to check the wedding countdown and the carousel's
 * position. The second test leaves profile fields empty to get the list of required fields, then
 * fills them and adds a photo. It sends the update once while the server cannot store the photo
 * and once when it can.
 */
using SkiaSharp;
using Xunit;
using ZaldaTia.Host;

namespace ZaldaTia.Tests
{
    public class HomeTests
    {
        [Fact]
        public async Task HomeOpensSuppliersAndPromotionsTurnsItsSlidesAndCountsDownToTheWedding()
        {
            await using var phone = await Phone.StartAsync();
            await phone.SignUp("anna", "2030-06-20");
            // Timing starts right after sign-up, so the later delay makes the home screen about
            // six seconds old when it is read.
            var shown = System.Diagnostics.Stopwatch.StartNew();

            var supplier = await phone.Tap("Vendors/1/thumb.jpg");
            Assert.Contains("page: VendorPage \"Grand Rose Hall\"", supplier);
            await phone.SendAsync("back");
            Assert.Contains("page: VendorPage \"Grand Rose Hall\"", await phone.Tap("Sliders/home-hall.jpg"));
            await phone.SendAsync("back");

            var promotion = await phone.Tap("Blogs/6/cover.jpg");
            Assert.Contains("page: SinglePromotionPage", promotion);
            Assert.Contains("image: " + phone.ApiUrl + "/Media/Blogs/6/hall.jpg", promotion);
            Assert.Contains("<body><h2>Winter Hall Discount</h2><p>Halls booked", promotion);
            await phone.SendAsync("back");

            // Whole days from now to 20 June 2030, the date signed up with; the check accepts that
            // number or one less, so a day turning over between the two readings does not fail it.
            int days = (new DateTime(2030, 6, 20) - DateTime.Now).Days;
            await Task.Delay(TimeSpan.FromSeconds(6) - shown.Elapsed);
            var home = await phone.SendAsync("");
            Assert.True(home.Contains($"\n{days}\ndays") || home.Contains($"\n{days - 1}\ndays"), home);
            // This is the test title's "turns its slides": after the wait the three-item carousel
            // must stand at position 1.
            Assert.Contains("carousel: 3 items, position 1", home);
        }

        [Fact]
        public async Task UpdateProfileListsEmptyFieldsThenStoresWhatTheServerKept()
        {
            await using var phone = await Phone.StartAsync();
            await phone.SignUp("anna");
            await phone.Tap("usr.png");
            // Sign-up filled the last name, yet the alert below expects "Last Name is required",
            // so item 3 is the field emptied here by typing nothing after the space.
            await phone.SendAsync("type 3 ");

            var alert = await phone.Tap("Update");
            Assert.Contains("ALERT Alert: Please fill the following fields: / Last Name is required / Age is required / City is required / Country is required / Address is required / Phone Number is required", alert);

            // A 4×4 PNG is written to a unique temp file to act as the chosen photo; it must stay
            // on disk for the byte comparison at the end.
            string photo = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
            using (var bitmap = new SKBitmap(4, 4))
            using (var data = SKImage.FromBitmap(bitmap).Encode(SKEncodedImageFormat.Png, 100))
                File.WriteAllBytes(photo, data.ToArray());
            Assert.Contains("picture: ", await phone.Tap("Choose photo"));
            // Sending the path as a bare line answers the picture prompt that Choose photo opened.
            Assert.Contains("Profile Image: 1 Image added", await phone.SendAsync(photo));
            // Number finds the first line still showing an empty entry, so each value typed moves
            // the next empty field to the front; the values therefore go in the alert's order,
            // from Last Name to Phone Number.
            var fields = new[] { ("entry: \"\"", "Smith"), ("entry: \"\"", "31"), ("entry: \"\"", "Limassol"), ("entry: \"\"", "Cyprus"), ("entry: \"\"", "1 Main St"), ("entry: \"\"", "99123456") };
            foreach (var (empty, value) in fields)
                await phone.Type(empty, value);
            string media = phone.Store.MediaFolder;
            phone.Store.MediaFolder = photo;   // a file, so the server fails to store the photo
            Assert.Contains("ALERT Error: An error occured, please try again later", await phone.Tap("Update"));
            // Restoring the folder lets the same filled form succeed on the second Update without
            // retyping.
            phone.Store.MediaFolder = media;
            Assert.Contains("page: ProfilePage", await phone.Tap("Update"));

            var kept = Assert.Single(phone.Store.Users).User;
            // The server must keep the values as typed text, such as the age "31".
            Assert.Equal(("31", "Limassol", "99123456"), (kept.Age, kept.City, kept.PhoneNumber));
            // The photo served back under Media must equal the bytes written earlier.
            Assert.Equal(File.ReadAllBytes(photo), await new HttpClient().GetByteArrayAsync(phone.ApiUrl + "/Media/" + kept.Image));
            // Reopening the profile must show the server's image and the kept address.
            var reopened = await phone.Tap("usr.png");
            Assert.Contains("image: " + phone.ApiUrl + "/Media/" + kept.Image, reopened);
            Assert.Contains("entry: \"1 Main St\"", reopened);
        }
    }
}

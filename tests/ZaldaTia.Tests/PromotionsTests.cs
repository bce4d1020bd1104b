/*
 * Checks the Promos tab for a guest who picked Cyprus: it must show the featured strip and the
 * grid, and a promotion must open from the grid and from a featured cover. After a restart, Malta
 * must show neither.
 */
using Xunit;
using ZaldaTia.Host;

namespace ZaldaTia.Tests
{
    public class PromotionsTests
    {
        [Fact]
        public async Task PromosShowTheCountrysFeaturedStripAndGridAndOpenEachPromotion()
        {
            await using var phone = await Phone.StartAsync();
            await phone.Guest();

            var promos = await phone.SendAsync("tab Promos");
            Assert.Contains("Featured Promotions", promos);
            Assert.Contains("Spring Wedding Fair", promos);

            await phone.Tap("Honeymoon Giveaway");
            await phone.SendAsync("back");
            var fromGrid = await phone.Tap("Honeymoon Giveaway");
            Assert.Contains("page: SinglePromotionPage", fromGrid);
            Assert.Contains("image: " + phone.ApiUrl + "/Media/Blogs/5/", fromGrid);
            // The image must be the server's Media path alone; "/Media/http" would mean a full
            // address was appended to it.
            Assert.DoesNotContain("/Media/http", fromGrid);
            Assert.Contains("<h2>Honeymoon Giveaway</h2>", fromGrid);
            await phone.SendAsync("back");

            var featured = await phone.Tap("Media/Blogs/3/cover.jpg");
            Assert.Contains("page: SinglePromotionPage", featured);
            Assert.Contains("<h2>Free Engagement Shoot</h2>", featured);

            // After the restart Malta is picked instead of Cyprus, and its Promos must lack
            // Cyprus's featured strip and promotion.
            await phone.SendAsync("restart");
            await phone.Tap("malta.png");
            await phone.Tap("continue without signing in");
            var malta = await phone.SendAsync("tab Promos");
            Assert.DoesNotContain("Featured Promotions", malta);
            Assert.DoesNotContain("Spring Wedding Fair", malta);
        }
    }
}

/*
 * Drives the Vendors tab and a supplier page by screen text. Hearts are found as the item numbered
 * one past their card's thumbnail. The first test walks from category to subcategory to supplier
 * while toggling a heart and checking the server's wish list. It then checks that the Venues
 * carousel holds still. The others apply a filter of a subcategory and two ticked values, search
 * twice, and on a supplier page toggle the heart, back out of the contact choices, dial a branch
 * and open or miss a website.
 */
using Xamarin.Forms;
using Xunit;
using ZaldaTia.Host;

namespace ZaldaTia.Tests
{
    public class VendorsTests
    {
        /// <summary>Taps the heart of the card whose thumb is shown; the heart is numbered right after it.</summary>
        static Task<string> TapHeart(Phone phone, string thumb) => phone.SendAsync("tap " + (phone.Number(thumb) + 1));

        [Fact]
        public async Task ACategoryDrillsDownToItsSuppliersOverTwoPagesAndTheirHeartsKeepTheWishList()
        {
            await using var phone = await Phone.StartAsync();
            await phone.SignUp("anna");
            await phone.SendAsync("tab Vendors");
            Assert.Contains("page: VendorCategoriesPage \"Venues\"", await phone.Tap("| Venues"));
            // The Venues page is held now so its carousel can be read after returning to it.
            var venues = Shell.Current.Navigation.NavigationStack.Last();

            var halls = await phone.Tap("| Halls");
            Assert.Contains("page: allVendors \"Halls\"", halls);
            Assert.Contains("Vendors/4/thumb.jpg", halls);
            Assert.Contains("Vendors/5/thumb.jpg", halls);
            Assert.DoesNotContain("Vendors/6/thumb.jpg", halls);

            // The heart numbered 2 sits right after the first card's thumb; it must turn filled,
            // and the server must now hold vendor 1 in the wish list.
            Assert.Contains("[2] tap: image: favselected.png", await TapHeart(phone, "Vendors/1/thumb.jpg"));
            Assert.Contains(phone.Store.WishLists, w => w.VendorItemId == 1);
            var supplier = await phone.Tap("Vendors/1/thumb.jpg");
            Assert.Contains("page: VendorPage \"Grand Rose Hall\"", supplier);
            // The supplier's own page must agree with the wish list and show its heart filled.
            Assert.Contains("tap: image: favselected.png", supplier);
            await phone.SendAsync("back");
            // Back on Halls, a second tap on the same heart must remove the entry, leaving the
            // wish list empty.
            await TapHeart(phone, "Vendors/1/thumb.jpg");
            Assert.Empty(phone.Store.WishLists);

            await phone.SendAsync("back");
            await phone.SendAsync("back");
            var ads = venues.FindByName<CarouselView>("carouselView");
            int shown = ads.Position;
            await Task.Delay(TimeSpan.FromSeconds(3.5));
            // After two backs, the Venues carousel must keep the same position for 3.5 seconds,
            // unlike the home carousel, which HomeTests expects to turn.
            Assert.Equal(shown, ads.Position);
        }

        [Fact]
        public async Task TheFilterListsOnlySuppliersHoldingEveryTickedValue()
        {
            await using var phone = await Phone.StartAsync();
            await phone.Guest();
            await phone.SendAsync("tab Vendors");
            await phone.Tap("filter.png");
            await phone.Pick("picker", "Halls");
            // The first item matching "checkbox" is skipped, and the two items numbered right
            // after it are ticked; each tap looks the match up again, so the +1 and +2 offsets
            // stay stable.
            await phone.SendAsync("tap " + (phone.Number("checkbox") + 1));
            await phone.SendAsync("tap " + (phone.Number("checkbox") + 2));

            var found = await phone.Tap("Apply");

            Assert.Contains("page: allVendors \"Suppliers\"", found);
            // With Halls and both values ticked, vendors 1 and 4 must be listed and 2 and 3 left
            // out, following the rule that a supplier must hold every ticked value.
            Assert.Contains("Vendors/1/thumb.jpg", found);
            Assert.Contains("Vendors/4/thumb.jpg", found);
            Assert.DoesNotContain("Vendors/2/thumb.jpg", found);
            Assert.DoesNotContain("Vendors/3/thumb.jpg", found);
            // A guest's heart tap on the results must be refused.
            Assert.Contains("ALERT Not Logged in", await TapHeart(phone, "Vendors/4/thumb.jpg"));
        }

        [Fact]
        public async Task SearchPagesOnAndStartsAgainForANewWordAndAGuestsHeartIsRefused()
        {
            await using var phone = await Phone.StartAsync();
            await phone.Guest();
            await phone.SendAsync("tab Vendors");
            await phone.Tap("search.png");
            await phone.Type("Search for a supplier", "studio");

            // The first tap on search.png opens the search field, and this second one runs the
            // search for the typed word.
            var studios = await phone.Tap("search.png");
            Assert.Contains("Vendors/10/thumb.jpg", studios);
            Assert.Contains("Vendors/13/thumb.jpg", studios);

            await phone.Type("Search for a supplier", "hall");
            var halls = await phone.Tap("search.png");
            // Vendor 7 is Lumiere Photo Studio in MeTests, so its absence after searching "hall"
            // shows that a new word does not keep the studio results.
            Assert.DoesNotContain("Vendors/7/thumb.jpg", halls);
            Assert.Contains("Vendors/12/thumb.jpg", halls);

            Assert.Contains("ALERT Not Logged in: You need to login to use this feature", await TapHeart(phone, "Vendors/1/thumb.jpg"));
            // The refused heart must leave the server's wish list empty.
            Assert.Empty(phone.Store.WishLists);
        }

        [Fact]
        public async Task TheSupplierPageKeepsTheWishListDialsTheChosenBranchAndTellsOfAMissingWebsite()
        {
            await using var phone = await Phone.StartAsync();
            await phone.SignUp("anna");
            await phone.Tap("Vendors/1/thumb.jpg");

            // The heart toggles on the supplier page too: tapping fav.png adds vendor 1, and
            // tapping favselected.png removes it again.
            await phone.Tap("fav.png");
            Assert.Contains(phone.Store.WishLists, w => w.VendorItemId == 1);
            await phone.Tap("favselected.png");
            Assert.Empty(phone.Store.WishLists);

            foreach (var by in new[] { "Call", "Whatsapp" })
            {
                await phone.Tap("Request more information");
                await phone.SendAsync("choose " + by);
                // For both Call and Whatsapp, cancelling the follow-up choice must open nothing.
                Assert.DoesNotContain("opened:", await phone.SendAsync("choose Cancel"));
            }
            // The action sheet must offer Call, Email and Whatsapp in that order.
            Assert.Contains("ACTION SHEET Request more details by: Call | Email | Whatsapp", await phone.Tap("Request more information"));
            var branches = await phone.SendAsync("choose Call");
            // The branch list must show the second branch's stored number, and choosing it must
            // dial exactly that number.
            string second = phone.Store.Suppliers.Single(s => s.Item.Id == 1).Item.VendorBranches[1].PhoneNumber;
            Assert.Contains(second, branches);
            Assert.Contains("opened: tel:" + second, await phone.SendAsync("choose " + second));

            // The website button must open the supplier's stored website as it is.
            Assert.Contains("opened: " + phone.Store.Suppliers.Single(s => s.Item.Id == 1).Item.Website, await phone.Tap("website.png"));
            await phone.SendAsync("tab Vendors");
            await phone.Tap("| Venues");
            await phone.Tap("| Halls");
            await phone.Tap("Vendors/3/thumb.jpg");
            // Vendor 3, reached through Venues and Halls, must raise an alert that it has no
            // website.
            Assert.Contains("ALERT ALERT: This vendor has no website", await phone.Tap("website.png"));
        }
    }
}

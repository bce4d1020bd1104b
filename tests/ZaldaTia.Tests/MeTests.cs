/*
 * Covers the Me tab's entries for favourite suppliers, the calendar and notes. Favourites must
 * list only the supplier hearted on its page and open it with its heart filled. The calendar must
 * refuse an event without a subject, then list one saved under a culture with empty AM/PM
 * designators. A guest opening notes is sent to sign-in, then adds, renames and deletes a note,
 * which must also empty the server's store.
 */
using System.Globalization;
using Xunit;
using ZaldaTia.Host;

namespace ZaldaTia.Tests
{
    public class MeTests
    {
        [Fact]
        public async Task FavoritesListTheWishedSuppliersAndOpenThem()
        {
            await using var phone = await Phone.StartAsync();
            await phone.SignUp("anna");
            // Vendor 7 is opened and hearted, so the list below must hold it, Lumiere Photo
            // Studio, and not Grand Rose Hall.
            await phone.Tap("Vendors/7/thumb.jpg");
            await phone.Tap("fav.png");
            await phone.SendAsync("tab Me");

            var favorites = await phone.Tap("My favorite suppliers");
            Assert.Contains("page: favoriteView \"My favorite suppliers\"", favorites);
            Assert.DoesNotContain("Please login", favorites);
            Assert.DoesNotContain("Grand Rose Hall", favorites);

            var supplier = await phone.Tap("Lumiere Photo Studio");
            Assert.Contains("page: VendorPage \"Lumiere Photo Studio\"", supplier);
            Assert.Contains("tap: image: favselected.png", supplier);
        }

        [Fact]
        public async Task TheCalendarShowsAnAddedEventAndRefusesOneWithoutSubject()
        {
            await using var phone = await Phone.StartAsync();
            await phone.SignUp("anna");
            await phone.SendAsync("tab Me");
            // The stub calendar prints a licence notice because its provider refuses every key, so
            // the notice only proves the page opened.
            Assert.Contains("Licence not valid", await phone.Tap("My Calendar"));
            await phone.Tap("Add");
            await phone.Pick("date:", "2030-01-10");
            // Both time pickers start at 00:00 and Number takes the first match, so this pick sets
            // the start; once that picker shows 14:00, the next pick reaches the end picker.
            await phone.Pick("time: 00:00", "14:00");
            await phone.Pick("time: 00:00", "15:30");
            await phone.Pick("Select a Color", "Green");

            // No subject has been typed yet, so the save must be refused even though date, times
            // and colour are set.
            Assert.Contains("ALERT Alert: All fields are required.", await phone.Tap("SAVE"));

            await phone.Type("entry", "Tasting");
            // A device culture with no AM/PM designators.
            var culture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            culture.DateTimeFormat.AMDesignator = culture.DateTimeFormat.PMDesignator = "";
            // The culture is reset in finally so later tests do not run under it; the saved line
            // must still read 14:00-15:30.
            CultureInfo.DefaultThreadCurrentCulture = culture;
            string calendar;
            try { calendar = await phone.Tap("SAVE"); }
            finally { CultureInfo.DefaultThreadCurrentCulture = null; }
            Assert.Contains("page: CalendarPage \"My Calendar\"", calendar);
            // The line follows the stub calendar's format: start date and time, end time, subject.
            Assert.Contains("2030-01-10 14:00-15:30 Tasting", calendar);
        }

        [Fact]
        public async Task AGuestSignsUpForNotesThenAddsEditsAndDeletesThem()
        {
            await using var phone = await Phone.StartAsync();
            await phone.Guest();
            await phone.SendAsync("tab Me");
            // A guest opening My Notes gets the sign-in page as a modal.
            Assert.Contains("page: LoginPage \"Sign in\" (modal)", await phone.Tap("My Notes"));
            await phone.Tap("SIGN UP");
            await phone.Type("username", "anna");
            await phone.Type("email", "anna@example.com");
            await phone.Type("password", "secret");
            // Signing up from that modal must lead straight to the notes page, still empty for the
            // new user.
            var notes = await phone.Tap("button: SIGN UP");
            Assert.Contains("page: UserNotesPage", notes);
            Assert.Contains("(empty list)", notes);

            await phone.Tap("Add Note");
            await phone.Type("entry", "Venue");
            await phone.Type("Leave your note here", "Book the hall");
            // Rows show the title and the note separated by a bar.
            Assert.Contains("row: Venue | Book the hall", await phone.Tap("SAVE"));

            // Tapping a row opens it for editing; only the title is retyped, and the note text
            // must stay.
            await phone.Tap("row: Venue");
            await phone.Type("entry", "Venue visit");
            Assert.Contains("row: Venue visit | Book the hall", await phone.Tap("SAVE"));

            await phone.Tap("row: Venue visit");
            // Deleting must empty both the list on screen and the server's store.
            Assert.Contains("(empty list)", await phone.Tap("delete.png"));
            Assert.Empty(phone.Store.Notes);
        }
    }
}

/*
 * Drives the Contact Us tab of a freshly started phone as a guest. Its two buttons must hand the
 * server's contact email and phone number to the platform. The comment form must refuse a send
 * while fields are missing, then store exactly one message once every field is filled, and Contact
 * Us must still open a mailto: address after the server's content is cleared.
 */
using Xunit;
using ZaldaTia.Host;

namespace ZaldaTia.Tests
{
    public class ContactTests
    {
        [Fact]
        public async Task ContactUsOpensTheServersAddressesAndACommentNeedsEveryFieldThenReachesTheServer()
        {
            await using var phone = await Phone.StartAsync();
            await phone.Guest();
            await phone.SendAsync("tab Contact Us");

            Assert.Contains("opened: mailto:" + phone.Store.Content.ContactEmail, await phone.Tap("button: Contact Us"));
            Assert.Contains("opened: tel:" + phone.Store.Content.ContactPhone, await phone.Tap("Call Us"));

            await phone.Tap("Send us your comments");
            await phone.Type("full name", "Anna Smith");
            // Only the full name has been typed, so the alert lists the three other fields and the
            // store must stay empty: nothing may reach the server before the check passes.
            Assert.Contains("ALERT WARNING: Email is mandatory / Phone Number is mandatory / Comment is mandatory", await phone.Tap("Send"));
            Assert.Empty(phone.Store.Messages);

            await phone.Type("email", "anna+wedding@example.com");
            await phone.Type("phone number", "+357 99 123456");
            await phone.Type("comment", "Cake & flowers");
            var sent = await phone.Tap("Send");
            Assert.Contains("ALERT Thank you", sent);
            Assert.DoesNotContain("Anna Smith", sent);
            var message = Assert.Single(phone.Store.Messages);
            // The plus sign in the email and the ampersand in the comment must reach the server
            // unchanged, so all four fields are compared at once as a tuple.
            Assert.Equal(("Anna Smith", "anna+wedding@example.com", "+357 99 123456", "Cake & flowers"), (message.FullName, message.Email, message.PhoneNumber, message.Comment));

            // With no content left on the server, only the mailto: prefix can be checked after the
            // restart.
            phone.Store.Content = null;
            await phone.SendAsync("restart");
            await phone.Guest();
            await phone.SendAsync("tab Contact Us");
            Assert.Contains("opened: mailto:", await phone.Tap("button: Contact Us"));
        }
    }
}

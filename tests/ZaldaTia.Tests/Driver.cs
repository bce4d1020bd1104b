using System.Text.RegularExpressions;
using Xunit;
using ZaldaTia.Host;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZaldaTia.Tests
{
    /// <summary>
    /// Uses the phone as a person would: by what its screen shows.
    /// </summary>
    static class Driver
    {
        /// <summary>The number of the first usable item whose line holds the text.</summary>
        public static int Number(this Phone phone, string text)
        {
            var found = Regex.Match(phone.Screen, @"\[(\d+)\](?:(?!\[\d+\])[^\n])*" + Regex.Escape(text));
            Assert.True(found.Success, $"nothing usable shows \"{text}\" on:\n{phone.Screen}");
            return int.Parse(found.Groups[1].Value);
        }

        public static Task<string> Tap(this Phone phone, string text) => phone.SendAsync("tap " + phone.Number(text));

        public static Task<string> Type(this Phone phone, string text, string value) => phone.SendAsync($"type {phone.Number(text)} {value}");

        public static Task<string> Pick(this Phone phone, string text, string value) => phone.SendAsync($"pick {phone.Number(text)} {value}");

        /// <summary>Registers a user on the backend, as another phone would have.</summary>
        public static Task<string> Register(this Phone phone, string name, string password = "secret") =>
            new HttpClient().GetStringAsync($"{phone.ApiUrl}/api/Register?Username={name}&Email={name}@example.com&Password={password}&FirstName=Anna&LastName=Smith&WeddingDate=2030-06-20");

        /// <summary>Picks the first country and goes on without signing in.</summary>
        public static async Task<string> Guest(this Phone phone)
        {
            await phone.Tap("cyprus.png");
            return await phone.Tap("continue without signing in");
        }

        /// <summary>Picks the first country and signs a new user up from the first sign-in page.</summary>
        public static async Task<string> SignUp(this Phone phone, string name, string weddingDate = "2030-06-20", string password = "secret")
        {
            await phone.Tap("cyprus.png");
            await phone.Tap("SIGN UP");
            await phone.Type("first name", "Anna");
            await phone.Type("last name", "Smith");
            await phone.Pick("date:", weddingDate);
            await phone.Type("username", name);
            await phone.Type("email", name + "@example.com");
            await phone.Type("password", password);
            return await phone.Tap("button: SIGN UP");
        }
    }
}

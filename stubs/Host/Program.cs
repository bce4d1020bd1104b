// Stands in for a phone running the app: `dotnet run --project stubs/Host [--port N] [--api URL]` starts
// the backend stand-in (unless --api names one), the platform and the App, then reads one command a line
// (tap N, type N TEXT, pick N VALUE, tab TITLE, back, choose TEXT, restart, quit) and prints the screen
// after each; restart closes the app and opens it again, keeping what it stored.
using System;
using System.IO;
using ZaldaTia.Host;

string api = null;
int port = 0;
for (int i = 0; i < args.Length; i++)
{
    if (args[i] == "--api" && i + 1 < args.Length) api = args[++i];
    else if (args[i] == "--port" && i + 1 < args.Length && int.TryParse(args[i + 1], out int p)) { port = p; i++; }
    else { Console.Error.WriteLine("usage: Host [--port N] [--api URL]"); return 2; }
}

var stdout = new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true, NewLine = "\n" };
await using var phone = await Phone.StartAsync(api, port);
stdout.WriteLine(phone.Screen);
string line;
while ((line = Console.In.ReadLine()) != null)
{
    if (line.Trim() == "quit") break;
    stdout.WriteLine();
    if (Console.IsInputRedirected) stdout.WriteLine("> " + line);
    try { stdout.WriteLine(await phone.SendAsync(line)); }
    catch (TimeoutException e) { stdout.WriteLine("error: " + e.Message); }
}
return 0;

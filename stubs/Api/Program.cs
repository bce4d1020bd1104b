// Stands in for the ZaldaTia app's backend: an in-memory ASP.NET Core API seeded from seed.json.
// Standalone: dotnet run --project stubs/Api [--urls http://127.0.0.1:PORT] (default port 5080).
await ZaldaTia.Api.ApiServer.RunAsync(args);

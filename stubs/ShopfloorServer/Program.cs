// Stands in for the Shopfloor API server and its OAuth2 token service: the command-line start.
// dotnet run --project stubs/ShopfloorServer -- --urls http://127.0.0.1:5080 --data stubs/ShopfloorServer/sample-site.json
using System;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Hosting;
using ShopfloorServer;

WebApplication app = ShopfloorServerHost.Build(null, args);
app.Start();
Console.WriteLine("Shopfloor server listening on " + string.Join(", ", app.Urls));
app.WaitForShutdown();

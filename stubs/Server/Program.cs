// Stand-in for the shop's web API and the bank's payment page: runs ShopServer on the --urls address.
using NorvoNo.Stubs.Server;

var config = new ConfigurationBuilder().AddCommandLine(args).Build();
var app = ShopServer.Create(config["urls"] ?? "http://127.0.0.1:5080");
app.Run();

// Plain stand-in of the game portal (get.php) on 127.0.0.1: it decrypts the request with
// TELSANIA.Encryption, answers its query ("q") from portal.json, encrypted the same way, and serves the
// ad pictures (blank PNGs) under /ads/. The game reaches it with http_proxy=http://127.0.0.1:PORT.
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using SimpleJSON;
using TELSANIA;

namespace GamePortal
{
	public static class Portal
	{
		public static void Main(string[] args)
		{
			Start(args.Length > 0 ? int.Parse(args[0]) : 8080).WaitForShutdown();
		}

		public static WebApplication Start(int port)
		{
			WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
			builder.Logging.ClearProviders();
			builder.WebHost.UseUrls("http://127.0.0.1:" + port);
			WebApplication app = builder.Build();
			string folder = System.AppContext.BaseDirectory;
			JSONNode answers = JSON.Parse(File.ReadAllText(Path.Combine(folder, "portal.json")));

			app.MapPost("/get.php", async (HttpRequest request) =>
			{
				IFormCollection form = await request.ReadFormAsync();
				JSONNode query = JSON.Parse(Encryption.decrypt(form["tim"], form["p"]))["php"];
				JSONNode answer = answers[query["q"].Value];
				return answer == null ? Results.NotFound() : Results.Text(Encryption.encrypt(answer.ToString()).ToString(), "application/json");
			});
			app.MapGet("/ads/{file}", (string file) => Results.File(Path.Combine(folder, "ads", Path.GetFileName(file)), "image/png"));
			app.Start();
			return app;
		}
	}
}

// Stands in for the company's server, which can't be had here: GET / names the authentication, data and error
// endpoints, and each endpoint works on the data of one seed file (seed.json beside the program).
// Settings (command line or environment): --urls, --Seed FILE, --Errors FOLDER, --Unavailable MESSAGE.
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Server
{
	public static class StandIn
	{
		public static void Main(string[] args)
		{
			Build(args, false).Run();
		}

		/// <summary>
		/// Builds and starts the stand-in on <paramref name="url"/> (port 0 picks a free one: read it from
		/// <c>Urls</c>); further settings as on the command line, e.g. "--Errors", "/tmp/reports".
		/// </summary>
		public static WebApplication Start(string url, params string[] settings)
		{
			var app = Build(new[] { "--urls", url }.Concat(settings).ToArray(), true);
			app.StartAsync().GetAwaiter().GetResult();
			return app;
		}

		private static WebApplication Build(string[] args, bool quiet)
		{
			var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
			if (quiet)
				builder.Logging.ClearProviders();
			builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
			var config = builder.Configuration;
			var store = new Store(config["Seed"] ?? Path.Combine(AppContext.BaseDirectory, "seed.json"));
			store.Unavailable = config["Unavailable"];
			builder.Services.AddSingleton(store);
			var app = builder.Build();
			app.MapGet("/", (HttpRequest request) =>
			{
				var root = request.Scheme + "://" + request.Host + "/";
				return Results.Text(new JsonObject
				{
					["Authentication"] = root + "Authentication/",
					["Data"] = root + "Data/",
					["Error"] = root + "Error/"
				}.ToJsonString(), "application/json");
			});
			Authentication.Map(app, store);
			Data.Map(app, store);
			Errors.Map(app, config["Errors"] ?? Path.Combine(Directory.GetCurrentDirectory(), "error-reports"), store);
			return app;
		}
	}
}

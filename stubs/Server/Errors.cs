// Stands in for the company's server: its error endpoint, which keeps every report the app sends as a file
// (indented JSON, after the sender and the user of the session cookie) in one folder and names it on the console.
using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Server
{
	public static class Errors
	{
		private static int _count;

		public static void Map(WebApplication app, string folder, Store store)
		{
			app.MapPost("/Error/", async (HttpContext context) =>
			{
				var report = await new StreamReader(context.Request.Body).ReadToEndAsync();
				try
				{
					report = JsonNode.Parse(report).ToJsonString(new JsonSerializerOptions { WriteIndented = true });
				}
				catch (JsonException)
				{
				}
				Directory.CreateDirectory(folder);
				var file = Path.Combine(folder, string.Format("{0:yyyyMMdd-HHmmss}-{1}.txt", DateTime.UtcNow, Interlocked.Increment(ref _count)));
				var user = store.SessionUser(context.Request.Cookies[Authentication.CookieName]);
				await File.WriteAllTextAsync(file, "User-Agent: " + context.Request.Headers.UserAgent + Environment.NewLine +
					"User: " + (user == null ? null : (string)user["UserName"]) + Environment.NewLine + report);
				Console.WriteLine("Error report kept in {0}", file);
				return Results.Text("");
			});
		}
	}
}

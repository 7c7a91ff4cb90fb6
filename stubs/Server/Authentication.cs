// Stands in for the company's server: its authentication endpoint, as 005's AuthenticationClient speaks to it
// (a salt, the salted hash of the password, a session cookie for the whole site, log off, reset password).
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Server
{
	public static class Authentication
	{
		public const string CookieName = "FENVARENSession";
		private const string ClientName = "FENVAREN.Android/";

		private static readonly ConcurrentDictionary<string, DateTime> Salts = new ConcurrentDictionary<string, DateTime>();

		public static void Map(WebApplication app, Store store)
		{
			app.MapGet("/Authentication/", () =>
			{
				var salt = Convert.ToBase64String(RandomNumberGenerator.GetBytes(16));
				Salts[salt] = DateTime.UtcNow;
				return Results.Text(salt);
			});

			app.MapPost("/Authentication/", async (HttpContext context) =>
			{
				var refusal = Refusal(context, store);
				if (refusal != null)
					return refusal;
				var query = context.Request.Query;
				string userName = query["userName"], salt = query["salt"];
				var hash = await new StreamReader(context.Request.Body).ReadToEndAsync();
				var user = store.FindUser(userName);
				DateTime issued;
				if (salt == null || !Salts.TryRemove(salt, out issued) || DateTime.UtcNow - issued > TimeSpan.FromMinutes(5))
					return Message(401, "The sign-in took too long. Please try again.");
				if (user == null || hash.Trim() != HashPassword((string)user["Password"], salt))
					return Message(401, "The user name or password is incorrect.");
				var persistent = string.Equals(query["createPersistentSession"], "True", StringComparison.OrdinalIgnoreCase);
				var options = new CookieOptions { Path = "/", HttpOnly = true };
				if (persistent)
					options.Expires = DateTimeOffset.UtcNow.AddDays(14);
				context.Response.Cookies.Append(CookieName, store.OpenSession(user), options);
				Console.WriteLine("{0} signed in", userName);
				return Results.Text("");
			});

			app.MapPost("/Authentication/logout", (HttpContext context) =>
			{
				store.CloseSession(context.Request.Cookies[CookieName]);
				context.Response.Cookies.Delete(CookieName, new CookieOptions { Path = "/" });
				return Results.Text("");
			});

			app.MapPost("/Authentication/ResetPassword", (HttpContext context) =>
			{
				var refusal = Refusal(context, store);
				if (refusal != null)
					return refusal;
				var user = store.FindUser(context.Request.Query["userName"]);
				if (user == null)
					return Message(405, "There is no user with that name.");
				Console.WriteLine("Password reset: instructions sent to {0} for {1}", user["Email"], user["UserName"]);
				return Results.Text("");
			});
		}

		/// <summary>503 while the service is switched off, 412 for a client older than the seed's minimum version.</summary>
		private static IResult Refusal(HttpContext context, Store store)
		{
			if (store.Unavailable != null)
				return Message(503, store.Unavailable);
			var agent = context.Request.Headers.UserAgent.ToString();
			var version = agent.StartsWith(ClientName, StringComparison.Ordinal) ? agent.Substring(ClientName.Length).Split(' ')[0] : null;
			Version parsed;
			if (!Version.TryParse(version, out parsed) || parsed < store.MinimumClientVersion)
				return Message(412, "Please update the app to version " + store.MinimumClientVersion + " or later.");
			return null;
		}

		private static IResult Message(int status, string message)
		{
			return Results.Text(JsonValue.Create(message).ToJsonString(), "application/json", Encoding.UTF8, status);
		}

		/// <summary>B64(SHA256(UTF8(salt + B64(SHA256(UTF8(PASSWORD)))))), as the client hashes.</summary>
		public static string HashPassword(string password, string salt)
		{
			return Hash(salt + Hash(password.ToUpperInvariant()));
		}

		private static string Hash(string text)
		{
			return Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(text)));
		}
	}
}

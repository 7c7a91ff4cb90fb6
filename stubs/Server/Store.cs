// Stands in for the company's server: its data, read from the seed file and kept in memory (users, sessions).
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Server
{
	public sealed class Store
	{
		private readonly JsonObject _seed;
		private readonly ConcurrentDictionary<string, JsonObject> _sessions = new ConcurrentDictionary<string, JsonObject>();

		public Store(string seedFile)
		{
			_seed = JsonNode.Parse(File.ReadAllText(seedFile), null, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip }).AsObject();
			MinimumClientVersion = Version.Parse((string)_seed["MinimumClientVersion"]);
		}

		/// <summary>The message of a 503 while the service is switched off; null while it runs.</summary>
		public string Unavailable { get; set; }

		public Version MinimumClientVersion { get; private set; }

		public JsonObject FindUser(string userName)
		{
			return _seed["Users"].AsArray().Select(u => u.AsObject())
				.FirstOrDefault(u => string.Equals((string)u["UserName"], userName, StringComparison.OrdinalIgnoreCase));
		}

		public string OpenSession(JsonObject user)
		{
			var token = Convert.ToBase64String(RandomNumberGenerator.GetBytes(24));
			_sessions[token] = user;
			return token;
		}

		public void CloseSession(string token)
		{
			JsonObject user;
			if (token != null)
				_sessions.TryRemove(token, out user);
		}

		/// <summary>The user of a live session, or null.</summary>
		public JsonObject SessionUser(string token)
		{
			JsonObject user;
			return token != null && _sessions.TryGetValue(token, out user) ? user : null;
		}
	}
}

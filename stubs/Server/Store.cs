// Stands in for the company's server: its data, read from the seed file and kept in memory (users, sessions,
// and one table of rows per wire type).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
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
			foreach (var table in _seed["Rows"].AsObject())
				Tables[table.Key] = table.Value.AsArray().Select(r =>
				{
					var row = new JsonObject { ["__type"] = table.Key };
					foreach (var member in r.AsObject())
						row[member.Key] = Date(member.Value);
					return Wire.Normalize(row);
				}).ToList();
		}

		/// <summary>The online identifier given to each row sent with an offline one ("Type/OfflineID").</summary>
		public readonly Dictionary<string, int> Replacements = new Dictionary<string, int>();

		/// <summary>The rows of each wire type; lock the store while reading or changing them.</summary>
		public readonly Dictionary<string, List<JsonObject>> Tables = new Dictionary<string, List<JsonObject>>();

		public List<JsonObject> Table(string type)
		{
			List<JsonObject> rows;
			if (!Tables.TryGetValue(type, out rows))
				Tables[type] = rows = new List<JsonObject>();
			return rows;
		}

		/// <summary>"@N" or "@NTHH:MM": N days from today (UTC), as the wire writes dates.</summary>
		private static JsonNode Date(JsonNode value)
		{
			var text = value != null && value.GetValueKind() == JsonValueKind.String ? (string)value : null;
			if (text == null || !text.StartsWith("@"))
				return value == null ? null : value.DeepClone();
			var parts = text.Substring(1).Split('T');
			var when = DateTime.UtcNow.Date.AddDays(int.Parse(parts[0], CultureInfo.InvariantCulture));
			if (parts.Length > 1)
				when += TimeSpan.Parse(parts[1], CultureInfo.InvariantCulture);
			return Wire.Date(when);
		}

		/// <summary>The message of a 503 while the service is switched off; null while it runs.</summary>
		public string Unavailable { get; set; }

		public Version MinimumClientVersion { get; set; }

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

		/// <summary>Ends every session of the user, as an administrator does when signing a user out everywhere.</summary>
		public void EndSessions(string userName)
		{
			JsonObject user;
			foreach (var session in _sessions.Where(s => string.Equals((string)s.Value["UserName"], userName, StringComparison.OrdinalIgnoreCase)))
				_sessions.TryRemove(session.Key, out user);
		}

		/// <summary>The user of a live session, or null.</summary>
		public JsonObject SessionUser(string token)
		{
			JsonObject user;
			return token != null && _sessions.TryGetValue(token, out user) ? user : null;
		}
	}
}

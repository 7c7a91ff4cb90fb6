/*
 * Makes a signed-in device crash on a push whose data isn't JSON, first online and then offline.
 * Online, the report reaches the server's errors folder at once, naming the user and the
 * exception. Offline, it stays as one ".exception" file until a resume with the network on sends
 * it.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace App.Tests
{
	public class CrashReportTests
	{
		private const string BadPush = "broadcast net.fenvaren.WORK_ORDER_ASSIGNED com.parse.Data=";

		[Fact]
		public void AnUnhandledExceptionIsReportedWithTheSessionOrKeptUntilAResumeOnline()
		{
			using (var phone = new Phone())
			{
				phone.SignIn("bob", "bob-pass");
				var errors = Path.Combine(phone.Data, "errors");
				var files = Path.Combine(phone.Data, "device", "files");
				// Phone points the server's --Errors option at this same errors folder.
				phone.Do(BadPush + "online");
				var report = File.ReadAllText(Directory.GetFiles(errors).Single());
				Assert.Contains("User: bob", report);
				Assert.Contains("Newtonsoft.Json.JsonReaderException", report);

				phone.Do("network off", BadPush + "offline");
				Assert.Single(Directory.GetFiles(errors));
				Assert.Single(Directory.GetFiles(files, "*.exception"));
				// A resume still offline can't send it and keeps it.
				phone.Do("pick DashboardItems 6", "back");
				Assert.Single(Directory.GetFiles(files, "*.exception"));

				phone.Do("network on", "pick DashboardItems 6", "back");
				Assert.Equal(2, Directory.GetFiles(errors).Length);
				Assert.Empty(Directory.GetFiles(files, "*.exception"));
				Assert.Equal(2, phone.Device.Crashes.Count);
			}
		}
	}
}

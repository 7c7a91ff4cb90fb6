/*
 * Starts the app on a device with its own temporary data folder and checks that the splash screen
 * shows the version name from the Android manifest, then gives way to the login form without any
 * crash.
 */
using System;
using System.IO;
using System.Xml.Linq;
using Xunit;

namespace App.Tests
{
	public class StartTests
	{
		[Fact]
		public void SplashShowsTheManifestVersionThenTheLoginForm()
		{
			var manifest = XElement.Load(Path.Combine(AppContext.BaseDirectory, "Properties", "AndroidManifest.xml"));
			// The attribute sits in the android XML namespace, so it is looked up by namespaced
			// name; a missing attribute casts to null.
			var versionName = (string)manifest.Attribute(XName.Get("versionName", "http://schemas.android.com/apk/res/android"));
			// A new GUID per run keeps each device's data folder apart, and the finally block
			// deletes it even when an assertion fails.
			var data = Path.Combine(Path.GetTempPath(), "app-tests-" + Guid.NewGuid().ToString("N"));
			try
			{
				using (var device = new Host.Device(data))
				{
					Assert.Equal("SplashActivity", device.TopActivity);
					Assert.Contains("VersionNumber TextView \"" + versionName + "\"", device.Screen());

					Assert.True(device.Wait());
					Assert.Equal("LoginActivity", device.TopActivity);
					Assert.Contains("LoginButton Button", device.Screen());
					Assert.Empty(device.Crashes);
				}
			}
			finally
			{
				Directory.Delete(data, true);
			}
		}
	}
}

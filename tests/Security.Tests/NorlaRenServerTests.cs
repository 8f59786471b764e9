/*
 * Tests the NorlaRen server end to end through what it hands back. Registrations and
 * unregistrations queue status updates that HandleUserUpdates drains. A verdict file named by an
 * environment variable turns some registrations into bans or violations. Telemetry calls and setup
 * are checked through the lines they write to Log. Because Log settings outlive each test, every
 * test that reads the log first repoints it, and the log test restores the timestamp format it
 * changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using NorlaRen.Server;
using NorlaRen.Server.Cerberus;
using NorlaRen.Server.Protocol;
using Xunit;

// The native instance and Log are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Security.Tests
{
	public class NorlaRenServerTests
	{
		/// <summary>
		/// The stand-in reads getenv, which Environment.SetEnvironmentVariable does not reach.
		/// </summary>
		[DllImport("libc", EntryPoint = "setenv")]
		static extern int SetEnv(string name, string value, int overwrite);

		[DllImport("libc", EntryPoint = "unsetenv")]
		static extern int UnsetEnv(string name);

		/// <summary>
		/// Points the shared Log at a fresh list, so each entry reads as level then message, e.g.
		/// "Info Cerberus_LogPlayerDespawn gone". The list keeps filling until another test
		/// repoints Log.
		/// </summary>
		static List<string> CaptureLog(LogLevel level)
		{
			var lines = new List<string>();
			Log.Level = level;
			Log.SetOut((LogWriterDelegate)((logLevel, message) => lines.Add(logLevel + " " + message)));
			return lines;
		}

		/// <summary>
		/// Drains the queued status updates in the order they are handed out. A later call sees
		/// only updates queued since the previous one.
		/// </summary>
		static List<UserStatusUpdate> Updates(NorlaRenServer server)
		{
			var updates = new List<UserStatusUpdate>();
			server.HandleUserUpdates(updates.Add);
			return updates;
		}

		[Fact]
		public void RegisteredPlayersAreAuthenticatedAndUnregisteredOnesDisconnected()
		{
			// Debug level is needed for the registration entry asserted below.
			var log = CaptureLog(LogLevel.Debug);
			byte[] adminToken = UserToken.Generate(), playerToken = UserToken.Generate();
			using (var server = new NorlaRenServer("test"))
			{
				server.RegisterUser(adminToken, "admin", "owner", "Admin", PlayerRegisterFlags.PlayerRegisterFlagAdmin);
				server.RegisterUser(playerToken, "player");
				var updates = Updates(server);

				// Updates arrive in registration order.
				Assert.Equal(new[] { "admin", "player" }, updates.Select(u => u.User.PlayerGuid));
				Assert.All(updates, u => Assert.Equal(UserStatus.UserAuthenticated, u.Status));
				Assert.All(updates, u => Assert.False(u.RequiresKick));
				Assert.Equal("owner", updates[0].User.OwnerGuid);
				Assert.Equal(adminToken, (byte[])updates[0].User.Token);
				Assert.Equal(playerToken, (byte[])updates[1].User.Token);
				Assert.Contains("Debug Registered user admin named 'Admin' with flags 1", log);

				server.UnregisterUser(adminToken);
				// Only the disconnect is queued now, because the earlier authentications were
				// already drained.
				var update = Assert.Single(Updates(server));
				Assert.Equal(UserStatus.UserDisconnected, update.Status);
				Assert.Equal("admin", update.User.PlayerGuid);
				Assert.True(update.RequiresKick);

				// Reusing a registered token under another GUID is expected not to throw; its
				// outcome is not asserted.
				server.RegisterUser(playerToken, "again");
			}
			// Checks for the exact type Exception, not a subclass.
			Assert.Throws<Exception>(() => new NorlaRenServer(""));
			// A new server starts with an empty queue, so nothing carries over from a disposed
			// one.
			using (var server = new NorlaRenServer("fresh"))
				Assert.Empty(Updates(server));
			Assert.Contains("Info Initialized server 'fresh' with a register timeout of 20 s", log);
		}

		[Fact]
		public void VerdictListBansAndFlagsViolations()
		{
			var list = Path.GetTempFileName();
			// Each line holds a GUID, two numeric fields and a message that takes up the rest of
			// the line. A nonzero third field is expected to give a dated expiry, and zero a null
			// one. The violator line differs in its second field.
			File.WriteAllLines(list, new[] { "banned 3 86400000 aimbot detected", "forever 3 0 cheating", "violator 4 0 speed hack" });
			// Set before the server is created. The finally block unsets it and deletes the file,
			// so later tests run without a verdict list.
			SetEnv("EAC_SERVER_BANS", list, 1);
			try
			{
				using (var server = new NorlaRenServer("test"))
				{
					foreach (var guid in new[] { "banned", "forever", "violator" })
						server.RegisterUser(UserToken.Generate(), guid);
					var updates = Updates(server);
					DateTime? expires;

					Assert.True(updates[0].IsBanned(out expires));
					Assert.Equal(new DateTime(1970, 1, 2, 0, 0, 0, DateTimeKind.Utc), expires);
					Assert.Equal("aimbot detected", updates[0].Message);
					Assert.True(updates[0].RequiresKick);

					Assert.True(updates[1].IsBanned(out expires));
					Assert.Null(expires);

					// A violation is not a ban, yet it still requires a kick.
					Assert.False(updates[2].IsBanned(out expires));
					Assert.Equal(UserStatus.UserViolation, updates[2].Status);
					Assert.True(updates[2].RequiresKick);
				}
			}
			finally
			{
				UnsetEnv("EAC_SERVER_BANS");
				File.Delete(list);
			}
		}

		[Fact]
		public void RegisterUserWithoutNameThrowsAndQueuesNothing()
		{
			using (var server = new NorlaRenServer("test"))
			{
				// A null name must throw before anything is queued.
				Assert.Throws<ArgumentNullException>(() => server.RegisterUser(UserToken.Generate(), "player", null, null, PlayerRegisterFlags.PlayerRegisterFlagNone));
				Assert.Empty(Updates(server));
			}
		}

		[Fact]
		public void TelemetryReachesTheNativeSideInOrder()
		{
			var log = CaptureLog(LogLevel.Info);
			using (var server = new NorlaRenServer("test"))
			{
				// Drops the construction entries so that only the telemetry lines are compared.
				log.Clear();
				// The expected line shows -1 as 4294967295, its unsigned 32-bit wraparound.
				server.Cerberus.LogPlayerReport(new PlayerReport { ReportedPlayerGUID = "bad", ReportingPlayerGUID = "good", ReportCategoryID = -1, ReportDescription = "wallhack" });
				server.Cerberus.LogPlayerDespawn("gone");
				server.Cerberus.LogPlayerTakeDamage(new PlayerTakeDamage
				{
					VictimPlayerGUID = "victim", VictimPlayerPosition = new Vector3(1, 2, 3), VictimPlayerViewAngles = new Vector3(4, 5, 6),
					AttackerPlayerGUID = "attacker", AttackerPlayerPosition = new Vector3(7, 8, 9), AttackerPlayerViewAngles = new Vector3(10, 11, 12.5f),
					WeaponID = 13, HitBoneID = 14, Flags = PlayerTakeDamageFlags.PlayerTakeDamageFlagHeadshot
				});
				server.Cerberus.LogPlayerUseWeapon(new PlayerUseWeapon { PlayerGUID = "shooter", PlayerPosition = new Vector3(1, 2, 3), PlayerViewAngles = new Vector3(4, 5, 6), WeaponID = 7 });
				// Expected floats print without trailing zeros (0.5, 12.5), and the flag prints as
				// its number.
				server.Cerberus.LogPlayerTick(new PlayerTick { PlayerGUID = "jumper", PlayerPosition = new Vector3(0.5f, 2, 3), PlayerViewAngles = new Vector3(4, 5, 6), Flags = PlayerTickFlags.PlayerTickFlagAirborne });
				server.Cerberus.LogGameRoundStart("map");
			}
			// Compared after disposal as one exact sequence, so every call must be logged once and
			// in call order.
			Assert.Equal(new[]
			{
				"Info Cerberus_LogPlayerReport bad good 4294967295 wallhack",
				"Info Cerberus_LogPlayerDespawn gone",
				"Info Cerberus_LogPlayerTakeDamage victim 1 2 3 4 5 6 attacker 7 8 9 10 11 12.5 13 14 1",
				"Info Cerberus_LogPlayerUseWeapon shooter 1 2 3 4 5 6 7",
				"Info Cerberus_LogPlayerTick jumper 0.5 2 3 4 5 6 1",
				"Info Cerberus_LogGameRoundStart map",
			}, log);
		}

		[Fact]
		public void SetServerNamesTheClientAndCerberusBackends()
		{
			var log = CaptureLog(LogLevel.Info);
			using (var server = new NorlaRenServer("test"))
			{
				// Construction alone names the default backends.
				Assert.Contains("Info GameServer_SetEACServer client", log);
				Assert.Contains("Info Cerberus_SetEACServer cerberus", log);
				log.Clear();
				server.SetServer(ServerType.Debug);
			}
			// Both backends switch to the same name, client first.
			Assert.Equal(new[] { "Info GameServer_SetEACServer stacy", "Info Cerberus_SetEACServer stacy" }, log);
		}

		[Fact]
		public void LogFormatsFiltersAndDiscards()
		{
			var writer = new StringWriter();
			Log.Level = LogLevel.Info;
			Log.SetOut(writer);
			try
			{
				using (new NorlaRenServer("stamped")) { }
				// The timestamp is whatever precedes the tag text, and the test only checks that
				// it parses as a date.
				var line = writer.ToString().Split(Environment.NewLine)[0];
				var at = line.IndexOf(" [EAC] [Info] Initialized server 'stamped' with a register timeout of 20 s");
				Assert.True(at > 0 && DateTime.TryParse(line.Substring(0, at), out _), line);

				Log.TimestampFormat = "";
				writer.GetStringBuilder().Clear();
				using (new NorlaRenServer("{plain}")) { }
				// With an empty format the line starts at the tags, and the braces in the name
				// appear literally.
				Assert.StartsWith("[EAC] [Info] Initialized server '{plain}'", writer.ToString());

				// Warning level filters out the Info initialization line and leaves only the
				// unknown-token warning.
				Log.Level = LogLevel.Warning;
				writer.GetStringBuilder().Clear();
				using (var server = new NorlaRenServer("quiet"))
					server.UnregisterUser(UserToken.Generate());
				Assert.Equal("[EAC] [Warning] GameServer_UnregisterUser: no user has this token" + Environment.NewLine, writer.ToString());

				// A null writer discards output, so the old writer must stay unchanged.
				Log.SetOut((TextWriter)null);
				using (var server = new NorlaRenServer("discarded"))
					server.UnregisterUser(UserToken.Generate());
				Assert.Equal("[EAC] [Warning] GameServer_UnregisterUser: no user has this token" + Environment.NewLine, writer.ToString());
			}
			finally
			{
				// Restores the format even when an assertion fails, because Log settings outlive
				// this test.
				Log.TimestampFormat = "G";
			}
		}

		[Fact]
		public void UserTokensAreRandomAndShownAsTheirHash()
		{
			var token = UserToken.Generate();
			Assert.Equal(128, token.Length);
			Assert.NotEqual(token, UserToken.Generate());

			var hash = System.Security.Cryptography.SHA256.HashData(token);
			// ToString shows the token as the uppercase hex of its SHA-256 hash, not the token
			// bytes themselves.
			Assert.Equal(Convert.ToHexString(hash), ((UserToken)token).ToString());
		}
	}
}

/*
 * Serves as the public entry point. The constructor initializes the single static native module,
 * builds a PlayerTracker on the module's Cerberus handle and sets the backend names, and Dispose
 * unloads the module. Because this state lives in static classes, all instances share one native
 * server, and disposing any instance unloads it for all of them. HandleUserUpdates drains pending
 * native user updates into UserStatusUpdate objects.
 */
using System;
using NorlaRen.Server.Cerberus;
using NorlaRen.Server.Protocol;

namespace NorlaRen.Server
{
	public sealed class NorlaRenServer : IDisposable
	{
		/// <summary>
		/// Telemetry for this server, sent to the native instance's telemetry part.
		/// </summary>
		public ICerberus Cerberus { get; private set; }

		/// <summary>
		/// Uses the Release backends and the default 20-second disconnect limit.
		/// </summary>
		public NorlaRenServer(string serverName) : this(serverName, ServerType.Release, ServerConfiguration.Default)
		{
		}

		public NorlaRenServer(string serverName, ServerType serverType, ServerConfiguration serverConfiguration)
			: this(serverName, serverType, serverConfiguration, null)
		{
		}

		internal NorlaRenServer(string serverName, ServerType serverType, ServerConfiguration serverConfiguration, int? gameID)
		{
			try
			{
				// The name is written into the struct copy only, so the caller's configuration is
				// left unchanged.
				serverConfiguration.ServerName = serverName;
				var initializationResult = gameID.HasValue
					? NativeModule.InitializeWithGameID(gameID.Value, serverConfiguration)
					: NativeModule.Initialize(serverConfiguration);

				// Initialize returns false when no native instance could be created or initialized.
				if (!initializationResult)
					throw new Exception("Failed to initialize the native module!");

				this.Cerberus = new PlayerTracker(NativeModule.Cerberus());
				// SetServer uses the Client backend name for the server and the Cerberus one for
				// its telemetry, so the tracker must exist first.
				this.SetServer(serverType);
			}
			catch (Exception e)
			{
				// Every failure, including the native-module failure above, is logged at Error
				// before it reaches the caller.
				Log.WriteLine(LogLevel.Error, e.ToString());
				throw e;
			}
		}

		public void Dispose()
		{
			NativeModule.Unload();
		}

		/// <summary>
		/// Runs on the caller's thread and calls handleStatus once per update, until
		/// GetNextUserUpdate returns false.
		/// </summary>
		public void HandleUserUpdates(UserStatusHandler handleStatus)
		{
			NativeModule.EAC_USERUPDATE TempMessage;
			while (NativeModule.GetNextUserUpdate(out TempMessage))
			{
				// Copies only SizeOfToken bytes out of the 1024-byte buffer, so a 128-byte token
				// yields a 128-byte array. The char arrays become strings with trailing NULs
				// trimmed, and a TimeBanExpires of 0 becomes a null expiry.
				byte[] TempToken = new byte[TempMessage.SizeOfToken];
				Array.Copy(TempMessage.Token, TempToken, TempToken.Length);
				handleStatus.Invoke(
					new UserStatusUpdate(
						new User(
							TempToken,
							new String(TempMessage.PlayerGUID).TrimEnd('\0'),
							new String(TempMessage.OwnerGUID).TrimEnd('\0')
						),
						TempMessage.Status,
						TempMessage.TimeBanExpires == 0 ? default(DateTime?) : (DateTime)new EpochTime(TempMessage.TimeBanExpires),
						new String(TempMessage.Message).TrimEnd('\0')
					)
				);
			}
		}

		/// <summary>
		/// Registers with no owner, an empty player name and no flags.
		/// </summary>
		public void RegisterUser(byte[] token, string playerGuid)
		{
			RegisterUser(token, playerGuid, null);
		}

		public void RegisterUser(byte[] token, string playerGuid, string ownerGuid)
		{
			RegisterUser(token, playerGuid, ownerGuid, String.Empty, PlayerRegisterFlags.PlayerRegisterFlagNone);
		}

		public void RegisterUser(byte[] token, string playerGuid, string ownerGuid, string playerName, PlayerRegisterFlags flags)
		{
			// Only playerName is checked here; a null token fails in NativeModule when its length
			// is read.
			if (playerName == null)
				throw new ArgumentNullException("playerName", "playerName cannot be null.");

			NativeModule.RegisterUser(token, playerGuid, ownerGuid, playerName, flags);
		}

		public void UnregisterUser(byte[] token)
		{
			NativeModule.UnregisterUser(token);
		}

		/// <summary>
		/// Release sends "client" to the game server and "cerberus" to telemetry; Debug sends
		/// "stacy" to both.
		/// </summary>
		public void SetServer(ServerType serverType)
		{
			NativeModule.SetEACServer(ServerTypeExtensions.GetName(BackendType.Client, serverType));
			NativeCerberus.SetEACServer(ServerTypeExtensions.GetName(BackendType.Cerberus, serverType));
		}
	}
}

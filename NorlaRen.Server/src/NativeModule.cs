/*
 * Wraps the eac_server game-server API around one static instance handle. Initialize or
 * InitializeWithGameID creates and initializes the instance, the other calls use it, and Unload
 * destroys it and resets the handle to zero. A failed native initialization is unloaded at once,
 * so a non-zero handle always belongs to an instance whose initialization succeeded. User updates
 * are pulled one at a time into the fixed-size EAC_USERUPDATE struct, and native log messages
 * reach Log through a delegate held in a static field.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace NorlaRen.Server
{
	internal static class NativeModule
	{
		private const string DllFileName = "eac_server";

		[DllImport(DllFileName, EntryPoint = "CreateGameServer")]
		static extern IntPtr dotCreateGameServer(string InterfaceVersion);

		[DllImport(DllFileName, EntryPoint = "GameServer_Initialize")]
		static extern bool dotInitialize(IntPtr Instance, uint RegisterTimeout, [MarshalAs(UnmanagedType.LPStr)]string ServerName);

		[DllImport(DllFileName, EntryPoint = "GameServer_InitializeWithGameID")]
		static extern bool dotInitializeWithGameID(IntPtr Instance, uint GameID, uint RegisterTimeout, [MarshalAs(UnmanagedType.LPStr)]string ServerName);

		[DllImport(DllFileName, EntryPoint = "GameServer_Destroy")]
		static extern void dotDestroy(IntPtr Instance);

		[DllImport(DllFileName, EntryPoint = "GameServer_RegisterUser")]
		static extern void dotRegisterUser(IntPtr Instance, byte[] Token, uint SizeOfToken, [MarshalAs(UnmanagedType.LPStr)]string PlayerGUID, [MarshalAs(UnmanagedType.LPStr)]string OwnerGUID, [MarshalAs(UnmanagedType.LPStr)]string PlayerName, uint Flags);

		[DllImport(DllFileName, EntryPoint = "GameServer_UnregisterUser")]
		static extern void dotUnregisterUser(IntPtr Instance, byte[] Token, uint SizeOfToken);

		[DllImport(DllFileName, EntryPoint = "GameServer_GetNextUserUpdate")]
		static extern bool dotGetNextUserUpdate(IntPtr Instance, ref EAC_USERUPDATE Msg);

		[DllImport(DllFileName, EntryPoint = "GameServer_SetLogCallback")]
		static extern void dotSetLogCallback(IntPtr Instance, LogEventHandler LogCallback, LogLevel LogLevel);

		[DllImport(DllFileName, EntryPoint = "GameServer_Cerberus")]
		static extern IntPtr dotCerberus(IntPtr Instance);

		[DllImport(DllFileName, EntryPoint = "GameServer_SetEACServer")]
		static extern void dotSetEACServer(IntPtr Instance, [MarshalAs(UnmanagedType.LPStr)]string EACServerName);

		[DllImport(DllFileName, EntryPoint = "GameServer_GetGameID")]
		static extern UInt32 dotGetGameID(IntPtr Instance);

		[DllImport(DllFileName, EntryPoint = "GameServer_GetGUIDByToken")]
		static extern Int32 dotGetGUIDByToken(IntPtr Instance, byte[] Token, Int32 SizeOfToken, StringBuilder PlayerGUID, Int32 MaxGUIDLength);


		/// <summary>
		/// Zero means no instance exists. Initialize skips creation while the handle is set, so a
		/// second call keeps the first configuration and returns true.
		/// </summary>
		static IntPtr Instance = IntPtr.Zero;

		public static bool Initialize(ServerConfiguration config)
		{
			if (Instance == IntPtr.Zero)
			{
				Instance = dotCreateGameServer(InterfaceVersion);

				// The timeout is passed as whole seconds, truncated, so 20.9 s becomes 20. A failed
				// initialization destroys the instance again, so false is returned.
				if (dotInitialize(Instance, (uint)config.DisconnectLimit.TotalSeconds, config.ServerName))
				{
					// Registers the callback at the most verbose level, Debug; filtering against
					// Log.Level happens in OnLogEvent.
					dotSetLogCallback(Instance, onLogEvent, LogLevel.Debug);
				}
				else
				{
					Unload();
				}
			}
			return Instance != IntPtr.Zero;
		}

		public static bool InitializeWithGameID(int GameID, ServerConfiguration config)
		{
			// A GameID of zero or less skips creation, so the method returns false unless an
			// instance already exists.
			if (GameID > 0 && Instance == IntPtr.Zero)
			{
				Instance = dotCreateGameServer(InterfaceVersion);

				if (dotInitializeWithGameID(Instance, (uint)GameID, (uint)config.DisconnectLimit.TotalSeconds, config.ServerName))
					dotSetLogCallback(Instance, onLogEvent, LogLevel.Debug);
				else
					Unload();
			}
			return Instance != IntPtr.Zero;
		}

		/// <summary>
		/// Does nothing when no instance exists, so repeated calls, such as Initialize's failure
		/// path followed by Dispose, destroy the instance only once.
		/// </summary>
		public static void Unload()
		{
			if (Instance != IntPtr.Zero)
			{
				dotDestroy(Instance);
				Instance = IntPtr.Zero;
			}
		}

		/// <summary>
		/// The token length is read from the array, so a null token throws before any native call
		/// is made.
		/// </summary>
		public static void RegisterUser(byte[] Token, string PlayerGUID, string OwnerGUID, string PlayerName, PlayerRegisterFlags Flags)
		{
			dotRegisterUser(Instance, Token, (uint)Token.Length, PlayerGUID, OwnerGUID, PlayerName, (uint)Flags);
		}

		public static void UnregisterUser(byte[] Token)
		{
			dotUnregisterUser(Instance, Token, (uint)Token.Length);
		}

		/// <summary>
		/// Msg starts as a default struct and is filled by the native call; NorlaRenServer keeps
		/// calling until this returns false.
		/// </summary>
		public static bool GetNextUserUpdate(out EAC_USERUPDATE Msg)
		{
			Msg = new EAC_USERUPDATE();
			return dotGetNextUserUpdate(Instance, ref Msg);
		}

		public static IntPtr Cerberus()
		{
			return dotCerberus(Instance);
		}

		public static void SetEACServer(string EACServerName)
		{
			dotSetEACServer(Instance, EACServerName);
		}

		/// <summary>
		/// Returns 0 when there is no instance. The native uint is cast to int, so values above
		/// int.MaxValue come back negative.
		/// </summary>
		public static int GetGameID()
		{
			if (Instance != IntPtr.Zero)
				return (int)dotGetGameID(Instance);
			return 0;
		}

		/// <summary>
		/// The GUID is read into a buffer of 256 characters. A positive return is the GUID's length
		/// and is used to cut the text; zero or less, or no instance, gives null and false.
		/// </summary>
		public static bool GetGUIDByToken(byte[] Token, out String PlayerGUID)
		{
			StringBuilder GUIDBuilder = new StringBuilder(256);

			if (Instance != IntPtr.Zero)
			{
				int GUIDLength = dotGetGUIDByToken(Instance, Token, Token.Length, GUIDBuilder, GUIDBuilder.Capacity);
				if (GUIDLength > 0)
				{
					PlayerGUID = GUIDBuilder.ToString(0, GUIDLength);
					return true;
				}
			}

			PlayerGUID = null;
			return false;
		}


		/// <summary>
		/// Sent to CreateGameServer each time an instance is created.
		/// </summary>
		static readonly string InterfaceVersion = "GameServerInterfaceV004";
		/// <summary>
		/// Kept in a static field so the delegate handed to native code stays reachable and cannot
		/// be collected while the library may still call it.
		/// </summary>
		static readonly LogEventHandler onLogEvent = OnLogEvent;

		/// <summary>
		/// Drops messages above Log.Level; Log.WriteLine checks the same condition again.
		/// </summary>
		static void OnLogEvent(LogLevel LogLevel, [MarshalAs(UnmanagedType.LPStr)]string Message)
		{
			if (Log.Level >= LogLevel)
				Log.WriteLine(LogLevel, Message);
		}


		/// <summary>
		/// The layout must match the native update record field for field: 1024 token bytes and
		/// 256-element arrays for each GUID and for the message. SizeOfToken tells how many of the
		/// token bytes are valid.
		/// </summary>
		public struct EAC_USERUPDATE
		{
			public uint SizeOfToken;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)]
			public byte[] Token;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
			public char[] PlayerGUID;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
			public char[] OwnerGUID;
			public UserStatus Status;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
			public char[] Message;
			/// <summary>
			/// Milliseconds since the Unix epoch, or 0 when the ban has no end; HandleUserUpdates
			/// converts it through EpochTime.
			/// </summary>
			public long TimeBanExpires;
		}

		/// <summary>
		/// Signature of the native log callback; the message arrives as an ANSI string.
		/// </summary>
		public delegate void LogEventHandler(LogLevel LogLevel, [MarshalAs(UnmanagedType.LPStr)]string Message);
	}
}

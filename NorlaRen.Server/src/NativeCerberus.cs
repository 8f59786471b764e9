/*
 * Binds the Cerberus telemetry functions of the eac_server library and wraps each one with a
 * method that supplies a stored instance handle. SetInstance must run before any logging call,
 * because Instance starts as IntPtr.Zero and every wrapper passes it on unchanged. Vector3
 * arguments are split into X, Y and Z floats, and int IDs and enum flags are cast to uint to match
 * the native signatures. Strings are marshalled as ANSI C strings.
 */
using System;
using System.Runtime.InteropServices;
using NorlaRen.Server.Cerberus;

namespace NorlaRen.Server
{
	internal static class NativeCerberus
	{
		/// <summary>
		/// NativeModule uses the same library name, so its game-server functions and these
		/// telemetry functions come from one library.
		/// </summary>
		private const string DllFileName = "eac_server";

		/// <summary>
		/// Each extern takes the instance handle first; the wrappers below keep that handle out of
		/// their callers' signatures.
		/// </summary>
		[DllImport(DllFileName, EntryPoint = "Cerberus_LogPlayerReport")]
		private static extern void dotLogPlayerReport(IntPtr Instance, [MarshalAs(UnmanagedType.LPStr)]string ReportedPlayerGUID, [MarshalAs(UnmanagedType.LPStr)]string ReportingPlayerGUID, uint ReportCategoryID, [MarshalAs(UnmanagedType.LPStr)]string ReportDescription);

		[DllImport(DllFileName, EntryPoint = "Cerberus_LogPlayerDespawn")]
		private static extern void dotLogPlayerDespawn(IntPtr Instance, [MarshalAs(UnmanagedType.LPStr)]string PlayerGUID);

		[DllImport(DllFileName, EntryPoint = "Cerberus_LogPlayerTakeDamage")]
		private static extern void dotLogPlayerTakeDamage(IntPtr Instance, [MarshalAs(UnmanagedType.LPStr)]string VictimPlayerGUID, float VictimPositionX, float VictimPositionY, float VictimPositionZ, float VictimViewAngleX, float VictimViewAngleY, float VictimViewAngleZ, [MarshalAs(UnmanagedType.LPStr)]string AttackerPlayerGUID, float AttackerPlayerPositionX, float AttackerPlayerPositionY, float AttackerPlayerPositionZ, float AttackerPlayerViewAngleX, float AttackerPlayerViewAngleY, float AttackerPlayerViewAngleZ, uint WeaponID, uint HitBoneID, uint Flags);

		[DllImport(DllFileName, EntryPoint = "Cerberus_LogPlayerUseWeapon")]
		private static extern void dotLogPlayerUseWeapon(IntPtr Instance, [MarshalAs(UnmanagedType.LPStr)]string PlayerGUID, float PlayerPositionX, float PlayerPositionY, float PlayerPositionZ, float PlayerViewAngleX, float PlayerViewAngleY, float PlayerViewAngleZ, uint WeaponID);

		[DllImport(DllFileName, EntryPoint = "Cerberus_LogPlayerTick")]
		private static extern void dotLogPlayerTick(IntPtr Instance, [MarshalAs(UnmanagedType.LPStr)]string PlayerGUID, float PlayerPositionX, float PlayerPositionY, float PlayerPositionZ, float PlayerViewAngleX, float PlayerViewAngleY, float PlayerViewAngleZ, uint Flags);

		[DllImport(DllFileName, EntryPoint = "Cerberus_LogGameRoundStart")]
		private static extern void dotLogGameRoundStart(IntPtr Instance, [MarshalAs(UnmanagedType.LPStr)]string MapName);

		[DllImport(DllFileName, EntryPoint = "Cerberus_SetEACServer")]
		private static extern void dotSetEACServer(IntPtr Instance, [MarshalAs(UnmanagedType.LPStr)]string EACServerName);


		/// <summary>
		/// Cerberus handle shared by every wrapper. It is set only through SetInstance and is not
		/// reset anywhere in this class.
		/// </summary>
		static IntPtr Instance = IntPtr.Zero;

		public static void SetInstance(IntPtr CerberusInstance)
		{
			Instance = CerberusInstance;
		}

		/// <summary>
		/// The cast to uint keeps the bit pattern, so a category of -1 arrives as 4294967295.
		/// </summary>
		public static void LogPlayerReport(string ReportedPlayerGUID, string ReportingPlayerGUID, int ReportCategoryID, string ReportDescription)
		{
			dotLogPlayerReport(Instance, ReportedPlayerGUID, ReportingPlayerGUID, (uint)ReportCategoryID, ReportDescription);
		}

		public static void LogPlayerDespawn(string PlayerGUID)
		{
			dotLogPlayerDespawn(Instance, PlayerGUID);
		}

		/// <summary>
		/// The argument order must match the native signature exactly: victim GUID, six victim
		/// floats, attacker GUID, six attacker floats, then weapon, bone and flags. A headshot
		/// passes Flags as 1.
		/// </summary>
		public static void LogPlayerTakeDamage(string VictimPlayerGUID, Vector3 VictimPlayerPosition, Vector3 VictimPlayerViewAngles, string AttackerPlayerGUID, Vector3 AttackerPlayerPosition, Vector3 AttackerPlayerViewAngles, int WeaponID, int HitBoneID, PlayerTakeDamageFlags Flags)
		{
			dotLogPlayerTakeDamage(Instance, VictimPlayerGUID, VictimPlayerPosition.X, VictimPlayerPosition.Y, VictimPlayerPosition.Z, VictimPlayerViewAngles.X, VictimPlayerViewAngles.Y, VictimPlayerViewAngles.Z, AttackerPlayerGUID, AttackerPlayerPosition.X, AttackerPlayerPosition.Y, AttackerPlayerPosition.Z, AttackerPlayerViewAngles.X, AttackerPlayerViewAngles.Y, AttackerPlayerViewAngles.Z, (uint)WeaponID, (uint)HitBoneID, (uint)Flags);
		}

		public static void LogPlayerUseWeapon(string PlayerGUID, Vector3 PlayerPosition, Vector3 PlayerViewAngles, int WeaponID)
		{
			dotLogPlayerUseWeapon(Instance, PlayerGUID, PlayerPosition.X, PlayerPosition.Y, PlayerPosition.Z, PlayerViewAngles.X, PlayerViewAngles.Y, PlayerViewAngles.Z, (uint)WeaponID);
		}

		public static void LogPlayerTick(string PlayerGUID, Vector3 PlayerPosition, Vector3 PlayerViewAngles, PlayerTickFlags Flags)
		{
			dotLogPlayerTick(Instance, PlayerGUID, PlayerPosition.X, PlayerPosition.Y, PlayerPosition.Z, PlayerViewAngles.X, PlayerViewAngles.Y, PlayerViewAngles.Z, (uint)Flags);
		}

		public static void LogGameRoundStart(string MapName)
		{
			dotLogGameRoundStart(Instance, MapName);
		}

		/// <summary>
		/// Sets the backend name the telemetry side uses. NorlaRenServer.SetServer sends "cerberus"
		/// for Release and "stacy" for Debug.
		/// </summary>
		public static void SetEACServer(string EACServerName)
		{
			dotSetEACServer(Instance, EACServerName);
		}
	}
}

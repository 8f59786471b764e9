/*
 * Implements ICerberus by unpacking each event struct into the matching NativeCerberus call. The
 * class holds no state of its own, so every call goes through the single static handle kept in
 * NativeCerberus.
 */
using System;

namespace NorlaRen.Server.Cerberus
{
	internal sealed class PlayerTracker : ICerberus
	{
		/// <summary>
		/// Stores the handle in NativeCerberus's static field, so building a second tracker
		/// replaces the handle that all trackers use. NorlaRenServer passes NativeModule.Cerberus()
		/// here, after the native module has been initialized.
		/// </summary>
		public PlayerTracker(IntPtr CerberusInstance)
		{
			NativeCerberus.SetInstance(CerberusInstance);
		}

		public void LogPlayerReport(PlayerReport Report)
		{
			NativeCerberus.LogPlayerReport(Report.ReportedPlayerGUID, Report.ReportingPlayerGUID, Report.ReportCategoryID, Report.ReportDescription);
		}

		public void LogPlayerDespawn(string PlayerGUID)
		{
			NativeCerberus.LogPlayerDespawn(PlayerGUID);
		}

		public void LogPlayerTakeDamage(PlayerTakeDamage TakeDamage)
		{
			NativeCerberus.LogPlayerTakeDamage(TakeDamage.VictimPlayerGUID, TakeDamage.VictimPlayerPosition, TakeDamage.VictimPlayerViewAngles, TakeDamage.AttackerPlayerGUID, TakeDamage.AttackerPlayerPosition, TakeDamage.AttackerPlayerViewAngles, TakeDamage.WeaponID, TakeDamage.HitBoneID, TakeDamage.Flags);
		}

		public void LogPlayerUseWeapon(PlayerUseWeapon UseWeapon)
		{
			NativeCerberus.LogPlayerUseWeapon(UseWeapon.PlayerGUID, UseWeapon.PlayerPosition, UseWeapon.PlayerViewAngles, UseWeapon.WeaponID);
		}

		public void LogPlayerTick(PlayerTick Tick)
		{
			NativeCerberus.LogPlayerTick(Tick.PlayerGUID, Tick.PlayerPosition, Tick.PlayerViewAngles, Tick.Flags);
		}

		public void LogGameRoundStart(string MapName)
		{
			NativeCerberus.LogGameRoundStart(MapName);
		}
	}
}

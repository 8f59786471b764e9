/*
 * Declares the telemetry calls a server makes for player and game events. PlayerTracker implements
 * each one by forwarding the event's fields to the native library.
 */
namespace NorlaRen.Server.Cerberus
{
    public interface ICerberus
    {
        /*
         * Player-related events
		 */
        void LogPlayerReport(PlayerReport Report);

        void LogPlayerDespawn(string PlayerGUID);

        void LogPlayerTakeDamage(PlayerTakeDamage TakeDamage);

        void LogPlayerUseWeapon(PlayerUseWeapon UseWeapon);

        void LogPlayerTick(PlayerTick Tick);


        /*
         * Game-related events
         */
        void LogGameRoundStart(string MapName);
    }
}

using System;
using NorlaRen.Server;
using NorlaRen.Server.Cerberus;
using NorlaRen.Server.Protocol;

namespace ServerExample
{
	/// <summary>
	/// Starts a server, registers one player per argument (the argument is the GUID), sends their
	/// telemetry, prints the status updates, unregisters the first player and prints them again.
	/// </summary>
	static class Program
	{
		static void Main(string[] args)
		{
			Log.Level = LogLevel.Info;
			Log.SetOut(Console.Out);

			using (var server = new NorlaRenServer("ServerExample"))
			{
				var tokens = new byte[args.Length][];
				for (int i = 0; i < args.Length; i++)
				{
					tokens[i] = UserToken.Generate();
					server.RegisterUser(tokens[i], args[i]);
					server.Cerberus.LogPlayerTick(new PlayerTick { PlayerGUID = args[i], PlayerPosition = new Vector3(i, 0, 0) });
				}
				server.Cerberus.LogGameRoundStart("example_map");
				server.HandleUserUpdates(Print);

				if (args.Length > 0)
				{
					server.UnregisterUser(tokens[0]);
					server.HandleUserUpdates(Print);
				}
			}
		}

		static void Print(UserStatusUpdate update)
		{
			DateTime? expires;
			bool banned = update.IsBanned(out expires);
			Console.WriteLine("{0} RequiresKick={1} IsBanned={2} Expires={3:u} Message={4}", update, update.RequiresKick, banned, expires, update.Message);
		}
	}
}

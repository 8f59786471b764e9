/*
 * Server settings passed by value: a name, and a disconnect limit whose whole seconds become the
 * native register timeout.
 */
using System;

namespace NorlaRen.Server
{
	public struct ServerConfiguration
	{
		public static ServerConfiguration Default
		{
			get
			{
				return new ServerConfiguration { ServerName = "N/A", DisconnectLimit = TimeSpan.FromSeconds(20) };
			}
		}

		public string ServerName { get; set; }

		public TimeSpan DisconnectLimit { get; set; }

		/// <summary>
		/// Chains to this() so the auto-property backing fields are assigned before the properties
		/// are set.
		/// </summary>
		public ServerConfiguration(string ServerName, TimeSpan DisconnectLimit) : this()
		{
			this.ServerName = ServerName;
			this.DisconnectLimit = DisconnectLimit;
		}
	}
}

/*
 * Maps a backend type and a server type to a host name, and looks up that host's address.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace NorlaRen.Server
{
	enum BackendType
	{
		Client,
		Cerberus
	}

	static class ServerTypeExtensions
	{
		public static string GetDomain(BackendType backendType, ServerType serverType)
		{
			return GetName(backendType, serverType) + ".anticheat-backend.example";
		}

		public static bool TryGetHostAddress(BackendType backendType, ServerType serverType, out IPAddress hostAddress)
		{
			try
			{
				// Keeps the first IPv4 address; when none is found, or the lookup throws, the
				// method returns false with a null address.
				hostAddress = Array.Find(Dns.GetHostAddresses(GetDomain(backendType, serverType)), (a) => a.AddressFamily == AddressFamily.InterNetwork);
				return hostAddress != null;
			}
			catch
			{
				hostAddress = null;
				return false;
			}
		}

		public static string GetName(BackendType backendType, ServerType serverType)
		{
			// Unknown server types fall through to Release, and unknown backend types to Client.
			switch (serverType)
			{
				case ServerType.Debug:
					return "stacy";
				default:
				case ServerType.Release:
					switch (backendType)
					{
						default:
						case BackendType.Client:
							return "client";
						case BackendType.Cerberus:
							return "cerberus";
					}
			}
		}
	}
}

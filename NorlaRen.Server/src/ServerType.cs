/*
 * Selects backend names: Release uses separate client and cerberus names, Debug one shared name.
 */
namespace NorlaRen.Server
{
	public enum ServerType
	{
		Release,
		Debug
	}
}

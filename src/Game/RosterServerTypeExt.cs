/*
 * Builds roster server URLs and host names from a server type and a server choice. GetUrl fills
 * the bundle path with the type's name from the lookup table and the platform string, then
 * prefixes the protocol and a host: the external choice uses the constant host, and any other
 * choice uses the internal address from the GlobalData settings.
 */
using System;
using GameFramework;
using UnityEngine;

namespace Game
{
	// Description: This class is used to identify the server type and assist with all that can be done with a
	// server type.
	public static class RosterServerTypeExt
	{
		// Description: Contain subfolder structure to append to top-level address.
		const string _kProtocol = "http://";
		const string _kBundlePath = "/rbiball-client-bundles-{0}/{1}/";
		public const string _kInternalServerAddress = "192.168.10.77";
		public const string _kExternalServerAddress = "roster-bundles.example";
		const string _kInternalServerUrlFormat = _kProtocol + _kInternalServerAddress + _kBundlePath;
		const string _kExternalServerUrlFormat = _kProtocol + _kExternalServerAddress + _kBundlePath;
		/// <summary>
		/// Indexed by the eRosterServerType value cast to int, so any value outside 0 to 3 throws
		/// IndexOutOfRangeException.
		/// </summary>
		static readonly string[] _kServerTypeString = { "dev", "qa", "stage", "live" };


		public static String GetUrl( this eRosterServerType serverType, eServer server )
		{
			String serverUrl;

			if( server == eServer.AWSExternal )
			{
				// Example: type index 3 produces the path segment
				// /rbiball-client-bundles-live/Android/ after the host.
				serverUrl = String.Format( _kExternalServerUrlFormat, _kServerTypeString[(int)serverType], GetPlatformString() );
			}
			else
			{
				serverUrl = String.Format( _kProtocol + ManagerSingleton<GlobalData>.Instance.RosterUpdateSettings.InternalServerAddress + _kBundlePath, _kServerTypeString[(int)serverType], GetPlatformString() );
			}

			return serverUrl;
		}

		public static String GetAddress( this eRosterServerType serverType, eServer server )
		{
			if( server == eServer.AWSExternal )
			{
				return _kExternalServerAddress;
			}
			else
			{
				return ManagerSingleton<GlobalData>.Instance.RosterUpdateSettings.InternalServerAddress;
			}
		}

		/// <summary>
		/// Returns the same archive name for every roster version.
		/// </summary>
		public static string GetRosterFileNameOnServer( int rosterVersion )
		{
			string filename = "UpdatedRoster";
			filename += ".archive";
			return filename;
		}

		/// <summary>
		/// Returns a constant, which GetUrl places as the second path segment.
		/// </summary>
		public static String GetPlatformString()
		{
			return "Android";
		}
	}
}

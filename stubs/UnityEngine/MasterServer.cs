// Stand-in for Unity's master server (MasterServer, HostData) and the connection tests: a host list that the
// processes on this machine share. Unity's server is not rebuilt.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class HostData
	{
		public bool useNat, passwordProtected;
		public string gameType, gameName, comment;
		public int connectedPlayers, playerLimit, port;
		public string[] ip;
	}

	public static partial class MasterServer
	{
		public static void RegisterHost(string gameTypeName, string gameName, string comment) { }
		public static void UnregisterHost() { }
		public static void RequestHostList(string gameTypeName) { }
		public static HostData[] PollHostList() { return new HostData[0]; }
		public static void ClearHostList() { }
	}

	public static partial class Network
	{
		public static NetworkConnectionError Connect(string ip, int port) { return Connect(new[] { ip }, port, ""); }
		public static NetworkConnectionError Connect(string ip, int port, string password) { return Connect(new[] { ip }, port, password); }
		public static NetworkConnectionError Connect(string[] ip, int port, string password)
		{
			StandIn.SendToAll("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
			return NetworkConnectionError.NoError;
		}
		public static ConnectionTesterStatus TestConnection() { return TestConnection(false); }
		public static ConnectionTesterStatus TestConnection(bool forceTest) { return ConnectionTesterStatus.PublicIPIsConnectable; }
		public static ConnectionTesterStatus TestConnectionNAT() { return ConnectionTesterStatus.PublicIPIsConnectable; }
	}
}

// Stand-in for Unity's master server (MasterServer, HostData) and the connection tests: a host list that the
// processes on this machine share, a file (path from TW_MASTERSERVER). Unity's server is not rebuilt.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace UnityEngine
{
	public partial class HostData
	{
		public bool useNat, passwordProtected;
		public string gameType, gameName, comment;
		public int connectedPlayers, playerLimit, port;
		public string[] ip;
	}

	/// <summary>One line a host: gameType, name, comment, port, playerLimit, connectedPlayers, passwordProtected, process id (tabs between).</summary>
	public static partial class MasterServer
	{
		static HostData[] hosts = new HostData[0];
		static HostData mine;
		static readonly int pid = Environment.ProcessId;
		static string PathName
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("TW_MASTERSERVER");
				return string.IsNullOrEmpty(p) ? Path.Combine(Path.GetTempPath(), "turretwars-masterserver.txt") : p;
			}
		}

		public static void RegisterHost(string gameTypeName, string gameName, string comment)
		{
			if (!Network.isServer) { StandIn.Log("MasterServer.RegisterHost: not a server"); return; }
			// The address is always loopback here, where Unity's master server reports the host's
			// own addresses.
			mine = new HostData { gameType = gameTypeName, gameName = gameName, comment = comment, port = Network.player.port, ip = new[] { "127.0.0.1" }, passwordProtected = Network.incomingPassword != "" };
			// Unlike Unity, no RegistrationSucceeded master server event follows registration in
			// this stub.
			Refresh();
		}
		public static void UnregisterHost()
		{
			if (mine == null) return;
			mine = null;
			Write();
		}
		/// <summary>Writes this process's entry again: the player counts changed.</summary>
		internal static void Refresh()
		{
			if (mine == null) return;
			mine.playerLimit = Network.maxConnections + 1;
			mine.connectedPlayers = Network.ClientCount + 1;
			Write();
		}
		static void Write()
		{
			try { Edit(list => list.Where(h => Alive(h.Value)).Where(h => h.Value != pid).Concat(mine == null ? new KeyValuePair<HostData, int>[0] : new[] { new KeyValuePair<HostData, int>(mine, pid) }).ToList()); }
			catch (Exception e)
			{
				StandIn.Log("MasterServer: " + e.Message);
				if (mine != null) StandIn.SendToAll("OnFailedToConnectToMasterServer", NetworkConnectionError.ConnectionFailed);
			}
		}
		public static void RequestHostList(string gameTypeName)
		{
			// The list is filled at once and no HostListReceived event follows, unlike Unity,
			// where the request is answered later through OnMasterServerEvent.
			try { hosts = Edit(null).Where(h => h.Key.gameType == gameTypeName && Alive(h.Value)).Select(h => h.Key).ToArray(); }
			catch (Exception e) { StandIn.Log("MasterServer: " + e.Message); hosts = new HostData[0]; }
		}
		public static HostData[] PollHostList() { return hosts.ToArray(); }
		public static void ClearHostList() { hosts = new HostData[0]; }

		static bool Alive(int id)
		{
			string stat = "/proc/" + id + "/stat";
			try { return !Process.GetProcessById(id).HasExited && !(File.Exists(stat) && File.ReadAllText(stat).Split(')').Last().Trim().StartsWith("Z")); }
			catch (Exception) { return false; }
		}
		/// <summary>Reads the list under an exclusive lock of the file and, given a change, writes what it returns.</summary>
		static List<KeyValuePair<HostData, int>> Edit(Func<List<KeyValuePair<HostData, int>>, List<KeyValuePair<HostData, int>>> change)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(PathName)));
			for (int tries = 0; ; tries++)
			{
				try
				{
					using (FileStream fs = new FileStream(PathName, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None))
					{
						List<KeyValuePair<HostData, int>> list = new List<KeyValuePair<HostData, int>>();
						using (StreamReader r = new StreamReader(fs, leaveOpen: true))
						{
							string line;
							while ((line = r.ReadLine()) != null)
							{
								string[] f = line.Split('\t');
								if (f.Length < 8 || !int.TryParse(f[7], out int id)) continue;
								list.Add(new KeyValuePair<HostData, int>(new HostData
								{
									gameType = f[0], gameName = f[1], comment = f[2], port = int.Parse(f[3]), playerLimit = int.Parse(f[4]),
									connectedPlayers = int.Parse(f[5]), passwordProtected = f[6] == "1", ip = new[] { "127.0.0.1" }
								}, id));
							}
						}
						if (change == null) return list;
						list = change(list);
						fs.SetLength(0);
						using (StreamWriter w = new StreamWriter(fs, leaveOpen: true) { NewLine = "\n" })
							foreach (KeyValuePair<HostData, int> h in list)
								w.WriteLine(string.Join("\t", Clean(h.Key.gameType), Clean(h.Key.gameName), Clean(h.Key.comment), h.Key.port, h.Key.playerLimit, h.Key.connectedPlayers, h.Key.passwordProtected ? 1 : 0, h.Value));
						return list;
					}
				}
				catch (IOException) when (tries < 100) { Thread.Sleep(20); }
			}
		}
		static string Clean(string s) { return (s ?? "").Replace('\t', ' ').Replace('\n', ' ').Replace('\r', ' '); }
	}

	public static partial class Network
	{
		static ConnectionTesterStatus? tested;
		public static ConnectionTesterStatus TestConnection() { return TestConnection(false); }
		/// <summary>Connectable when this process serves, or when it can open a listening port on loopback; else Error.</summary>
		public static ConnectionTesterStatus TestConnection(bool forceTest)
		{
			if (isServer) return ConnectionTesterStatus.PublicIPIsConnectable;
			if (tested == null || forceTest)
				try
				{
					TcpListener l = new TcpListener(IPAddress.Loopback, 0);
					l.Start();
					l.Stop();
					tested = ConnectionTesterStatus.PublicIPIsConnectable;
				}
				catch (SocketException) { tested = ConnectionTesterStatus.Error; }
			return tested.Value;
		}
		/// <summary>
		/// Same as a forced TestConnection in this stub, where Unity runs a separate NAT test.
		/// </summary>
		public static ConnectionTesterStatus TestConnectionNAT() { return TestConnection(true); }
	}
}

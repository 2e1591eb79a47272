// Stand-in for Unity's network layer between processes (RakNet in Unity): Connect, the server's listener and relay, the
// buffer of buffered RPCs and Network.Instantiate, state sync (OnSerializeNetworkView); one text line a message over
// loopback TCP. Reader threads only queue lines; the main thread runs them in StandIn's frame hooks.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace UnityEngine
{
	public static partial class StandIn
	{
		static partial void BeforeFrame() { Network.Pump(); }
		static partial void AfterFrame() { Network.SendState(); }
	}

	// Wire: fields separated by tabs, \ \t \n \r escaped; values typed: i:int f:float s:string b:1|0 v:x,y,z q:x,y,z,w
	// p:index,port,ip n: (null). Client to server: hello PASSWORD, remove PLAYER GROUP. Server to client: welcome PLAYER,
	// refuse ERROR. Both ways: rpc VIEW GROUP NAME MODE TARGET SENDER ARGS..., inst PREFAB ID GROUP OWNER POS ROT,
	// destroy ID, sync VIEW VALUES..., bye. The server runs and relays what a client sends and keeps the buffered ones.
	public static partial class Network
	{
		public static string incomingPassword = "";

		sealed class Link
		{
			internal readonly TcpClient tcp;
			internal readonly int session;
			readonly StreamWriter writer;
			internal NetworkPlayer player;
			internal bool accepted, closed;
			internal Link(TcpClient tcp, int session)
			{
				this.tcp = tcp;
				this.session = session;
				if (tcp == null) return;
				tcp.NoDelay = true;
				writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
			}
			internal void Send(string line)
			{
				if (closed || writer == null) return;
				try { writer.WriteLine(line); } catch (Exception) { }
			}
			internal void Shut() { closed = true; try { tcp?.Close(); } catch (Exception) { } }
		}
		sealed class Buffered
		{
			internal int sender, group, view;
			internal string line;
		}

		static readonly ConcurrentQueue<KeyValuePair<Link, string>> inbox = new ConcurrentQueue<KeyValuePair<Link, string>>();
		static readonly List<KeyValuePair<Link, string>> waiting = new List<KeyValuePair<Link, string>>();
		static readonly List<Link> links = new List<Link>(), clients = new List<Link>();
		static readonly List<Buffered> buffer = new List<Buffered>();
		static TcpListener listener;
		static Link server;
		static int session, lastIndex;
		internal static int ClientCount { get { return clients.Count; } }

		// -- connecting
		public static NetworkConnectionError Connect(string ip, int port) { return Connect(new[] { ip }, port, ""); }
		public static NetworkConnectionError Connect(string ip, int port, string password) { return Connect(new[] { ip }, port, password); }
		/// <summary>Connects to the first address that names this machine (loopback); any other fails with ConnectionFailed.</summary>
		public static NetworkConnectionError Connect(string[] ip, int port, string password)
		{
			if (peerType != NetworkPeerType.Disconnected) return NetworkConnectionError.AlreadyConnectedToAnotherServer;
			if (ip == null || ip.All(string.IsNullOrEmpty)) return NetworkConnectionError.EmptyConnectTarget;
			IPAddress at = ip.Select(Loopback).FirstOrDefault(a => a != null);
			TcpClient tcp = null;
			if (at != null)
				try { tcp = new TcpClient(AddressFamily.InterNetwork); tcp.Connect(at, port); }
				catch (SocketException) { tcp?.Close(); tcp = null; }
			if (tcp == null)
			{
				inbox.Enqueue(new KeyValuePair<Link, string>(new Link(null, session), "refuse\t" + (int)NetworkConnectionError.ConnectionFailed));
				return NetworkConnectionError.NoError;
			}
			Link l = server = Open(tcp, session);
			peerType = NetworkPeerType.Connecting;
			l.Send("hello\t" + Escape(password ?? ""));
			return NetworkConnectionError.NoError;
		}
		static IPAddress Loopback(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			try
			{
				IPAddress[] all = IPAddress.TryParse(name.Trim(), out IPAddress a) ? new[] { a } : Dns.GetHostAddresses(name.Trim());
				IPAddress lo = all.FirstOrDefault(IPAddress.IsLoopback);
				return lo == null ? null : lo.AddressFamily == AddressFamily.InterNetwork ? lo : IPAddress.Loopback;
			}
			catch (Exception) { return null; }
		}
		static partial void StartListening(int port, ref NetworkConnectionError error)
		{
			if (peerType != NetworkPeerType.Disconnected) { error = NetworkConnectionError.AlreadyConnectedToAnotherServer; return; }
			Drop();
			try
			{
				// Listens only on loopback, so only processes on this machine can join, unlike a
				// Unity server, which accepts connections from other hosts.
				TcpListener ls = new TcpListener(IPAddress.Loopback, port);
				ls.Start();
				listener = ls;
				int s = session;
				new Thread(() =>
				{
					try
					{
						while (true)
						{
							Link l = Open(ls.AcceptTcpClient(), s);
							if (Volatile.Read(ref session) != s) l.Shut();
						}
					}
					catch (Exception) { }
				}) { IsBackground = true, Name = "network accept" }.Start();
			}
			catch (SocketException) { error = NetworkConnectionError.CreateSocketOrThreadFailure; }
		}
		/// <summary>A link and its reader thread, which only queues the lines (null at the end).</summary>
		static Link Open(TcpClient tcp, int s)
		{
			Link l = new Link(tcp, s);
			lock (links) links.Add(l);
			new Thread(() =>
			{
				try
				{
					StreamReader r = new StreamReader(tcp.GetStream(), new UTF8Encoding(false));
					string line;
					while ((line = r.ReadLine()) != null) inbox.Enqueue(new KeyValuePair<Link, string>(l, line));
				}
				catch (Exception) { }
				inbox.Enqueue(new KeyValuePair<Link, string>(l, null));
			}) { IsBackground = true, Name = "network read" }.Start();
			return l;
		}
		static partial void Close()
		{
			server?.Send("bye");
			foreach (Link c in clients) c.Send("bye");
			Drop();
		}
		/// <summary>Shuts every link and the listener and forgets the session's queue and buffer.</summary>
		static void Drop()
		{
			if (listener != null) { listener.Stop(); listener = null; MasterServer.UnregisterHost(); }
			Interlocked.Increment(ref session);
			lock (links) { foreach (Link l in links) l.Shut(); links.Clear(); }
			clients.Clear(); buffer.Clear(); waiting.Clear();
			server = null;
			lastIndex = 0;
		}

		// -- the main thread: incoming lines, in order, while the message queue runs
		internal static void Pump()
		{
			while (inbox.TryDequeue(out KeyValuePair<Link, string> m)) waiting.Add(m);
			while (waiting.Count > 0 && isMessageQueueRunning)
			{
				KeyValuePair<Link, string> m = waiting[0];
				waiting.RemoveAt(0);
				if (m.Key.closed || m.Key.session != session) { m.Key.Shut(); continue; }
				try { Handle(m.Key, m.Value); }
				catch (Exception e) { StandIn.Log("Network: bad message '" + m.Value + "': " + e.Message); }
			}
		}
		static void Handle(Link l, string line)
		{
			if (line == null) { Gone(l, NetworkDisconnection.LostConnection); return; }
			string[] f = line.Split('\t');
			if (isServer && !l.accepted && f[0] != "hello") return;
			switch (f[0])
			{
				case "hello": Hello(l, Unescape(f[1])); break;
				case "welcome":
					if (peerType != NetworkPeerType.Connecting) return;
					player = new NetworkPlayer(((NetworkPlayer)Decode(f[1])).index, "127.0.0.1", ((IPEndPoint)l.tcp.Client.LocalEndPoint).Port);
					peerType = NetworkPeerType.Client;
					StandIn.SendToAll("OnConnectedToServer");
					break;
				case "refuse":
					Drop();
					peerType = NetworkPeerType.Disconnected;
					StandIn.SendToAll("OnFailedToConnect", (NetworkConnectionError)int.Parse(f[1]));
					break;
				case "rpc": ReceiveRPC(l, f); break;
				case "inst":
					NetworkPlayer owner = isServer ? l.player : (NetworkPlayer)Decode(f[4]);
					if (isServer) Relay(l, Line(f[0], f[1], f[2], f[3], Encode(owner), f[5], f[6]), owner, int.Parse(f[3]), int.Parse(f[2]));
					string prefabName = Unescape(f[1]);
					Object prefab = StandIn.prefabs.LastOrDefault(p => p.name == prefabName) ?? StandIn.objects.FirstOrDefault(g => !g.destroyed && g.name == prefabName && g.transform.parent == null);
					if (prefab == null) StandIn.Log("Network.Instantiate: no prefab named " + prefabName);
					else Spawn(prefab, (Vector3)Decode(f[5]), (Quaternion)Decode(f[6]), int.Parse(f[3]), int.Parse(f[2]), owner);
					break;
				case "destroy":
					int id = int.Parse(f[1]);
					if (isServer) { Relay(l, line, l.player, 0, -1); buffer.RemoveAll(b => b.view == id); }
					NetworkView v = View(id);
					if (v != null) Object.Destroy(v.gameObject);
					break;
				case "sync":
					if (isServer) Relay(l, line, l.player, 0, -1);
					ReceiveState(f);
					break;
				case "remove":
					if (isServer) RemoveBuffered(int.Parse(f[1]) < 0 ? (NetworkPlayer?)null : l.player, int.Parse(f[2]));
					break;
				case "bye": Gone(l, NetworkDisconnection.Disconnected); break;
			}
		}
		/// <summary>Server: checks the password and the player limit, numbers the player, replies and sends the buffer.</summary>
		static void Hello(Link l, string password)
		{
			NetworkConnectionError refused = !isServer ? NetworkConnectionError.ConnectionFailed
				: password != (incomingPassword ?? "") ? NetworkConnectionError.InvalidPassword
				: clients.Count >= maxConnections ? NetworkConnectionError.TooManyConnectedPlayers : NetworkConnectionError.NoError;
			if (refused != NetworkConnectionError.NoError) { l.Send("refuse\t" + (int)refused); l.Shut(); return; }
			l.accepted = true;
			l.player = new NetworkPlayer(++lastIndex, "127.0.0.1", ((IPEndPoint)l.tcp.Client.RemoteEndPoint).Port);
			clients.Add(l);
			l.Send("welcome\t" + Encode(l.player));
			foreach (Buffered b in buffer) l.Send(b.line);
			StandIn.SendToAll("OnPlayerConnected", l.player);
			MasterServer.Refresh();
		}
		/// <summary>The other end left (bye) or the link broke.</summary>
		static void Gone(Link l, NetworkDisconnection how)
		{
			l.Shut();
			if (isServer)
			{
				if (!clients.Remove(l)) return;
				StandIn.SendToAll("OnPlayerDisconnected", l.player);
				MasterServer.Refresh();
			}
			else if (l == server)
			{
				bool connecting = peerType == NetworkPeerType.Connecting;
				Drop();
				if (!connecting) { Ended(how); return; }
				peerType = NetworkPeerType.Disconnected;
				StandIn.SendToAll("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
			}
		}
		/// <summary>Server: forwards a client's message to the other clients, and keeps it for later joiners when buffered.</summary>
		static void Relay(Link from, string line, NetworkPlayer sender, int group, int bufferView)
		{
			foreach (Link c in clients) if (c != from) c.Send(line);
			if (bufferView >= 0) buffer.Add(new Buffered { sender = sender.index, group = group, view = bufferView, line = line });
		}

		// -- RPCs
		static partial void SendRemoteRPC(NetworkView view, string name, RPCMode mode, NetworkPlayer? target, object[] args)
		{
			string line = Line(new[] { "rpc", view.id.ToString(), view.group.ToString(), Escape(name), ((int)mode).ToString(), (target.HasValue ? target.Value.index : -1).ToString(), Encode(player) }.Concat(args.Select(Encode)).ToArray());
			if (isClient) { server.Send(line); return; }
			if (!isServer) return;
			if (target.HasValue) { clients.Find(c => c.player == target.Value)?.Send(line); return; }
			Relay(null, line, player, view.group, Buffers(mode) ? view.id : -1);
		}
		static bool Buffers(RPCMode mode) { return mode == RPCMode.AllBuffered || mode == RPCMode.OthersBuffered; }
		static void ReceiveRPC(Link l, string[] f)
		{
			int viewID = int.Parse(f[1]), target = int.Parse(f[5]);
			string name = Unescape(f[3]);
			RPCMode mode = (RPCMode)int.Parse(f[4]);
			NetworkPlayer sender = isServer ? l.player : (NetworkPlayer)Decode(f[6]);
			if (isServer)
			{
				f[6] = Encode(sender);
				string line = Line(f);
				if (target > 0) { clients.Find(c => c.player.index == target)?.Send(line); return; }
				if (target < 0 && mode != RPCMode.Server) Relay(l, line, sender, int.Parse(f[2]), Buffers(mode) ? viewID : -1);
			}
			NetworkView v = View(viewID);
			if (v == null) { StandIn.Log("RPC " + name + ": no network view " + viewID + " here"); return; }
			v.Receive(name, f.Skip(7).Select(Decode).ToArray(), sender);
		}

		// -- Network.Instantiate, Destroy and the buffer
		static partial void SendInstantiate(string prefabName, Vector3 position, Quaternion rotation, int group, int id)
		{
			string line = Line("inst", Escape(prefabName), id.ToString(), group.ToString(), Encode(player), Encode(position), Encode(rotation));
			if (isClient) server.Send(line);
			else if (isServer) Relay(null, line, player, group, id);
		}
		static partial void SendDestroy(int id)
		{
			if (isClient) server.Send("destroy\t" + id);
			else if (isServer) { Relay(null, "destroy\t" + id, player, 0, -1); buffer.RemoveAll(b => b.view == id); }
		}
		static partial void RemoveBuffered(NetworkPlayer? p, int group)
		{
			if (isClient) server.Send("remove\t" + (p.HasValue ? p.Value.index : -1) + "\t" + group);
			else buffer.RemoveAll(b => (!p.HasValue || b.sender == p.Value.index) && (group < 0 || b.group == group));
		}

		// -- state sync: every third frame the owner of an observed OnSerializeNetworkView sends it to the others
		internal static void SendState()
		{
			// Unity sends state at Network.sendRate times a second; here it goes every third
			// frame, so the rate follows the frame rate.
			if (!(isClient || isServer && clients.Count > 0) || Time.frameCount % 3 != 0) return;
			foreach (NetworkView v in Views)
			{
				// ReliableDeltaCompressed and Unreliable are treated alike here: each pass sends
				// every value over the same ordered TCP link, where Unity's delta mode skips
				// unchanged state and its unreliable mode may drop packets.
				if (v.destroyed || !v.isMine || v.observed == null || v.observed.destroyed || v.stateSynchronization == NetworkStateSynchronization.Off) continue;
				if (!(v.observed is Transform) && StandIn.Methods(v.observed.GetType(), "OnSerializeNetworkView").Length == 0) continue;
				BitStream s = new BitStream { isWriting = true };
				Serialize(v, s, player);
				string line = Line(new[] { "sync", v.id.ToString() }.Concat(s.values.Select(Encode)).ToArray());
				if (isClient) server.Send(line);
				else foreach (Link c in clients) c.Send(line);
			}
		}
		static void ReceiveState(string[] f)
		{
			NetworkView v = View(int.Parse(f[1]));
			if (v == null || v.observed == null || v.observed.destroyed) return;
			BitStream s = new BitStream { isReading = true };
			s.values.AddRange(f.Skip(2).Select(Decode));
			Serialize(v, s, v.owner);
		}
		/// <summary>An observed Transform carries its local position and rotation; a script its OnSerializeNetworkView.</summary>
		static void Serialize(NetworkView v, BitStream s, NetworkPlayer sender)
		{
			Transform t = v.observed as Transform;
			if (t == null)
			{
				// As in RPCs, the timestamp is the receiver's Time.time, not the time the state
				// was sent.
				StandIn.Message(v.observed, "OnSerializeNetworkView", new object[] { s, new NetworkMessageInfo { sender = sender, networkView = v, timestamp = Time.time } }, true);
				return;
			}
			Vector3 p = t.localPosition;
			Quaternion r = t.localRotation;
			s.Serialize(ref p);
			s.Serialize(ref r);
			t.localPosition = p;
			t.localRotation = r;
		}

		// -- encoding
		static string Line(params string[] fields) { return string.Join("\t", fields); }
		static string F(float x) { return x.ToString("R", CultureInfo.InvariantCulture); }
		static float P(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
		static string Encode(object a)
		{
			switch (a)
			{
				case null: return "n:";
				case int i: return "i:" + i.ToString(CultureInfo.InvariantCulture);
				case float x: return "f:" + F(x);
				case double d: return "f:" + F((float)d);
				case bool b: return b ? "b:1" : "b:0";
				case Vector3 v: return "v:" + F(v.x) + "," + F(v.y) + "," + F(v.z);
				case Quaternion q: return "q:" + F(q.x) + "," + F(q.y) + "," + F(q.z) + "," + F(q.w);
				case NetworkPlayer p: return "p:" + p.index + "," + p.port + "," + Escape(p.ipAddress ?? "");
				default: return "s:" + Escape(a.ToString());
			}
		}
		static object Decode(string field)
		{
			string v = field.Substring(2);
			string[] n = v.Split(',');
			switch (field[0])
			{
				case 'i': return int.Parse(v, CultureInfo.InvariantCulture);
				case 'f': return P(v);
				case 'b': return v == "1";
				case 'v': return new Vector3(P(n[0]), P(n[1]), P(n[2]));
				case 'q': return new Quaternion(P(n[0]), P(n[1]), P(n[2]), P(n[3]));
				case 'p': return new NetworkPlayer(int.Parse(n[0]), Unescape(string.Join(",", n.Skip(2))), int.Parse(n[1]));
				case 's': return Unescape(v);
				default: return null;
			}
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			if (s.IndexOf('\\') < 0) return s;
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}
	}
}

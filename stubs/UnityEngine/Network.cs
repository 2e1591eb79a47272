// Stand-in for Unity's legacy networking (Network, NetworkView, RPC, NetworkPlayer, BitStream): a process is
// Disconnected, Server or Client; RPCs run on the peers their mode names. Between processes: NetworkTransport.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum NetworkPeerType { Disconnected, Server, Client, Connecting }
	public enum RPCMode { Server, Others, All, OthersBuffered, AllBuffered }
	public enum NetworkDisconnection { LostConnection, Disconnected }
	public enum NetworkConnectionError
	{
		NoError = 0, RSAPublicKeyMismatch = 21, InvalidPassword = 23, ConnectionFailed = 15, TooManyConnectedPlayers = 18,
		ConnectionBanned = 22, AlreadyConnectedToServer = 16, AlreadyConnectedToAnotherServer = -1, CreateSocketOrThreadFailure = -2,
		IncorrectParameters = -3, EmptyConnectTarget = -4, InternalDirectConnectFailed = -5, NATTargetNotConnected = 69,
		NATTargetConnectionLost = 71, NATPunchthroughFailed = 73
	}
	public enum ConnectionTesterStatus
	{
		Error = -2, Undetermined = -1, PrivateIPNoNATPunchthrough = 0, PrivateIPHasNATPunchThrough = 1, PublicIPIsConnectable = 2,
		PublicIPPortBlocked = 3, PublicIPNoServerStarted = 4
	}
	public enum NetworkStateSynchronization { Off, ReliableDeltaCompressed, Unreliable }

	[AttributeUsage(AttributeTargets.Method)] public sealed class RPC : Attribute { }

	public partial struct NetworkPlayer
	{
		internal int index;
		public string ipAddress;
		public int port;
		internal NetworkPlayer(int index, string ip, int port) { this.index = index; ipAddress = ip; this.port = port; }
		public static bool operator ==(NetworkPlayer a, NetworkPlayer b) { return a.index == b.index; }
		public static bool operator !=(NetworkPlayer a, NetworkPlayer b) { return a.index != b.index; }
		public override bool Equals(object o) { return o is NetworkPlayer && ((NetworkPlayer)o).index == index; }
		public override int GetHashCode() { return index; }
		public override string ToString() { return index.ToString(); }
	}

	public partial struct NetworkMessageInfo
	{
		public NetworkPlayer sender;
		public double timestamp;
		public NetworkView networkView;
	}

	public partial class BitStream
	{
		internal readonly List<object> values = new List<object>();
		int read;
		/// <summary>
		/// In Unity isWriting and isReading are read-only properties; here they are fields that
		/// whoever creates the stream sets.
		/// </summary>
		public bool isWriting, isReading;
		public void Serialize(ref int v) { v = (int)Pass(v); }
		public void Serialize(ref float v) { v = (float)Pass(v); }
		public void Serialize(ref bool v) { v = (bool)Pass(v); }
		public void Serialize(ref Vector3 v) { v = (Vector3)Pass(v); }
		public void Serialize(ref Quaternion v) { v = (Quaternion)Pass(v); }
		object Pass(object v)
		{
			if (isWriting) { values.Add(v); return v; }
			return Convert.ChangeType(values[read++], v.GetType());
		}
	}

	public partial class NetworkView : Behaviour
	{
		public Component observed;
		public NetworkStateSynchronization stateSynchronization = NetworkStateSynchronization.ReliableDeltaCompressed;
		public int group;
		internal int id;
		internal NetworkPlayer ownerPlayer;

		/// <summary>Called by StandIn when the view wakes (not a MonoBehaviour, so no message): a scene view takes the next ID.</summary>
		internal void Awake() { if (id == 0) id = Network.NextSceneViewID(); }
		/// <summary>
		/// Unity's viewID is a NetworkViewID; here it is the plain int that RPC and sync lines
		/// carry, and the NetworkViewID struct below has no members.
		/// </summary>
		public int viewID { get { return id; } }
		public NetworkPlayer owner { get { return ownerPlayer; } }
		public bool isMine { get { return ownerPlayer == Network.player; } }

		public void RPC(string name, RPCMode mode, params object[] args) { Network.SendRPC(this, name, mode, null, args); }
		public void RPC(string name, NetworkPlayer target, params object[] args) { Network.SendRPC(this, name, RPCMode.Others, target, args); }

		/// <summary>Runs the [RPC] method of that name on the components of this view's object.</summary>
		internal void Receive(string name, object[] args, NetworkPlayer sender)
		{
			if (destroyed || gameObject.destroyed) return;
			bool found = false;
			foreach (Component c in gameObject.components.ToList())
				foreach (MethodInfo m in StandIn.Methods(c.GetType(), name))
				{
					if (!m.IsDefined(typeof(RPC))) continue;
					ParameterInfo[] ps = m.GetParameters();
					bool info = ps.Length == args.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(NetworkMessageInfo);
					if (ps.Length != args.Length && !info) continue;
					// The timestamp is the receiver's Time.time here, not the sender's network
					// time as in Unity.
					object[] call = args.Select((a, i) => StandIn.Coerce(a, ps[i].ParameterType)).ToList().Concat(info ? new object[] { new NetworkMessageInfo { sender = sender, networkView = this, timestamp = Time.time } } : new object[0]).ToArray();
					found = true;
					object r;
					try { r = m.Invoke(c, call); }
					catch (TargetInvocationException e) { StandIn.Log("Exception in RPC " + name + ": " + e.InnerException); continue; }
					if (r is System.Collections.IEnumerator) StandIn.StartCoroutine((MonoBehaviour)c, (System.Collections.IEnumerator)r);
				}
			if (!found) StandIn.Log("RPC call failed because the function '" + name + "' does not exist in any script attached to " + gameObject.name);
		}
	}

	public static partial class Network
	{
		public static NetworkPeerType peerType = NetworkPeerType.Disconnected;
		public static bool useNat, isMessageQueueRunning = true;
		public static int maxConnections = 32;
		public static NetworkPlayer player = new NetworkPlayer(0, "127.0.0.1", 0);
		public static bool isServer { get { return peerType == NetworkPeerType.Server; } }
		public static bool isClient { get { return peerType == NetworkPeerType.Client; } }
		static int sceneViews, instantiatedViews;

		internal static int NextSceneViewID() { return ++sceneViews; }
		/// <summary>Scene views of a new level are numbered after the kept ones, the same on every peer.</summary>
		internal static void SceneLoaded()
		{
			sceneViews = Views.Where(v => v.id < 100000).Select(v => v.id).DefaultIfEmpty(0).Max();
		}
		/// <summary>Every network view of the scene's live objects.</summary>
		internal static IEnumerable<NetworkView> Views { get { return StandIn.objects.Where(g => !g.destroyed).SelectMany(g => g.components).OfType<NetworkView>().ToList(); } }
		internal static NetworkView View(int id)
		{
			return Views.FirstOrDefault(v => v.id == id && !v.destroyed);
		}

		/// <summary>
		/// The connections argument is ignored; the player limit is read from
		/// Network.maxConnections when a client says hello.
		/// </summary>
		public static NetworkConnectionError InitializeServer(int connections, int listenPort)
		{
			NetworkConnectionError e = Listen(listenPort);
			if (e != NetworkConnectionError.NoError) return e;
			peerType = NetworkPeerType.Server;
			player = new NetworkPlayer(0, "127.0.0.1", listenPort);
			StandIn.SendToAll("OnServerInitialized");
			return NetworkConnectionError.NoError;
		}
		/// <summary>
		/// useNat is ignored, and no NAT punchthrough takes place.
		/// </summary>
		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat) { return InitializeServer(connections, listenPort); }

		public static void Disconnect() { Disconnect(200); }
		/// <summary>
		/// The timeout is ignored: the bye goes out and the links shut at once.
		/// </summary>
		public static void Disconnect(int timeout)
		{
			if (peerType == NetworkPeerType.Disconnected || ending) return;
			Close();
			Ended(NetworkDisconnection.Disconnected);
		}
		static bool ending;
		/// <summary>OnDisconnectedFromServer goes out while peerType still says Server or Client, as in Unity.</summary>
		internal static void Ended(NetworkDisconnection how)
		{
			if (ending) return;
			ending = true;
			try { if (peerType != NetworkPeerType.Connecting) StandIn.SendToAll("OnDisconnectedFromServer", how); }
			finally
			{
				ending = false;
				peerType = NetworkPeerType.Disconnected;
				player = new NetworkPlayer(0, "127.0.0.1", 0);
			}
		}

		public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
		{
			int id = (player.index + 1) * 100000 + ++instantiatedViews;
			string prefabName = (prefab as GameObject ?? ((Component)prefab).gameObject).name;
			Object made = Spawn(prefab, position, rotation, group, id, player);
			SendInstantiate(prefabName, position, rotation, group, id);
			return made;
		}
		internal static Object Spawn(Object prefab, Vector3 position, Quaternion rotation, int group, int id, NetworkPlayer owner)
		{
			Object made = null;
			StandIn.Build(() =>
			{
				made = Object.Instantiate(prefab, position, rotation);
				GameObject go = made as GameObject ?? ((Component)made).gameObject;
				if (go.networkView == null) StandIn.AddComponent(go, typeof(NetworkView), false);
				int n = 0;
				foreach (NetworkView view in go.GetComponentsInChildren(typeof(NetworkView)))
				{
					view.id = id + 1000000 * n++;
					view.group = group;
					view.ownerPlayer = owner;
				}
			});
			GameObject g = made as GameObject ?? ((Component)made).gameObject;
			NetworkMessageInfo info = new NetworkMessageInfo { sender = owner, networkView = g.networkView, timestamp = Time.time };
			foreach (Component c in g.components.ToList()) StandIn.Message(c, "OnNetworkInstantiate", new object[] { info }, false);
			return made;
		}
		public static void Destroy(GameObject go)
		{
			if (go == null) return;
			NetworkView v = go.networkView;
			if (v != null) SendDestroy(v.id);
			Object.Destroy(go);
		}
		/// <summary>
		/// Empty body, unlike Unity, which destroys the object of that view ID on every peer.
		/// </summary>
		public static void Destroy(NetworkViewID viewID) { }

		internal static void SendRPC(NetworkView view, string name, RPCMode mode, NetworkPlayer? target, object[] args)
		{
			bool here = target.HasValue ? target.Value == player : mode == RPCMode.All || mode == RPCMode.AllBuffered || (mode == RPCMode.Server && peerType != NetworkPeerType.Client);
			if (here) view.Receive(name, args, player);
			if (peerType != NetworkPeerType.Disconnected && !(target.HasValue && target.Value == player) && !(mode == RPCMode.Server && isServer && !target.HasValue))
				SendRemoteRPC(view, name, mode, target, args);
		}

		public static void RemoveRPCs(NetworkPlayer p) { RemoveBuffered(p, -1); }
		public static void RemoveRPCs(NetworkPlayer p, int group) { RemoveBuffered(p, group); }
		public static void RemoveRPCsInGroup(int group) { RemoveBuffered(null, group); }
		/// <summary>
		/// These three do nothing here; in Unity they switch sending per group and receiving per
		/// player and group, and set the prefix applied to view IDs.
		/// </summary>
		public static void SetSendingEnabled(int group, bool enabled) { }
		public static void SetReceivingEnabled(NetworkPlayer p, int group, bool enabled) { }
		public static void SetLevelPrefix(int prefix) { }

		// -- between processes (NetworkTransport.cs); in one process they do nothing
		static partial void SendInstantiate(string prefabName, Vector3 position, Quaternion rotation, int group, int id);
		static partial void SendDestroy(int id);
		static partial void SendRemoteRPC(NetworkView view, string name, RPCMode mode, NetworkPlayer? target, object[] args);
		static partial void RemoveBuffered(NetworkPlayer? p, int group);
		static partial void Close();
		static NetworkConnectionError Listen(int port)
		{
			NetworkConnectionError e = NetworkConnectionError.NoError;
			StartListening(port, ref e);
			return e;
		}
		static partial void StartListening(int port, ref NetworkConnectionError error);
	}

	public partial struct NetworkViewID { }
}

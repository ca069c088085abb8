/*
 * Stand-in for the engine's networking (UnityEngine.Networking, .Match, .Types). One device plays
 * here; the other player's device is a connection added with NetworkServer.AddExternalConnection.
 * The matchmaker is a list of open matches in this process that answers on a later frame.
 * [Command] and [ClientRpc] methods are called directly and run here.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Networking.Match;
using UnityEngine.Networking.Types;
using UnityEngine.SceneManagement;

namespace UnityEngine.Networking
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SyncVarAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class CommandAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ClientRpcAttribute : Attribute
	{
	}

	public class NetworkConnection
	{
		private static int ids;
		public readonly int connectionId = ++ids;
		internal bool isHost;
		internal GameObject player;
	}

	public class NetworkClient
	{
	}

	public class NetworkBehaviour : MonoBehaviour
	{
		[NonSerialized] internal bool server;
		[NonSerialized] internal bool localPlayer;

		public bool isServer
		{
			get { return server; }
		}

		public bool isLocalPlayer
		{
			get { return localPlayer; }
		}

		public virtual void OnStartClient()
		{
		}

		public virtual void OnStartLocalPlayer()
		{
		}
	}

	public static class NetworkServer
	{
		internal static bool active;
		internal static NetworkManager manager;
		internal static readonly List<NetworkConnection> connections = new List<NetworkConnection>();
		internal static readonly List<GameObject> spawned = new List<GameObject>();

		static NetworkServer()
		{
			Engine.cleared += () =>
			{
				active = false;
				manager = null;
				connections.Clear();
				spawned.Clear();
				ClientScene.ready = false;
			};
		}

		/// <summary>
		/// Ignores both arguments and opens no socket; it only marks the server active, where
		/// Unity's Listen actually starts listening.
		/// </summary>
		public static bool Listen(MatchInfo matchInfo, int listenPort)
		{
			active = true;
			return true;
		}

		// Marks the object's NetworkBehaviours as the server's, then starts them as a client would.
		public static void Spawn(GameObject obj)
		{
			Spawn(obj, null);
		}

		internal static void Spawn(GameObject obj, NetworkConnection owner)
		{
			spawned.Add(obj);
			List<NetworkBehaviour> behaviours = new List<NetworkBehaviour>();
			Collect(obj.transform, behaviours);
			foreach (NetworkBehaviour behaviour in behaviours)
			{
				behaviour.server = active;
				behaviour.localPlayer = owner != null && owner.isHost;
			}
			foreach (NetworkBehaviour behaviour in behaviours)
				behaviour.OnStartClient();
			foreach (NetworkBehaviour behaviour in behaviours)
				if (behaviour.localPlayer)
					behaviour.OnStartLocalPlayer();
		}

		private static void Collect(Transform node, List<NetworkBehaviour> found)
		{
			foreach (Component component in node.gameObject.components)
				if (component is NetworkBehaviour behaviour)
					found.Add(behaviour);
			foreach (Transform child in node.children)
				Collect(child, found);
		}

		// The other device joins.
		public static bool AddExternalConnection(NetworkConnection conn)
		{
			if (!active || manager == null)
				return false;
			connections.Add(conn);
			manager.OnServerConnect(conn);
			return true;
		}

		// The other device leaves.
		public static void RemoveExternalConnection(int connectionId)
		{
			NetworkConnection conn = connections.Find(c => c.connectionId == connectionId && !c.isHost);
			if (conn == null)
				return;
			connections.Remove(conn);
			manager.OnServerDisconnect(conn);
		}
	}

	public static class ClientScene
	{
		public static bool ready;

		/// <summary>
		/// Ignores the connection and sends nothing to a server; it only sets the flag, where Unity
		/// sends a ready message to the server.
		/// </summary>
		public static bool Ready(NetworkConnection conn)
		{
			ready = true;
			return true;
		}

		// The host's own client adds its player.
		public static bool AddPlayer(short playerControllerId)
		{
			NetworkManager manager = NetworkServer.manager;
			NetworkConnection host = NetworkServer.connections.Find(c => c.isHost);
			if (manager == null || host == null)
				return false;
			manager.OnServerAddPlayer(host, playerControllerId);
			return true;
		}
	}

	public class NetworkManager : MonoBehaviour
	{
		public GameObject playerPrefab;
		public NetworkMatch matchMaker;
		[NonSerialized] private MatchInfo hostedMatch;

		private void Awake()
		{
			DontDestroyOnLoad(gameObject);
		}

		// The host's own client connects.
		public NetworkClient StartHost(MatchInfo info)
		{
			NetworkServer.active = true;
			NetworkServer.manager = this;
			hostedMatch = info;
			NetworkConnection host = new NetworkConnection { isHost = true };
			NetworkServer.connections.Add(host);
			OnServerConnect(host);
			return new NetworkClient();
		}

		// A client of a host on another device: none answers here.
		public NetworkClient StartClient(MatchInfo info)
		{
			return new NetworkClient();
		}

		// Closes the match and destroys what the server spawned.
		public void StopHost()
		{
			foreach (GameObject obj in NetworkServer.spawned)
				if (obj)
					Destroy(obj);
			NetworkServer.spawned.Clear();
			if (hostedMatch != null)
				NetworkMatch.open.Remove(hostedMatch);
			hostedMatch = null;
			NetworkServer.active = false;
			NetworkServer.connections.Clear();
			ClientScene.ready = false;
		}

		// Loads the scene, then tells the server, the host's client, and adds the other
		// device's player.
		public void ServerChangeScene(string newSceneName)
		{
			Action<string> loaded = null;
			loaded = name =>
			{
				Engine.sceneLoaded -= loaded;
				if (name != newSceneName)
					return;
				OnServerSceneChanged(name);
				NetworkConnection host = NetworkServer.connections.Find(c => c.isHost);
				if (host != null)
					OnClientSceneChanged(host);
				foreach (NetworkConnection conn in NetworkServer.connections.ToArray())
					if (!conn.isHost)
						OnServerAddPlayer(conn, 0);
			};
			Engine.sceneLoaded += loaded;
			SceneManager.LoadScene(newSceneName);
		}

		public virtual void OnServerConnect(NetworkConnection conn)
		{
		}

		public virtual void OnServerDisconnect(NetworkConnection conn)
		{
			if (conn.player)
				Destroy(conn.player);
		}

		public virtual void OnClientDisconnect(NetworkConnection conn)
		{
		}

		public virtual void OnServerSceneChanged(string sceneName)
		{
		}

		public virtual void OnClientSceneChanged(NetworkConnection conn)
		{
		}

		// Instantiates the player prefab for the connection and spawns it.
		public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
		{
			GameObject player = Instantiate(playerPrefab);
			conn.player = player;
			NetworkServer.Spawn(player, conn);
		}
	}
}

namespace UnityEngine.Networking.Types
{
	public enum NetworkID : ulong
	{
		Invalid = ulong.MaxValue
	}
}

namespace UnityEngine.Networking.Match
{
	public class MatchInfo
	{
		public NetworkID networkId;
		public string name;
	}

	public class MatchInfoSnapshot
	{
		public NetworkID networkId;
		public string name;
	}

	// The matchmaker: open matches in this process; each call answers on a later frame.
	public class NetworkMatch : MonoBehaviour
	{
		public delegate void DataResponseDelegate<T>(bool success, string extendedInfo, T responseData);

		internal static readonly List<MatchInfo> open = new List<MatchInfo>();
		private static ulong ids;

		static NetworkMatch()
		{
			Engine.cleared += () => open.Clear();
		}

		/// <summary>
		/// Only resultPageSize is used: the page number, name filter, private-match flag, score and
		/// domain are ignored, and no request goes to Unity's matchmaking service.
		/// </summary>
		public void ListMatches(int startPageNumber, int resultPageSize, string matchNameFilter, bool filterOutPrivateMatchesFromResults, int eloScoreTarget, int requestDomain, DataResponseDelegate<List<MatchInfoSnapshot>> callback)
		{
			List<MatchInfoSnapshot> matches = open.ConvertAll(match => new MatchInfoSnapshot { networkId = match.networkId, name = match.name });
			if (matches.Count > resultPageSize)
				matches.RemoveRange(resultPageSize, matches.Count - resultPageSize);
			Engine.Later(() => callback(true, string.Empty, matches));
		}

		/// <summary>
		/// Match size, advertise flag, password, addresses, score and domain are all ignored, so
		/// any later JoinMatch succeeds whatever password it gives.
		/// </summary>
		public void CreateMatch(string matchName, uint matchSize, bool matchAdvertise, string matchPassword, string publicClientAddress, string privateClientAddress, int eloScoreForMatch, int requestDomain, DataResponseDelegate<MatchInfo> callback)
		{
			MatchInfo match = new MatchInfo { networkId = (NetworkID)(++ids), name = matchName };
			open.Add(match);
			Engine.Later(() => callback(true, string.Empty, match));
		}

		public void JoinMatch(NetworkID netId, string matchPassword, string publicClientAddress, string privateClientAddress, int eloScoreForClient, int requestDomain, DataResponseDelegate<MatchInfo> callback)
		{
			MatchInfo match = open.Find(m => m.networkId == netId);
			Engine.Later(() => callback(match != null, string.Empty, match));
		}
	}
}

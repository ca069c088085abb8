using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.Types;
using UnityEngine.Networking.Match;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// This receives callbacks from the Network High Level API
/// </summary>
public class MyNetworkManager : NetworkManager
{
	public static MyNetworkManager myNetworkManager = null;

	// Network Controllers to be instantiated at MatchFound
	[SerializeField]
	private GameObject matchController;
	[SerializeField]
	private GameObject networkMatchController;
	[SerializeField]
	private GameObject networkRoundController;
	[SerializeField]
	private GameObject networkAudio;
	[SerializeField]
	private GameObject networkObjectPool;
	[SerializeField]
	private GameObject networkGridEnvironment;

	// 0, 1, 2
	int numJoined;
	int playersReady;

	// A Network text object to refer to
	Text networkText;

	[HideInInspector]
	public bool mainMenu = false;

	// Sets the instance of the network manager
	void Start()
	{
		myNetworkManager = this;
		mainMenu = true;
	}

	/// <summary>
	/// Finds an Interent Match
	/// </summary>
	public void FindInternetMatch()
	{
		Disconnect();
		mainMenu = true;
		
		if (matchMaker == null)
		{
			matchMaker = gameObject.AddComponent<NetworkMatch>();
		}

		Instantiate(matchController);

		networkText = GameObject.Find("NetworkText").GetComponent<Text>();
		Debug.Log("Finding Internet Match...");
		networkText.text = "Finding new match...";
		matchMaker.ListMatches(0, 10, string.Empty, true, 0, 0, OnInternetMatchList);
	}
	/// <summary>
	/// Not the greatest code, but works
	/// </summary>
	private void OnInternetMatchList(bool success, string extendedInfo, List<MatchInfoSnapshot> matches)
	{
		if (success == true)
		{
			if (matches.Count != 0)
			{
				Debug.Log("OnInternetMatchList succeeded. Number of matches found: " + matches.Count);
				networkText.text = "Attempting to join match...";
				matchMaker.JoinMatch(matches[matches.Count - 1].networkId, string.Empty, string.Empty, string.Empty, 0, 0, OnJoinInternetMatch);
			}
			// Create an internet match if none found
			else
			{
				Debug.Log("No matches in OnInternetMatchList");
				CreateInternetMatch();
			}
		}
		else
		{
			Debug.LogError("OnInternetMatchList failed");
			networkText.text = "Server Error: Check Internet connection";
		}
	}
	/// <summary>
	/// Not the greatest code, but works
	/// </summary>
	private void OnJoinInternetMatch(bool success, string extendedInfo, MatchInfo matchInfo)
	{
		if (success == true)
		{
			Debug.Log("OnJoinInternetMatch succeeded");
			StartClient(matchInfo);

			StartCoroutine(WaitText());
		}
		else
		{
			Debug.LogError("OnJoinInternetMatch failed");
			FindInternetMatch();
		}
	}
	/// <summary>
	/// Creates an Internet Match, onto which players can join
	/// </summary>
	private void CreateInternetMatch()
	{
		Debug.Log("Creating Internet Match...");
		networkText.text = "Creating new match...";
		matchMaker.CreateMatch(string.Empty, 2, true, string.Empty, string.Empty, string.Empty, 0, 0, OnInternetMatchCreate);
	}
	/// <summary>
	/// Not the greatest code, but works
	/// </summary>
	private void OnInternetMatchCreate(bool success, string extendedInfo, MatchInfo matchInfo)
	{
		if (success == true)
		{
			Debug.Log("OnInternetMatchCreate succeeded");
			NetworkServer.Listen(matchInfo, 9000);
			StartHost(matchInfo);

			StartCoroutine(WaitText());
		}
		else
		{
			Debug.LogError("OnInternetMatchCreate failed");
			FindInternetMatch();
		}
	}
	/// <summary>
	/// As soon as two players have connected, they move to the "NetworkGrid" scene
	/// </summary>
	public override void OnServerConnect(NetworkConnection conn)
	{
		base.OnServerConnect(conn);

		// Start the game if two players joined
		numJoined++;
		Debug.Log("OnServerConnect called. Current numJoined: " + numJoined);
		if (numJoined >= 2)
		{
			Debug.Log("2 joined. ToNetworkMatch");
			ToNetworkGrid();
		}
	}
	public override void OnClientDisconnect(NetworkConnection conn)
	{
		base.OnClientDisconnect(conn);
		Debug.Log("OnClientDisconnect called");
		if (mainMenu == true)
		{
			FindInternetMatch();
		}
		else
		{
			Disconnect();
		}
	}
	public override void OnServerDisconnect(NetworkConnection conn)
	{
		base.OnServerDisconnect(conn);
		Debug.Log("OnServerDisconnect called");
		if (mainMenu == true)
		{
			FindInternetMatch();
		}
		else
		{
			Disconnect();
		}
	}
	public override void OnServerSceneChanged(string sceneName)
	{
		Debug.Log("OnServerSceneChanged called");
	}
	/// <summary>
	/// Both players go into the NetworkGrid scene. All the network controllers need to be spawned once two players are in
	/// </summary>
	public override void OnClientSceneChanged(NetworkConnection conn)
	{
		StopAllCoroutines();
		Debug.Log("OnClientSceneChanged called");
		if (SceneManager.GetActiveScene() == SceneManager.GetSceneByName("MainMenu")
			|| SceneManager.GetActiveScene() == SceneManager.GetSceneByName("GridWin"))
		{
			Disconnect();
		}
		else if (SceneManager.GetActiveScene() == SceneManager.GetSceneByName("NetworkGrid"))
		{
			mainMenu = false;
			if (ClientScene.ready == false)
			{
				ClientScene.Ready(conn);
			}
			Debug.Log("ClientScene.Addplayer");
			ClientScene.AddPlayer(0);

			Debug.Log("Setting up NetworkGrid");
			StartCoroutine(SetupNetworkGrid());
		}
	}
	/// <summary>
	/// Increments playersReady once the player is added to the game
	/// </summary>
	/// <param name="conn"></param>
	/// <param name="playerControllerId"></param>
	public override void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
	{
		base.OnServerAddPlayer(conn, playerControllerId);
		Debug.Log("OnServerAddPlayer called");
		playersReady++;
		Debug.Log("Players ready: " + playersReady);
	}
	/// <summary>
	/// Displays the time waited so far for the wait timer
	/// </summary>
	private IEnumerator WaitText()
	{
		int time = 0;
		while (time <= 30)
		{
			networkText.text = "Waiting for one more player... (" + time + ")";
			time += 5;
			yield return new WaitForSeconds(5f);
		}
		Debug.Log("Wait text expired");
		FindInternetMatch();
	}
	/// <summary>
	/// Disconnects and kills the host
	/// </summary>
	private void Disconnect()
	{
		StopAllCoroutines();
		if (SceneManager.GetActiveScene() == SceneManager.GetSceneByName("MainMenu")
			|| SceneManager.GetActiveScene() == SceneManager.GetSceneByName("GridWin"))
		{
			Debug.Log("Disconnecting: Stopping Host...");
			StopHost();
			numJoined = 0;
			playersReady = 0;
		}
		else if (SceneManager.GetActiveScene() == SceneManager.GetSceneByName("NetworkGrid"))
		{
			ToMainMenu();
		}
	}
	/// <summary>
	/// Instantiates all of the network controllers once two players are in
	/// </summary>
	private IEnumerator SetupNetworkGrid()
	{
		// Wait until both players are ready
		while (playersReady < 2)
		{
			yield return null;
		}
		playersReady = 0;
		Debug.Log("Creating Environment");
		GameObject gridEnvironment = Instantiate(networkGridEnvironment);
		NetworkServer.Spawn(gridEnvironment);

		Debug.Log("Creating Audio");
		GameObject audio = Instantiate(networkAudio);
		NetworkServer.Spawn(audio);

		Debug.Log("Creating Object Pool");
		GameObject objectPool = Instantiate(networkObjectPool);
		NetworkServer.Spawn(objectPool);

		Debug.Log("Creating NetworkMatchController");
		GameObject matchController = Instantiate(networkMatchController);
		NetworkServer.Spawn(matchController);

		Debug.Log("Creating NetworkRoundController");
		GameObject roundController = Instantiate(networkRoundController);
		NetworkServer.Spawn(roundController);
	}
	#region Scene Management
	public void ToNetworkGrid()
	{
		Debug.Log("ToNetworkGrid");
		ServerChangeScene("NetworkGrid");
	}
	public void ToMainMenu()
	{
		Debug.Log("ToMainMenu");
		if (MatchController.matchController)
		{
			Destroy(MatchController.matchController.gameObject);
		}
		ServerChangeScene("MainMenu");
	}
	public void ToGridWin()
	{
		Debug.Log("ToGridWin");
		ServerChangeScene("GridWin");
	}
	#endregion // Scene Management
}

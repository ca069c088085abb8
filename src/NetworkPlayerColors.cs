using UnityEngine;
using UnityEngine.Networking;

using static GameColors;

/// <summary>
/// Sends this player's color choices to the other player
/// </summary>
public class NetworkPlayerColors : NetworkBehaviour
{
	// Assigned appropriate atlases by HUD Controllers to change appearance of multiple player
	public TextureAtlas cycleBody;
	public TextureAtlas trail;

	// Holds this player's color values
	[HideInInspector]
	public GameManager.Player thisPlayer;

	/// <summary>
	/// Set appearance of the new player, setting server-wide, if needed
	/// </summary>
	public void SetColors()
	{
		if (isLocalPlayer == false)
			return;
		thisPlayer = GameManager.gameManager.player1;

		if (isServer == true)	// Server is always player 1
		{
			Debug.Log("RpcSetColors...");
			RpcSetColors((int)thisPlayer.bodyColor, (int)thisPlayer.emissionColor);
		}
		else
		{
			Debug.Log("CmdSetColors...");
			CmdSetColors((int)thisPlayer.bodyColor, (int)thisPlayer.emissionColor);
		}
	}
	/// <summary>
	/// Command to set color at server and send RPC
	/// </summary>
	[Command]
	private void CmdSetColors(int bodyColorIndex, int emissionColorIndex)
	{
		Debug.Log("CmdSetColors");
		SetColorsRpc(bodyColorIndex, emissionColorIndex);
	}
	/// <summary>
	/// Don't need the function call
	/// </summary>
	private void SetColorsRpc(int bodyColorIndex, int emissionColorIndex)
	{
		RpcSetColors(bodyColorIndex, emissionColorIndex);
	}
	/// <summary>
	/// Sets the color of the other player
	/// </summary>
	[ClientRpc]
	private void RpcSetColors(int bodyColorIndex, int emissionColorIndex)
	{
		Debug.Log("RpcSetColors");
		if (cycleBody)
		{
			cycleBody.SetMaterial(MeshType.Cycle, bodyColorIndex, emissionColorIndex);
		}
		if (trail)
		{
			trail.SetMaterial(MeshType.Trail, bodyColorIndex, emissionColorIndex);
		}
	}
}

using UnityEngine;

using static GameColors;

/// <summary>
/// Sets the player to use unique materials
/// </summary>
public class PlayerColors : MonoBehaviour
{
	// Assign appropriate texture atlases in editor
	public TextureAtlas cycleBody;
	public TextureAtlas discBody;
	public TextureAtlas trail;

	// Used to assign certain audio clips in GameColors
	public AudioSource annihilatedAudio;
	public AudioSource winAudio;

	// Holds this player's color
	[HideInInspector]
	public GameManager.Player thisPlayer;

	/// <summary>
	/// Setting the texture atlases to match given colors
	/// </summary>
	public void SetColors()
	{
		int emissionColorIndex = (int)thisPlayer.emissionColor;
		if (cycleBody)
		{
			cycleBody.SetMaterial(MeshType.Cycle, thisPlayer.bodyColor, thisPlayer.emissionColor);
		}
		if (discBody)
		{
			discBody.SetMaterial(MeshType.Disc, thisPlayer.bodyColor, thisPlayer.emissionColor);
		}
		if (trail)
		{
			trail.SetMaterial(MeshType.Trail, thisPlayer.bodyColor, thisPlayer.emissionColor);
		}
		if (annihilatedAudio)
		{
			annihilatedAudio.clip = GameColors.gameColors.annihilatedAudioClips[emissionColorIndex];
		}
		if (winAudio)
		{
			winAudio.clip = GameColors.gameColors.roundWinAudioClips[emissionColorIndex];
		}
	}
}

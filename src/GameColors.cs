using UnityEngine;

public class GameColors : MonoBehaviour
{
	// Arrays for the texture atlases
	public Material[] blackWhiteAtlas;
	public Material trailAtlas;

	// Audio clips
	public AudioClip[] annihilatedAudioClips;
	public AudioClip[] roundWinAudioClips;
	public AudioClip[] matchWinAudioClips;
	public AudioClip[] networkAudioClips;

	// Singleton object accessors for its scripts
	public static GameColors gameColors = null;	

	/// <summary>
	/// Assigns the instance of this to the static variable
	/// </summary>
	private void Awake()
	{
		gameColors = this;
	}

	public enum BodyColor
	{
		White, Black
	};

	public enum EmissionColor
	{
		Blue, Green, Yellow, Pink, Purple, Red
	};

	public enum MeshType
	{
		Cycle, Disc, Trail
	};

	/// <summary>
	/// Returns the Rect value of the trail atlas according to the given enum color
	/// </summary>
	private Rect ColorToRect(EmissionColor color)
	{
		// 2 columns, 3 rows
		float x = 0;
		float y = 0;
		float w = 0.5f;
		float h = 1.0f / 3.0f;

		if (color == EmissionColor.Blue)
		{
			x = 0;
			y = 1.0f / 3.0f * 2;
		}
		else if (color == EmissionColor.Green)
		{
			x = 0.5f;
			y = 1.0f / 3.0f * 2;
		}
		else if (color == EmissionColor.Yellow)
		{
			x = 0;
			y = 1.0f / 3.0f;
		}
		else if (color == EmissionColor.Pink)
		{
			x = 0.5f;
			y = 1.0f / 3.0f;
		}
		else if (color == EmissionColor.Purple)
		{
			x = 0;
			y = 0;
		}
		else if (color == EmissionColor.Red)
		{
			x = 0.5f;
			y = 0;
		}
		return new Rect(x, y, w, h);
	}

	/// <summary>
	/// Returns the Rect value of the atlases according to the given mesh and enum color
	/// </summary>
	public Rect ColorToRect(MeshType meshType, EmissionColor emissionColor)
	{
		// 2 sets of columns, 3 rows
		float x = 0;
		float y = 0;
		float w = 0.5f;
		float h = 1.0f / 3.0f;

		float offset = 0;
		float multiplier = 0.5f;

		// Override this to be the trail atlas if the mesh type is trail
		if (meshType == MeshType.Cycle)
		{
			offset = 0.0f;
		}
		else if (meshType == MeshType.Disc)
		{
			offset = 0.5f;
		}
		else if (meshType == MeshType.Trail)
		{
			return ColorToRect(emissionColor);
		}
		
		// 2 columns, 3 rows
		if (emissionColor == EmissionColor.Blue)
		{
			x = 0;
			y = 1.0f / 3.0f * 2;
		}
		else if (emissionColor == EmissionColor.Green)
		{
			x = 0.5f;
			y = 1.0f / 3.0f * 2;
		}
		else if (emissionColor == EmissionColor.Yellow)
		{
			x = 0;
			y = 1.0f / 3.0f;
		}
		else if (emissionColor == EmissionColor.Pink)
		{
			x = 0.5f;
			y = 1.0f / 3.0f;
		}
		else if (emissionColor == EmissionColor.Purple)
		{
			x = 0;
			y = 0;
		}
		else if (emissionColor == EmissionColor.Red)
		{
			x = 0.5f;
			y = 0;
		}
		return new Rect(x * multiplier + offset, y, w * multiplier, h);
	}
}

using UnityEngine;
using UnityEngine.Assertions;

[RequireComponent (typeof (MeshFilter))]
[RequireComponent (typeof (MeshRenderer))]
public class TextureAtlas : MonoBehaviour
{
	public GameColors.MeshType meshType;
	public GameColors.BodyColor bodyColor;
	public GameColors.EmissionColor emissionColor;

	[SerializeField] bool iChoose = false;

	[HideInInspector] public Vector2 [] startUV;

	void Awake()
	{
		// store the start uv map
		// becaue we use scale/offset (z,w)
		// to control the uv map during
		// mesh color change ( emission color change )
		startUV = GetComponent <MeshFilter> ().mesh.uv;
	}

	void Start()
	{
		if (iChoose)
		{
			SetMaterial();
		}
	}

	public void SetMaterial()
	{
		if(meshType == GameColors.MeshType.Trail)
		{
			GetComponent <MeshRenderer> ().material = GameColors.gameColors.trailAtlas;
		}
		else
		{
			GetComponent <MeshRenderer> ().material = GameColors.gameColors.blackWhiteAtlas [ (int) bodyColor ];
			
			Mesh mesh = GetComponent <MeshFilter> ().mesh;
			
			Vector2 [] newUV = new Vector2 [ mesh.uv.Length ];
			
			Rect colorRect = GameColors.gameColors.ColorToRect ( meshType, emissionColor );
			
			for ( int i = 0; i < newUV.Length; i++ )
			{
				// since switching back and forth between scale/offset and uv values seems problematic, store the start uvs on awake
				// use the startUV instead of meshes current uv to get a stable result 
				newUV [i] = startUV [i];
				
				newUV [i] = new Vector2 ( newUV [i].x * colorRect.width + colorRect.x, newUV [i].y * colorRect.height + colorRect.y );
			}
			
			mesh.uv = newUV;
		}
	}

	public void SetMaterial ( GameColors.MeshType m_meshType, GameColors.BodyColor m_bodyColor, GameColors.EmissionColor m_emissionColor  )
	{
		meshType = m_meshType;
		bodyColor = m_bodyColor;
		emissionColor = m_emissionColor;

		SetMaterial ();
	}
	
	public void SetMaterial ( GameColors.MeshType m_meshType, int m_bodyColorIndex, int m_emissionColorIndex  )
	{
		meshType = m_meshType;
		bodyColor = (GameColors.BodyColor) m_bodyColorIndex;
		emissionColor = (GameColors.EmissionColor) m_emissionColorIndex;

		SetMaterial ();
	}
}

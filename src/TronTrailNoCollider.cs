using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(MeshFilter))] 
public class TronTrailNoCollider : MonoBehaviour {

  //Config
  public float height = 1f;
  public float minTime = 0.1f;
  public int arrayLength = 200;
  public int frameUpdate = 1; // Update mesh every frameUpdate frame.

    // Private
  GameColors.EmissionColor trailColor; // Color of the trail.
  UnityScript.Lang.Array sections = new UnityScript.Lang.Array(); // Locations of the trail segments.
  float nextSpawn; // Time until next spawn.
  Vector3 startPosition; // Location of the creation of this.
  Vector3 lastPosition;
  Vector3 position;
  Vector3 sector;
  Mesh mesh;
  Vector3[] vertices;
  Vector2[] uvs;
  Vector3 previousSection;
  Vector3 currentSection;
  Matrix4x4 localSpaceTransform;
  Rect rect;
  int[] triangles;
  int frameCount;

  public TronTrailNoCollider() {
    nextSpawn = minTime;
  }

  public virtual void Start() {
    startPosition = transform.position;
    lastPosition = startPosition;
    sections.Unshift(startPosition);

    frameCount = 0;

    // Assign Vector3 and Vector2 arrays with room for arrayLength elements.
    vertices = new Vector3[arrayLength];
    uvs = new Vector2[arrayLength];

    // Save color from the texture atlas in trailColor.
    trailColor = ((TextureAtlas) GetComponent(typeof(TextureAtlas))).emissionColor;
  }

  public virtual void LateUpdate() {
    frameCount++;
    if (frameCount % frameUpdate == 0)
      MakeTronTrail();
  }

  public virtual void MakeTronTrail() {
    position = transform.position; //Set position
    sector = (Vector3) sections[0]; //Set sector

    // If this moved (hasn't been since spawn or last spawn) add a new mesh section and zero the timer.
    if (Time.time > nextSpawn && position != lastPosition) {
      sections.Unshift(position);
      lastPosition = position;
      nextSpawn = Time.time + minTime;
    }

    // Get the mesh filter component and it's mesh, then reset it.
    mesh = ((MeshFilter) GetComponent(typeof(MeshFilter))).mesh;
    mesh.Clear();

    //If the new list would be too large for our array..
    if (((sections.length * 2) > (arrayLength - 10))) {

      //..increase the size of vertices and uv's and recreate them.
      arrayLength = (2 * arrayLength);
      vertices = new Vector3[arrayLength];
      uvs = new Vector2[arrayLength];
    }

    //Setup for loop by setting the first section to be used in the next for loop.
    previousSection = (Vector3) sections[0];
    currentSection = (Vector3) sections[0];
    localSpaceTransform = transform.worldToLocalMatrix;

    //for each saved section..
    for (int i = 0; i < sections.length; i++) {
      previousSection = currentSection;
      currentSection = (Vector3) sections[i];

      //Add vertices at both sides of the saved point, one at 0, one at height.
      vertices[i * 2 + 0] = localSpaceTransform.MultiplyPoint(currentSection);
      vertices[i * 2 + 1] = localSpaceTransform.MultiplyPoint(currentSection + (Vector3.up * height));

      rect = GameColors.gameColors.ColorToRect(GameColors.MeshType.Trail, trailColor);

      //Add proper uvs for vertices made.
      uvs[i * 2 + 0] = new Vector2(rect.x, rect.y);
      uvs[i * 2 + 1] = new Vector2(rect.x + rect.width, rect.y + rect.height);
    }

    //Create the proper amount of triangles.
    triangles = new int[((sections.length - 1) * 2 * 3)];
    //For the amount of triangles needed..
    for (int i = 0; i < triangles.Length / 6; i++) {

      //..set it's points from the proper possible vertices.
      triangles[i * 6 + 0] = i * 2 + 0;
      triangles[i * 6 + 1] = i * 2 + 1;
      triangles[i * 6 + 2] = i * 2 + 2;
      triangles[i * 6 + 3] = i * 2 + 2;
      triangles[i * 6 + 4] = i * 2 + 1;
      triangles[i * 6 + 5] = i * 2 + 3;
    }

    //Assign all gathered mesh data to the mesh object.
    mesh.vertices = vertices;
    mesh.triangles = triangles;
    mesh.uv = uvs;
  }
}

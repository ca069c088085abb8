/// <summary>
/// Names three overlay shapes with fixed values zero, one and two.
/// </summary>
public enum OverlayShape
{
	Quad = 0,
	Cylinder = 1,
	Cubemap = 2,
}

/*
 * Wraps bool, int, Transform and Text arrays in serializable classes, so arrays of them act as
 * nested tables, such as the saved upgrade and color-purchase tables. The empty constructors leave
 * the array null.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ensures that the array types are serializable
/// </summary>
#region Array Classes

[System.Serializable]
public class BoolArray
{
	public BoolArray() { }
	/// <summary>
	/// Values start at their defaults: length 6 gives six false entries.
	/// </summary>
	public BoolArray(int length)
	{
		boolArray = new bool[length];
	}
	public bool[] boolArray;
}
[System.Serializable]
public class IntArray
{
	public IntArray() { }
	public IntArray(int length)
	{
		intArray = new int[length];
	}
	public int[] intArray;
}
[System.Serializable]
public class TransformArray
{
	public TransformArray() { }
	public TransformArray(int length)
	{
		transformArray = new Transform[length];
	}
	public Transform[] transformArray;
}
[System.Serializable]
public class TextArray
{
	public TextArray() { }
	public TextArray(int length)
	{
		textArray = new Text[length];
	}
	public Text[] textArray;
}

#endregion // Array Classes

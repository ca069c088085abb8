/*
 * Stand-in for the scripting runtime's dynamic array (UnityScript.Lang.Array): Unshift, indexer
 * and length.
 */
using System.Collections.Generic;

namespace UnityScript.Lang
{
	public class Array
	{
		private readonly List<object> items = new List<object>();

		// Adds the values at the front.
		public int Unshift(params object[] values)
		{
			items.InsertRange(0, values);
			return items.Count;
		}

		public object this[int index]
		{
			get { return items[index]; }
			set { items[index] = value; }
		}

		public int length
		{
			get { return items.Count; }
		}
	}
}

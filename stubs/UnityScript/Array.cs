// Stand-in for the UnityScript runtime's Array (UnityScript.Lang.Array): a growable list of objects.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang
{
	public class Array : IEnumerable
	{
		List<object> items;

		public Array(params object[] items)
		{
			this.items = new List<object>(items);
		}

		// A built-in array (string[], GameObject[] ...) becomes an Array of its elements.
		public static implicit operator Array(System.Array builtin)
		{
			Array result = new Array();
			foreach (object item in builtin)
			{
				result.items.Add(item);
			}
			return result;
		}

		/// <summary>
		/// Read-only in this stub, whereas the UnityScript Array's length can also be set to resize
		/// the array.
		/// </summary>
		public int length
		{
			get { return items.Count; }
		}

		public object this[int index]
		{
			get { return items[index]; }
			set { items[index] = value; }
		}

		public void Add(object value)
		{
			items.Add(value);
		}

		public void RemoveAt(int index)
		{
			items.RemoveAt(index);
		}

		public System.Array ToBuiltin(Type type)
		{
			System.Array result = System.Array.CreateInstance(type, items.Count);
			for (int i = 0; i < items.Count; i++)
			{
				result.SetValue(items[i], i);
			}
			return result;
		}

		public IEnumerator GetEnumerator()
		{
			return items.GetEnumerator();
		}

		public override string ToString()
		{
			return string.Join(",", items);
		}
	}
}

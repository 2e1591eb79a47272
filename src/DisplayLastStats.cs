/*
 * Declares an empty behaviour whose Main method has no body.
 */
using System;
using UnityEngine;

[Serializable]
public class DisplayLastStats : MonoBehaviour
{
	public void Main()
	{
	}
}

/*
 * Holds no behaviour; its only method, Main, is empty.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class ExplodeTimer2 : MonoBehaviour
{
	public void Main()
	{
	}
}

/*
 * Declares an empty Unity component that holds no fields or logic.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerInGameName : MonoBehaviour
{
}

/*
 * A UnityEvent that carries one int, serializable so its listeners can be wired in the Inspector.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

[System.Serializable]
public class CSEvent : UnityEvent<int>
{
}

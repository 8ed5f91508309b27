/*
 * Serializable record pairing an id and a value with a name.
 */
using UnityEngine;

[System.Serializable]
public class AnLockItemData {
	public int anlockId;
	public int anlockValue;
	public string anlockName;
}

/*
 * Holds an editor-assigned array of checkpoint transforms; it has no behaviour.
 */
using System;

[System.Serializable]
public class CPSpawns : UnityEngine.MonoBehaviour
{
	public UnityEngine.Transform[] checkpoints;
}

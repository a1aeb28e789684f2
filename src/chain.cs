/*
 * Empty component whose explicit constructor does nothing.
 */
using UnityEngine;

[System.Serializable]
public class chain : MonoBehaviour {

    public chain()
    {
    }
}

/*
 * Holds only empty Start and Update methods, so attaching it has no effect.
 */
using UnityEngine;

public class PlayerPrefsClear : MonoBehaviour {

    private void Start() {}
    private void Update() {}
}

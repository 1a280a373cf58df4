/*
 * Pupil and pivot transforms that EyesMover reads as index-matched pairs.
 */
using UnityEngine;

public class EyesComponent : MonoBehaviour {
    public Transform[] Pupils;
    public Transform[] RotatePoints;
}

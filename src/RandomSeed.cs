/*
 * Seeds Unity's random generator in Awake from the clock's tick count.
 */
using UnityEngine;

public class RandomSeed : MonoBehaviour
{
    public void Awake()
    {
        // The cast to int keeps only the low 32 bits of the ticks.
        Random.seed = (int)System.DateTime.Now.Ticks;
    }
}

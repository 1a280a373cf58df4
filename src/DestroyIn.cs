/*
 * Destroys its GameObject Time seconds after Awake, using Invoke.
 */
using UnityEngine;

public class DestroyIn : MonoBehaviour
{
    public float Time;
    
    public void Awake()
    {
        Invoke("DestroyDelay", Time);
    }
    void DestroyDelay()
    {
        Destroy(gameObject);
    }
}

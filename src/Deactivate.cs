/*
 * Lets other code mark an object so that it destroys itself the next time it is disabled, instead
 * of just going inactive.
 */
using UnityEngine;

public class Deactivate : MonoBehaviour 
{
    private bool _destroy = false;

    public void DestroyOnDisable()
    {
        _destroy = true;
    }

    void OnDisable()
    {
        if (_destroy)
            Destroy(gameObject);
    }
}

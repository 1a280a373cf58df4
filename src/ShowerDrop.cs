/*
 * Moves a drop down at Speed units per second along its local axis and destroys it once its world
 * y is -1 or lower.
 */
using UnityEngine;

public class ShowerDrop : MonoBehaviour {

    public float Speed;
    public Transform Transform;

    public void Update()
    {
        Transform.Translate(Vector3.down * Speed * Time.deltaTime);
        if(Transform.position.y <= -1)
        {
            Destroy(gameObject);
        }
    }

}

/*
 * A component whose click, start and update handlers do nothing.
 */
using UnityEngine;

public class SelectAnimal : MonoBehaviour
{
    public void OnClick()
    {
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}

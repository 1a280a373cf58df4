/*
 * DelayedExitStart waits Delay seconds in a coroutine, then deactivates this GameObject instead of
 * destroying it.
 */
using System.Collections;
using UnityEngine;

public class DelayedExit : MonoBehaviour
{
    public float Delay;
    public UIPanel Panel;

    public void DelayedExitStart()
    {
        StartCoroutine(Exit());
    }

    IEnumerator Exit()
    {
        yield return new WaitForSeconds(Delay);

        gameObject.SetActive(false);

    }
}

/*
 * Once started, waits SecondsBeforeDestroy, resets the rotation and slides the object to a fixed
 * world position over TweenTime. After that wait it destroys the object.
 */
using UnityEngine;
using System.Collections;

public class DestroyOnSeconds : MonoBehaviour {

    public int SecondsBeforeDestroy;
    public float TweenTime;

    void Start()
    {
        StartCoroutine(DestroyNow());
    }

    public IEnumerator DestroyNow()
    {
        yield return new WaitForSeconds(SecondsBeforeDestroy);

        gameObject.transform.rotation = Quaternion.Euler(0,0,0);

        LeanTween.move(gameObject, new Vector3(-0.3f,-0.4f, 0f), TweenTime);

        yield return new WaitForSeconds(TweenTime);

        Destroy(gameObject);
    }
}

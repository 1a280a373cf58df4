/*
 * Shows a hint hand after Timer seconds without input and hides it after ReturnTime, after which 5
 * seconds of idleness bring the next hint; any input hides the hand and restarts the count.
 */
using UnityEngine;

public class TipHandScript : MonoBehaviour
{
    public GameObject   TipHand;
    public float        Timer;
    public float        ReturnTime;
    private float       _idleTime;

    public void OnEnable()
    {
        // Each enable restores the shorter delay for the first hint.
        Timer = 2.5f;
    }

    public void FixedUpdate()
    {
        if (gameObject.activeSelf)
        {
            _idleTime += Time.deltaTime;

            if (UICamera.CountInputSources() > 0)
            {
                TipHand.SetActive(false);
                _idleTime = 0;
            }
            if (_idleTime >= Timer)
            {
                TipHand.SetActive(true);
                StartCoroutine(TurnOff());
                _idleTime = 0;
            }
        }
    }

    private System.Collections.IEnumerator TurnOff()
    {
        yield return new WaitForSeconds(ReturnTime);
        TipHand.SetActive(false);
        Timer = 5f;
    }
}

/*
 * Raises KekEvent when a press starts; the release is ignored.
 */
using UnityEngine;
using UnityEngine.Events;

public class UITap : MonoBehaviour
{
    public UnityEvent KekEvent;
    public void OnPress(bool press)
    {
        if (!press) return;
        KekEvent.Invoke();
    }
}

/*
 * A tap-driven gauge. Each tap plays the arm and press animations, turns Pointer and adds
 * ScaleForwardSpeed to Scale, and Update turns them back each frame while the pointer's z rotation
 * is negative. A fill of 0.95 ends the test, blocks the home button and, after a random delay,
 * reports to TonometerTool.
 */
using System.Collections;
using UnityEngine;

public class TonometerScript : MonoBehaviour
{
    public Animation ArmAnimation;
    public Animation PressAnimation;
    public Transform PressTransform;
    public BoxCollider2D PressCollier;
    public UIEventButton PressButton;
    public UITexture Scale;
    public float ScaleReturnSpeed;
    public float ScaleForwardSpeed;
    public Transform Pointer;
    public float PointerReturnSpeed;
    public float PointerForwardSpeed;
    bool _healed;

    public void OnPressTap()
    {
        ArmAnimation.Play();
        PressAnimation.Play();
        Pointer.Rotate(new Vector3(0, 0, -PointerForwardSpeed));
        Scale.fillAmount += ScaleForwardSpeed;
        SoundManager.Instance.PlaySound("healing_tonometer_tap");
        // Example: with ScaleForwardSpeed 0.1 from empty and no drain, the tenth tap passes 0.95
        // and ends the test.
        if (Scale.fillAmount >= 0.95)
        {
            EndTonometer();
        }
    }
    public void Update()
    {
        // localRotation.z is a quaternion component, negative once the pointer has turned
        // clockwise from rest. Scale drains by ScaleReturnSpeed per frame, not scaled by frame
        // time as the pointer is.
        if (Pointer.localRotation.z >= 0 || _healed) return;
        Pointer.Rotate(new Vector3(0, 0, PointerReturnSpeed * Time.deltaTime));
        Scale.fillAmount -= ScaleReturnSpeed;
    }
    void EndTonometer()
    {
        SoundManager.Instance.PlaySound("healing_tonometer_completed");
        PainFacesController.Instance.ChangeFace(HealingProcess.Instance.GetCurrentPainFace());
        HealingProcess.Instance.HomeButtonBlocker = true;
        PressCollier.enabled = false;
        StartCoroutine(Healed());

    }
    IEnumerator Healed()
    {
        // _healed stops the drain after 1 to 2.5 s, and TonometerTool is told one second after
        // that.
        yield return new WaitForSeconds(Random.Range(1f, 2.5f));
        _healed = true;
        yield return new WaitForSeconds(1);
        TonometerTool.Instance.Healed();
        HealingProcess.Instance.HomeButtonBlocker = false;
    }
}

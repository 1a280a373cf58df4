/*
 * Drives a draggable tool. Pressing it opens the animal's mouth, lifts the tool by GrabOffset and
 * starts a drag. Releasing it closes the mouth, and if the working zone overlaps a collider
 * carrying TargetTag, it spawns a bacteria prefab tied to that wound and hides the current animal.
 * OnDeactivate later shows the animal again and destroys the tool after a short delay.
 */
using UnityEngine;

public class BacteriaTool : BaseTool 
{
    public Transform WorkingZoneTransform;
    public BoxCollider2D WorkingZoneCollider;
    public Vector3 GrabOffset;
    public float TweenTime;
    public string BacteriaPrefabPath;

    RaycastHit2D _hit;

    protected override void OnPress(bool isPressed)
    {
        base.OnPress(isPressed);

        if (!isPressed)
        {
            OnDragDropRelease(gameObject);
        }
        else
        {
            PainFacesController.Instance.OpenMouth(true);

            // A running tween means the lift is still under way, so a second press skips both the
            // lift and the drag start, though the mouth still opens.
            if (LeanTween.isTweening(this.gameObject))
                return;

            LeanTween.moveLocal(gameObject, mTrans.localPosition + GrabOffset, TweenTime);

            OnDragDropStart();
        }
    }


    protected override void OnDragDropRelease(GameObject go)
    {
        base.OnDragDropRelease(gameObject);

        PainFacesController.Instance.OpenMouth(false);

        RaycastHit2D hit;

        if (Physics2DExt.NGUICollisionByTag(WorkingZoneTransform, WorkingZoneCollider, TargetTag, out hit))
        {
            _hit = hit;

            // Turning off the hit collider stops a later drop from matching the same wound again.
            _hit.collider.enabled = false;

             GameObject prefab = Resources.Load(BacteriaPrefabPath, typeof(GameObject)) as GameObject;

             GameObject bacteria = NGUITools.AddChild(ToolsPositions.Instance.ToolParent, prefab);

             // The spawned controller gets this tool's WoundHealIndex and the wound's transform
             // from the hit.
             bacteria.GetComponent<BacteriaController>().SetHealWound(WoundHealIndex, hit.transform);

            HealingProcess.Instance.GetCurrentAnimalData().gameObject.SetActive(false);
        }

        // This runs whether or not a wound was hit, and stops the lift tween if the release comes
        // before it ends.
        LeanTween.cancel(gameObject);
    }

    protected void OnDeactivate()
    {
        HealingProcess.Instance.GetCurrentAnimalData().gameObject.SetActive(true);

        // HideTool restores the pain face and destroys the tool 0.3 seconds after the animal is
        // shown again.
        Invoke("HideTool", 0.3f);
    }

    private void HideTool()
    {
        PainFacesController.Instance.ChangeFace(HealingProcess.Instance.GetCurrentPainFace());
        Destroy(gameObject);
    }

}

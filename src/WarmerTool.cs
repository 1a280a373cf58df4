/*
 * A drag-and-drop tool that, when dropped with its working zone over a tagged target, places a
 * warmer on the current animal and heals the wound. OnPress lifts the tool by GrabOffset and
 * starts the drag. Each release runs the hit check, and this class has no return animation.
 * OnDeactivate destroys the tool after 0.3 s.
 */
using System.Collections;
using UnityEngine;

using Object = UnityEngine.Object;

public class WarmerTool : BaseTool
{
	public Transform WorkingZoneTransform;
	public BoxCollider2D WorkingZoneCollider;
	public Vector3 GrabOffset;
	public float TweenTime;
    public GameObject WarmerPrefab;

    protected override void OnPress(bool isPressed)
	{
		base.OnPress(isPressed);
		if (!isPressed) 
		{
			OnDragDropRelease(gameObject);
			return;
		}
		if (LeanTween.isTweening(gameObject)) return;
		LeanTween.moveLocal(gameObject, mTrans.localPosition + GrabOffset, TweenTime);
		OnDragDropStart();

	}
	protected override void OnDragDropRelease(GameObject go)
	{
		base.OnDragDropRelease(gameObject);
	    RaycastHit2D hit;
	    if (Physics2DExt.NGUICollisionByTag(WorkingZoneTransform, WorkingZoneCollider, TargetTag, out hit))
	    {
	        hit.collider.enabled = false;
	        var data = HealingProcess.Instance.GetCurrentAnimalData();
            // The warmer goes under the current animal's wound parent, at that animal's
            // WarmerPosition.
            var warmer = NGUITools.AddChild(data.WoundParent.gameObject, WarmerPrefab);
	        warmer.transform.localPosition = data.WarmerPosition;
	        // Animals 9 and 10 get fixed rotations of -25° and 20°, and animal 10 also gets half
	        // scale; every other animal keeps the prefab's values.
	        if (HealingProcess.Instance.AnimalId==9)
	        {
	            warmer.transform.rotation=Quaternion.Euler(new Vector3(0, 0, -25));
	        }
            if (HealingProcess.Instance.AnimalId == 10)
            {
                warmer.transform.localScale = new Vector3(.5f, .5f, 1);
                warmer.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 20));
            }
            HealingProcess.Instance.HealWound(WoundHealIndex, hit.transform);
	        var stars = NGUITools.AddChild(hit.transform.gameObject, HealingProcess.Instance.StarsAnimation);
	        StartCoroutine(DestroyStars(stars));
            PainFacesController.Instance.ChangeFace(HealingProcess.Instance.GetCurrentPainFace());
	    }
	}
	protected void OnDeactivate()
    {
        Invoke("HideTool",.3f);
    }

    void HideTool()
    {
       Destroy(gameObject);
    }

    /// <summary>
    /// Removes the stars after HealingProcess.Instance.StarsAnimTime seconds.
    /// </summary>
    IEnumerator DestroyStars(GameObject stars)
    {
        yield return new WaitForSeconds(HealingProcess.Instance.StarsAnimTime);
        Destroy(stars);

    }
}

/*
 * Handles a dragged pill. A press opens the mouth and starts a drag. A release closes the mouth
 * and, if the working zone overlaps a TargetTag object, shows stars, hides this tool and brings in
 * WaterGlassTool. OnDeactivate destroys the tool 0.3 s later.
 */
using UnityEngine;

public class StomachPillTool : BaseTool
{
	public Transform WorkingZoneTransform;
	public BoxCollider2D WorkingZoneCollider;
	
	public Vector3 GrabOffset;
	public float TweenTime;
	
	public GameObject ToolParent;
	public GameObject WaterGlassTool;
	
	private Transform _waterGlassTool;
	private RaycastHit2D _hit;
	
	protected override void Awake()
	{
		base.Awake();
		
		_waterGlassTool = WaterGlassTool.transform;
		ToolParent = ToolsPositions.Instance.ToolParent;
	}

	protected override void OnPress(bool isPressed)
	{
		base.OnPress(isPressed);
		
		if (!isPressed) {
			OnDragDropRelease(gameObject);			
			return;
		}
		
		PainFacesController.Instance.OpenMouth(true);
		
		if (LeanTween.isTweening(gameObject)) {
			return;
		}
		
		LeanTween.moveLocal(gameObject, mTrans.localPosition + GrabOffset, TweenTime);
		
		OnDragDropStart();
	}

	protected override void OnDragDropRelease(GameObject go)
	{
		base.OnDragDropRelease(gameObject);
		
		PainFacesController.Instance.OpenMouth(false);
		
		RaycastHit2D hit;
		
		if (Physics2DExt.NGUICollisionByTag(WorkingZoneTransform, WorkingZoneCollider, TargetTag, out hit)) {
			_hit = hit;
			
			var stars = NGUITools.AddChild(_hit.transform.gameObject, HealingProcess.Instance.StarsAnimation);
			StartCoroutine(DestroyStars(stars));
			// Reparents the glass while keeping its world position, then moves it to the slot
			// ToolsPositions lists for this WoundHealIndex; SetSpawnPos runs after that placement
			// and before activation.
			_waterGlassTool.SetParent(ToolParent.transform, true);
			_waterGlassTool.localPosition = ToolsPositions.Instance.ToolPosition[WoundHealIndex];
			
			_waterGlassTool.GetComponent<BaseTool>().SetSpawnPos();
			WaterGlassTool.SetActive(true);
			// Disabling the collider stops the hidden pill from being pressed again.
			GetComponent<BoxCollider2D>().enabled = false;
			
			Sprite.alpha = 0.01f;
            SoundManager.Instance.PlaySound("healing_pill", false, false, false, 1f);      
		}
		
		LeanTween.cancel(gameObject);
	}

	protected void OnDeactivate()
	{
		Invoke("HideTool", 0.3f);
	}
	
	private void HideTool()
	{
		Destroy(gameObject);
	}
	
	private System.Collections.IEnumerator DestroyStars(GameObject stars)
	{
		yield return new WaitForSeconds(HealingProcess.Instance.StarsAnimTime);
		Destroy(stars);
	}
}

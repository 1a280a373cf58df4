/*
 * Starts the tooth treatment. Every frame, whether or not the tool is dragged, the working zone is
 * tested against TargetTag objects. On a hit, the target's collider is disabled so the hit fires
 * once. For AnimalId 6 the wound is healed at once; other animals get a teeth panel loaded from
 * Resources, which is handed this tool. Heal plays a sound and destroys the tool 0.1 s later.
 */
using UnityEngine;

public class TeethHealerTool : BaseTool
{
	public Transform WorkingZoneTransform;
	public BoxCollider2D WorkingZoneCollider;

	public Vector3 GrabOffset;
	public float TweenTime;
	
	public string[] Names;
	
	private RaycastHit2D _hit;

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
		
		LeanTween.cancel(gameObject);		
	}

	protected override void Update()
	{
		base.Update();
		
		RaycastHit2D hit;
		
		if (Physics2DExt.NGUICollisionByTag(WorkingZoneTransform, WorkingZoneCollider, TargetTag, out hit)) {
			_hit = hit;
			_hit.collider.enabled = false;
			
			if (HealingProcess.Instance.AnimalId != 6) {
                SoundManager.Instance.PlaySound("healing_teethpanel_opened", true, false, false, 1f);
				// Names is indexed by AnimalId; for example, AnimalId 2 loads TeethPanels/
				// followed by Names[2].
				var resourcesPath = "TeethPanels/" + Names[HealingProcess.Instance.AnimalId];
				var prefab = Resources.Load(resourcesPath, typeof(GameObject)) as GameObject;
				var panel = NGUITools.AddChild(ToolsPositions.Instance.ToolParent, prefab);
			
				var teethProcess = panel.GetComponent<TeethHealingProcess>();                
				teethProcess.HealerTool = this;
			} else {
				Heal();
			}
		}
	}
	
	public void Heal()
	{
		// Uses the _hit saved by Update, so Heal must follow a detected hit.
		HealingProcess.Instance.HealWound(WoundHealIndex, _hit.transform);
		OnDeactivate();
	}	
	
	protected void OnDeactivate()
	{
        SoundManager.Instance.PlaySound("healing_teethclealing", false, false, false, 1f);
		Invoke("HideTool", 0.1f);
	}
	
	private void HideTool()
	{
		Destroy(gameObject);
	}
}

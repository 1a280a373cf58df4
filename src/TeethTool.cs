/*
 * Base drag item for the teeth tools. Until Finished is set, a press goes to NGUI's drag handling
 * and highlights the targets. The first touch logs an analytics event. A release returns the item
 * to SpawnPosition after 0.05 s.
 */
using UnityEngine;

public class TeethTool : UIDragDropItem
{
	public string TargetTag;
	
	public Vector3 SpawnPosition;
	
	public UISprite Sprite;
	public TeethHealingProcess HP;
	
	public bool Finished;

	public bool IsTouched { get; set; }
	
	protected override void Awake()
	{
		base.Awake();
		
		HP = TeethHealingProcess.Instance;
		
		// The spawn position starts as the position at Awake; SetSpawnPos can replace it later.
		SpawnPosition = transform.position;
        HealingProcess.Instance.HomeButtonBlocker = false;
	}
	
	protected override void OnPress(bool isPressed)
	{
		if (!Finished) {
			base.OnPress(isPressed);
			HP.Highlight(TargetTag, isPressed);			
		}

		if (!IsTouched) {
			IsTouched = true;
			AppmetricaLogEvent.Log3StepsEvent("Mechanics", this.name, "touch", HealingProcess.Instance.AnimalNames[HealingProcess.Instance.AnimalId]);
		}
	}
			
	protected override void OnDragDropRelease(GameObject go)
	{
		base.OnDragDropRelease(go);
		Invoke("DelayedToSpawn", 0.05f);
		HP.Highlight(TargetTag, false);
	}
	
	protected virtual void DelayedToSpawn()
	{
		mTrans.position = SpawnPosition;
        HealingProcess.Instance.HomeButtonBlocker = false;
	}
	
	public void SetSpawnPos()
	{
		SpawnPosition = transform.position;
	}
	
	public void Release()
	{
		OnDragDropRelease(gameObject);
		
		// Once Finished is set, later presses no longer drag or highlight.
		Finished = true;
		mDragging = false;
		
		if (GetComponent<BoxCollider2D>()) {			
			GetComponent<BoxCollider2D>().enabled = false;
		}
		
		Deactivate();
	}
	
	public void Deactivate()
	{
		// The tween and KillMe both use 0.9 s, so the object is handed off just as it reaches its
		// spawn point.
		LeanTween.move(gameObject, SpawnPosition, 0.9f);		
		HealingProcess.Instance.KillMe(gameObject, 0.9f);
	}
}

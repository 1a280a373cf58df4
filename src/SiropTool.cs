/*
 * Handles a syrup dose given by dragging. A press shows the tool, opens the mouth and plays a
 * sound. A release hides the tool, closes the mouth and, if the working zone overlaps a TargetTag
 * object, heals that wound once and plays a stars animation. A separate Jar object stands in for
 * the tool at rest; it is spawned 0.3 s after the tool is enabled and destroyed when it is
 * disabled.
 */
using UnityEngine;

public class SiropTool : BaseTool
{
	public Transform WorkingZoneTransform;
	public BoxCollider2D WorkingZoneCollider;

	public Vector3 GrabOffset;
	public float TweenTime;
	
	public GameObject Jar;	
	public GameObject JarPrefab;
	public GameObject ToolParent;
	
	private RaycastHit2D _hit;
	private Vector3 _origPos;
	
	protected override void Awake()
	{
		base.Awake();
		
		Sprite = GetComponent<UISprite>();
		// Near-zero alpha keeps the tool hidden until it is pressed.
		Sprite.alpha = 0.01f;
		
		ToolParent = ToolsPositions.Instance.ToolParent;
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();

		Invoke("SetJar", 0.3f);
	}

	private void SetJar()
	{
		// Creates at most one jar per enable; OnDisable destroys it, so the next enable makes a
		// new one.
		if (Jar) {
			return;
		}

		Jar = NGUITools.AddChild(ToolParent, JarPrefab);
		Jar.transform.localPosition = mTrans.localPosition;
		_origPos = mTrans.position;
	}
	
	protected override void OnPress(bool isPressed)
	{		
		base.OnPress(isPressed);
		
		Sprite.alpha = 1.0f;
		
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
		SoundManager.Instance.PlaySound("healing_throatsirop", false, false, false, 1f);
	}
	
	protected override void OnDragDropRelease(GameObject go)
	{		
		base.OnDragDropRelease(gameObject);		
		
		PainFacesController.Instance.OpenMouth(false);
		Sprite.alpha = 0.01f;
		
		RaycastHit2D hit;
		
		if (Physics2DExt.NGUICollisionByTag(WorkingZoneTransform, WorkingZoneCollider, TargetTag, out hit)) {
			_hit = hit;
			// Disabling the wound's collider keeps later drops from healing it again.
			_hit.collider.enabled = false;
			
			HealingProcess.Instance.HealWound(WoundHealIndex, _hit.transform);

			var stars = NGUITools.AddChild(_hit.transform.gameObject, HealingProcess.Instance.StarsAnimation);
			StartCoroutine(DestroyStars(stars));
			
			PainFacesController.Instance.ChangeFace(HealingProcess.Instance.GetCurrentPainFace());
		}
		
		LeanTween.cancel(gameObject);
		// Returns to _origPos, which SetJar records.
		Invoke("GetBack", 0.2f);
	}
	
	public void GetBack()
	{
		transform.position = _origPos;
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
	
	protected override void OnDisable()
	{
		base.OnDisable();
		Destroy(Jar);
	}
}

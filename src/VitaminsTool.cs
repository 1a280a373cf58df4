/*
 * A vitamin tool paired with a separate jar. The tool stays nearly invisible at alpha 0.01 except
 * while pressed. A jar from JarPrefab is placed at the tool's spot shortly after enable. Releasing
 * over the target heals the wound and shows stars, and after any release the tool jumps back to
 * its saved position. SetJar and Customize pick sprites by CustomizationController's index for
 * ToolId.
 */
using System.Collections;
using UnityEngine;

public class VitaminsTool : BaseTool
{
	public Transform WorkingZoneTransform;
	public BoxCollider2D WorkingZoneCollider;
	public Vector3 GrabOffset;
	public float TweenTime;
	public GameObject Jar;
    public GameObject JarPrefab;
    public GameObject ToolParent;
    public string[] SpriteNames;
    RaycastHit2D _hit;
    Vector3 _origPos;

    protected override void Awake()
    {
        base.Awake();
        Sprite.alpha = 0.01f;
        ToolParent = ToolsPositions.Instance.ToolParent;
    }
    protected override void OnEnable()
    {
        base.OnEnable();
        // SetJar runs 0.3 s later and records _origPos at that moment, so GetBack returns the tool
        // to where it sat then.
        Invoke("SetJar", .3f);  
    }

    void SetJar()
    {
        // An existing jar is kept, so repeated enables do not stack jars.
        if (Jar) return;
        Jar = NGUITools.AddChild(ToolParent, JarPrefab);
        Sprite.spriteName = Sprite.spriteName.Substring(0, Sprite.spriteName.Length - 1) + GetComponent<UISprite>().spriteName.Substring(Sprite.spriteName.Length - 1);
        Jar.transform.localPosition = mTrans.localPosition;
        _origPos = mTrans.position;
        // One index chooses both the jar sprite from WoundsList[ToolId].ToolSprites and the tool
        // sprite from SpriteNames, so both arrays must cover every index.
        Jar.GetComponent<UISprite>().spriteName = WoundsGenerationSystem.Instance.WoundsList[ToolId].ToolSprites[CustomizationController.Instance.SpriteIndexes[ToolId]];
        Sprite.spriteName = SpriteNames[CustomizationController.Instance.SpriteIndexes[ToolId]];
    }

    protected override void OnPress(bool isPressed)
	{
		base.OnPress(isPressed);
	    // Set on press and on release alike; on release, OnDragDropRelease then sets it back to
	    // 0.01.
	    Sprite.alpha = 1;
		if (!isPressed) 
		{
			OnDragDropRelease(gameObject);
			return;
		}

        PainFacesController.Instance.OpenMouth(true);
        if (LeanTween.isTweening(gameObject)) return;
		LeanTween.moveLocal(gameObject, mTrans.localPosition + GrabOffset, TweenTime);
		OnDragDropStart();

	}
	protected override void OnDragDropRelease(GameObject go)
	{
		base.OnDragDropRelease(gameObject);
		PainFacesController.Instance.OpenMouth(false);
		Sprite.alpha = 0.01f;
        RaycastHit2D hit;
		// The target is tested only at release; a drop anywhere else just sends the tool back.
		if (Physics2DExt.NGUICollisionByTag(WorkingZoneTransform, WorkingZoneCollider, TargetTag, out hit))
		{
		    _hit = hit;
            _hit.collider.enabled = false;
			HealingProcess.Instance.HealWound(WoundHealIndex, _hit.transform);
			GameObject stars = NGUITools.AddChild(_hit.transform.gameObject, HealingProcess.Instance.StarsAnimation);
            StartCoroutine(DestroyStars(stars));
			PainFacesController.Instance.ChangeFace(HealingProcess.Instance.GetCurrentPainFace());
		}
        LeanTween.cancel(gameObject);
        // After 0.2 s the tool jumps back to _origPos in world space, with no tween.
        Invoke("GetBack",.2f);
	}
	public void GetBack()
	{
		transform.position = _origPos;
	}
	protected void OnDeactivate()
    {
        // Destroying the tool 0.3 s later also runs OnDisable, which destroys the jar.
        Invoke("HideTool",.3f);
    }

    void HideTool()
    {
       Destroy(gameObject);
    }

    IEnumerator DestroyStars(GameObject stars)
    {
        yield return new WaitForSeconds(HealingProcess.Instance.StarsAnimTime);
        Destroy(stars);

    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Destroy(Jar);
    }

    protected override void Customize()
    {
        if (Jar) Jar.GetComponent<UISprite>().spriteName = WoundsGenerationSystem.Instance.WoundsList[ToolId].ToolSprites[CustomizationController.Instance.SpriteIndexes[ToolId]];
        Sprite.spriteName = SpriteNames[CustomizationController.Instance.SpriteIndexes[ToolId]];
    }
}

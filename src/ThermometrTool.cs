/*
 * Thermometer drag tool: held over a wound, it fills a side temperature scale over HoldTime and
 * heals the wound when the scale is full. The scale is created once under the tool parent on the
 * first enable and is shown only while the probe touches the target. Release resets the flip,
 * indicator and scale; OnDeactivate sends the tool home, or just disables it if it already sits at
 * spawn.
 */
using System.Collections;
using UnityEngine;

public class ThermometrTool : BaseTool
{
    public UIDragDropItem Tool;
    public Vector3 GrabOffset;
    public float TweenTime;
    public BoxCollider2D FakeCollider;
    public Transform FakeTransform;
	public BoxCollider2D Collider;

    public static MagnifierTool Instance;

    public UISprite Indicator;
    public float HoldTime;

    public GameObject SideThermo;
    public UITexture SideThermoTexture;


    bool _isReturn;

    float _hitTime;
    Transform _woundTransform;
    bool _onTarget;
    bool _sideScaleCreated;

	protected override void OnEnable()
	{
		// Later enables return here, so the scale is created only once and base.OnEnable runs only
		// on the first enable.
		if(_sideScaleCreated)return;
		base.OnEnable();

		// AddChild instantiates the SideThermo prefab, and the field is then replaced by the
		// instance.
		SideThermo = NGUITools.AddChild(ToolsPositions.Instance.ToolParent, SideThermo);
		SideThermo.transform.position = ToolsPositions.Instance.ThermoScalePos;
		SideThermoTexture = SideThermo.transform.GetChild(0).GetComponent<UITexture>();
		SideThermo.SetActive(false);
		_sideScaleCreated = true;
	}

    protected override void OnPress(bool isPressed)
    {
        base.OnPress(isPressed);

        if (!isPressed)
        {
            OnDragDropRelease(gameObject);

        }
        else
        {
            if (LeanTween.isTweening(gameObject)) return;

            LeanTween.moveLocal(gameObject, mTrans.localPosition + GrabOffset, TweenTime);
            // The negative y scale flips the thermometer while it is held; release sets it back to
            // 1.
            mTrans.localScale = new Vector2(1, -1);
            OnDragStart();


        }

    }

    public void FixedUpdate()
    {

        if(!mDragging) return;

        // Before the first contact in a drag, every frame restarts the hold timer; after that,
        // only frames off the target restart it.
        if (!_onTarget)
        {
            _hitTime = Time.time;
            
        }
       
			RaycastHit2D hit;
			if (Physics2DExt.NGUICollisionByTag(FakeTransform, FakeCollider, TargetTag,out hit) && hit)
			{
					_onTarget = true;
					_woundTransform = hit.transform;
					SideThermo.SetActive(true);
					// With HoldTime 3 and 1.5 s on the wound, the scale is half full; Lerp clamps
					// it at 1.
					SideThermoTexture.fillAmount = Mathf.Lerp(0, 1, (Time.time - _hitTime)/HoldTime);
				//for getting full TemertureScale
					if(SideThermoTexture.fillAmount >0.99f)
					{
						if(HealingProcess.Instance.AnimalId == 3)
					{
						SoundManager.Instance.PlaySound("healing_termometeronpig_complete");
					}else
					{
						SoundManager.Instance.PlaySound("healing_termometer_complete");
					}
					hit.collider.enabled = false;
					HealingProcess.Instance.HealWound(WoundHealIndex, _woundTransform);
					var stars = NGUITools.AddChild(hit.transform.gameObject, HealingProcess.Instance.StarsAnimation);
					StartCoroutine(DestroyStars(stars));
						}
				
			}
			else
			{
				_hitTime = Time.time;
				SideThermoTexture.fillAmount = 0;
				//hides Thermometr side scale
				SideThermo.SetActive(false);
			}
        

    }

    protected override void OnDragDropRelease(GameObject go)
    {

        base.OnDragDropRelease(go);
        _onTarget = false;
        if (_isReturn)
        {
            Collider.enabled = false;
        }

        // While a return tween is attached, the flip, indicator and scale are left as they are.
        if (GetComponent<TweenPosition>()) return;

        mTrans.localScale = new Vector2(1, 1);
        Indicator.fillAmount = 0;
        SideThermo.SetActive(false);
    }

    protected void OnDeactivate()
    {
        PainFacesController.Instance.ChangeFace(HealingProcess.Instance.GetCurrentPainFace());
        Indicator.fillAmount = 0;
        Vector3 currPos = transform.position;
        // A tool resting at spawn is only hidden, with no return tween and no home button block.
        if (currPos == SpawnPosition)
        {
            gameObject.SetActive(false);
            return;
        }
        HealingProcess.Instance.HomeButtonBlocker = true;

        StopDragging(gameObject);
        OnDragDropRelease(gameObject);
        // The position from before the release is restored so the return tween starts from there.
        transform.position = currPos;
        Collider.enabled = false;

        TweenPosition.Begin(gameObject, ToolsPositions.Instance.ReturnDuration, SpawnPosition, true).AddOnFinished(OnMovingFinished);
        _isReturn = true;
		// In step one of the scenario, putting the tool away blocks the education script.
		if(ScenarioScript.Instance.IsScenario &&  ScenarioScript.Instance.Step == ScenarioScript.ScenarioStep.Step1)
		{
			ScenarioEducationScript.IsBlocked = true;
		}
    }

    void OnMovingFinished()
    {
        HealingProcess.Instance.HomeButtonBlocker = false;
        Destroy(gameObject);
    }

    IEnumerator DestroyStars(GameObject stars)
    {
        yield return new WaitForSeconds(HealingProcess.Instance.StarsAnimTime);
        Destroy(stars);
    }
}

/*
 * Drag-and-drop band-aid tool that, when released over a TargetTag collider inside the working
 * zone, sticks a badge onto the hit object and heals that wound. Pressing moves the tool by
 * GrabOffset with LeanTween and starts dragging, and releasing runs the hit test. _isHited is
 * cleared on each accepted press, so one press heals at most one wound. Customize records the
 * normal atlas and, for one animal, swaps in the patch sprite. _isSantaPatch then decides which
 * atlas the badge uses on release.
 */
using System.Collections;
using UnityEngine;

public class BandAidTool : BaseTool
{
    public GameObject BadgePrefab;
    public Transform WorkingZoneTransform;
    public BoxCollider2D WorkingZoneCollider;
    /// <summary>
    /// Assigned in Awake, so it refers to the instance that woke most recently.
    /// </summary>
    public static BandAidTool Instance;

    public Vector3 GrabOffset;
    public float TweenTime;

    public UIAtlas PatchAtlas;
    public string PatchSpriteName;

    private UIAtlas _bandAidAtlas;
    private bool _isSantaPatch;
    private bool _isHited;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    protected override void OnPress(bool isPressed)
    {
        base.OnPress(isPressed);

        if (!isPressed)
        {
            OnDragDropRelease(gameObject);
            return;
        }

        // A press during the grab tween is ignored entirely, so dragging does not start and
        // _isHited keeps its value.
        if (LeanTween.isTweening(gameObject))
        {
            return;
        }

        LeanTween.moveLocal(gameObject, mTrans.localPosition + GrabOffset, TweenTime);
        OnDragDropStart();
        _isHited = false;
    }

    protected override void OnDragDropRelease(GameObject go)
    {
        // The base receives this tool's own gameObject, not the go argument.
        base.OnDragDropRelease(gameObject);

        RaycastHit2D hit;
        if (Physics2DExt.NGUICollisionByTag(WorkingZoneTransform, WorkingZoneCollider, TargetTag, out hit) &&
            !_isHited)
        {
            _isHited = true;
            // Disabling the hit collider stops the same wound from being hit again on later
            // releases.
            hit.collider.enabled = false;

            // The prefab's own UISprite is set up before it is instanced, so the new child copies
            // this atlas and sprite name.
            UISprite sprite = BadgePrefab.GetComponent<UISprite>();
            sprite.atlas = _isSantaPatch ? PatchAtlas : _bandAidAtlas;
            // The badge copies the sprite the tool is showing, which is PatchSpriteName once
            // Customize has swapped it.
            sprite.spriteName = GetComponent<UISprite>().spriteName;
            sprite.MakePixelPerfect();

            GameObject badgeObject = NGUITools.AddChild(hit.transform.gameObject, BadgePrefab);
            Transform badgeTransform = badgeObject.transform;
            badgeTransform.localScale = new Vector3(0.5f, 0.5f);
            badgeTransform.localEulerAngles = hit.transform.localEulerAngles;

            // HealWound runs before GetCurrentPainFace is read, so the face change comes after
            // this heal.
            HealingProcess.Instance.HealWound(WoundHealIndex, hit.transform);
            GameObject stars = NGUITools.AddChild(hit.transform.gameObject, HealingProcess.Instance.StarsAnimation);
            // The stars child is destroyed after StarsAnimTime seconds.
            StartCoroutine(DestroyStars(stars));
            PainFacesController.Instance.ChangeFace(HealingProcess.Instance.GetCurrentPainFace());
        }
    }

    protected void OnDeactivate()
    {
        // The tool is destroyed 0.3 seconds later, but the scenario check below runs at once.
        Invoke("HideTool", 0.3f);

        //Check if band aid tool has been used for scenario education
        if (ScenarioScript.Instance.IsScenario)
        {
            if (ScenarioScript.Instance.Step == ScenarioScript.ScenarioStep.Start)
            {
                // Only when a scenario is running and it is still at its Start step.
                ScenarioEducationScript.IsBlocked = true;
            }
        }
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

    protected override void Customize()
    {
        base.Customize();

        // Keeps the atlas from before any swap, so a non-patch badge can still use it after the
        // tool's sprite has changed.
        _bandAidAtlas = Sprite.atlas;

        //Christmas item exception
        if (HealingProcess.Instance.AnimalId == 7)
        {
            Sprite.atlas = PatchAtlas;
            Sprite.spriteName = PatchSpriteName;
            Sprite.MakePixelPerfect();

            _isSantaPatch = true;
        }
    }
}

/*
 * Base class for draggable healing tools built on NGUI's drag-and-drop item. Each press event
 * raises the sprite to the drag depth and highlights objects tagged TargetTag. A release removes
 * the highlight, restores the idle depth and moves the tool back to SpawnPosition shortly
 * afterwards. The first press of each instance also logs a touch analytics event, and subclasses
 * reuse SpawnPosition as their return point.
 */
using UnityEngine;

public class BaseTool : UIDragDropItem
{
    public int ToolId;
    public string TargetTag;
    public int WoundHealIndex;
    public Vector3 SpawnPosition;
    public UISprite Sprite;
    public bool IsTouched { get; set; }
    public bool IsCustomizable;


    protected override void OnEnable()
    {
        base.OnEnable();
        Customize();
    }

    protected override void OnPress(bool isPressed)
    {
        base.OnPress(isPressed);
        Sprite.depth = ToolsPositions.Instance.DragToolDepth;
        HealingProcess.Instance.Highlight(TargetTag, true);
        // IsTouched makes the analytics event fire once per instance; a subclass can set it early
        // so that the event never fires.
        if (IsTouched) return;
        IsTouched = true;
        AppmetricaLogEvent.Log3StepsEvent("Mechanics",
                                      HealingProcess.Instance.GetToolName(WoundHealIndex),
                                      "touch",
                                      HealingProcess.Instance.AnimalNames[HealingProcess.Instance.AnimalId]);
    }


    protected override void OnDragDropRelease(GameObject go)
    {
        base.OnDragDropRelease(go);
        HealingProcess.Instance.Highlight(TargetTag, false);
        // The move back is delayed by 0.05 seconds through Invoke, so it runs after this handler
        // and the base drop logic have returned.
        Invoke("DelayedToSpawn", 0.05f);

        Sprite.depth = ToolsPositions.Instance.IdleToolDepth;
        // Random.value lies in 0..1, so roughly 15% of releases play the drop-back sound.
        if (Random.value < 0.15f)
        {
            SoundManager.Instance.PlaySound("healing_droptoolback");
        }
    }

    protected virtual void DelayedToSpawn()
    {
        mTrans.position = SpawnPosition;
    }

    public void SetSpawnPos()
    {
        SpawnPosition = transform.position;
    }

    protected virtual void Customize()
    {
        if (!IsCustomizable) return;
        Sprite.spriteName = WoundsGenerationSystem.Instance.WoundsList[ToolId].ToolSprites[CustomizationController.Instance.SpriteIndexes[ToolId]];
        Sprite.MakePixelPerfect();
    }

    public void Deactivate()
    {
        LeanTween.move(gameObject, SpawnPosition, 0.9f);
        HealingProcess.Instance.KillMe(gameObject, 0.9f);
    }
}

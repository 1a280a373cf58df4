/*
 * Runs the tonometer step of healing. A press loads an animal-specific tonometer prefab under the
 * healing screen, hides the tool panel and removes the tagged target. Healed then restores the
 * panel, reports the wound and releases the tonometer.
 */
using System.Collections;
using UnityEngine;

public class TonometerTool : BaseTool
{
    public Vector3 GrabOffset;
    public float TweenTime;
    public BoxCollider2D Collider;

    public string[] TonometerPrefabNames;

    public GameObject CurrentTonometerPrefab;


    private Transform _wound;
    public static TonometerTool Instance;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    protected override void OnPress(bool isPressed)
    {
        SpawnTonometer();
        ShowToolPanel(false);
        var target = GameObject.FindGameObjectWithTag(TargetTag);
        _wound = target.transform;
        Destroy(target);
    }


    private void SpawnTonometer()
    {
        // TonometerPrefabNames is indexed by AnimalId, so it needs an entry for every animal id.
        var prefab =
            Resources.Load("Tonometers/" + TonometerPrefabNames[HealingProcess.Instance.AnimalId], typeof (GameObject)) as
                GameObject;

        CurrentTonometerPrefab = NGUITools.AddChild(HealingProcess.Instance.HealingScreen.gameObject, prefab);
        CurrentTonometerPrefab.transform.localPosition = prefab.transform.localPosition;
    }

    public void OnDeactivate()
    {
        Destroy(gameObject);
    }


    private void ShowToolPanel(bool active)
    {
        ToolsPositions.Instance.ToolParent.SetActive(active);
    }


    public void Healed()
    {
        ShowToolPanel(true);
        HealingProcess.Instance.HealWound(WoundHealIndex, _wound);
        Destroy(CurrentTonometerPrefab);
        CurrentTonometerPrefab = null;
        // Started on HealingProcess so the unload still runs if this tool is destroyed.
        HealingProcess.Instance.StartCoroutine(Unload());
    }


    private IEnumerator Unload()
    {
        // Waiting until end of frame lets the Destroy above take effect, so the tonometer's assets
        // count as unused.
        yield return new WaitForEndOfFrame();
        Resources.UnloadUnusedAssets();
    }

    public void OnDestroy()
    {
        // Releases the tonometer the same way as Healed when the tool goes away first.
        if (CurrentTonometerPrefab)
        {
            Destroy(CurrentTonometerPrefab);
            CurrentTonometerPrefab = null;
            HealingProcess.Instance.StartCoroutine(Unload());
        }
    }
}

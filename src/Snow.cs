/*
 * Spawns snowflake sprites under SnowParent every CreateInterval seconds while enabled, moves them
 * down on each physics step and destroys those that fall below BottomTrashold. Flakes past the
 * threshold are gathered in _removalList and removed after the loop, because a List cannot be
 * changed while foreach iterates over it. Disabling calls DestroyAll, which destroys every flake
 * and stops spawning.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Snow : MonoBehaviour
{
    public string           Snow1SpriteName;
    public string           Snow2SpriteName;
    public GameObject       SnowPrefab;
    public GameObject       SnowParent;
    public float            SnowSpeed;
    public float            BottomTrashold;
    public float            CreateInterval;
    public Vector3          SpawnPos;
    private List<Transform> _snowArray = new List<Transform>();
    private List<Transform> _removalList = new List<Transform>();

    public void FixedUpdate()
    {
        foreach (var snow in _snowArray)
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so SnowSpeed is in
            // units per second.
            snow.Translate(Vector3.down * Time.deltaTime * SnowSpeed);
            if (snow.localPosition.y < BottomTrashold)
            {
                _removalList.Add(snow);
            }
        }
        if (_removalList.Capacity > 0)
        {
            foreach (Transform flake in _removalList)
            {
                _snowArray.Remove(flake);
                Destroy(flake.gameObject);
            }
            _removalList.Clear();
        }
    }

    public void OnEnable()
    {
        // CreateInterval is read only here, so a change takes effect only at the next enable.
        InvokeRepeating("CreateSnow", 0f, CreateInterval);
    }
    private void CreateSnow()
    {
        GameObject snow = NGUITools.AddChild(SnowParent, SnowPrefab);
        // x falls anywhere from SpawnPos.x - 1000 up to SpawnPos.x; y is fixed and z is 0.
        snow.transform.localPosition = new Vector3(UnityEngine.Random.Range(SpawnPos.x, SpawnPos.x - 1000f), SpawnPos.y);
        UISprite spr = snow.GetComponent<UISprite>();
        // Each flake has an even chance of either sprite.
        spr.spriteName = UnityEngine.Random.value > 0.5 ? Snow1SpriteName : Snow2SpriteName;
        spr.MakePixelPerfect();
        _snowArray.Add(snow.transform);
    }

    public void DestroyAll()
    {
        foreach (Transform flake in _snowArray)
        {
            Destroy(flake.gameObject);
        }
        _snowArray.Clear();
        foreach (Transform flake in _removalList)
        {
            Destroy(flake.gameObject);
        }
        _removalList.Clear();
        CancelInvoke("CreateSnow");
    }

    public void OnDisable()
    {
        DestroyAll();
    }
}

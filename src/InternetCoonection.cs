/*
 * Publishes itself through the static Instance; each CreatePanel call adds another no-internet
 * panel under the ToolsPositions panel parent.
 */
using UnityEngine;

public class InternetCoonection : MonoBehaviour
{
    public static InternetCoonection Instance;
    public GameObject NoInternetPanelPrefab;

    public void Awake()
    {
        Instance = this;
    }

    public void CreatePanel()
    {
        NGUITools.AddChild(ToolsPositions.Instance.PanelParent, NoInternetPanelPrefab);

    }


}

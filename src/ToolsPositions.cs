/*
 * Holds scene-wide settings. Awake stores this component in the static Instance, which the tool
 * scripts read for trays, tool parents and return duration, so it must wake before they use it.
 */
using UnityEngine;

public class ToolsPositions : MonoBehaviour
{
	public Vector3[] ToolPosition;
	public int IdleToolDepth;
	public int DragToolDepth;
	public float ReturnDuration;
	public TrayScript Tray;
	public TrayScript CaringTray;
	public GameObject HealingPanel;
	public GameObject ToolParent;
	public GameObject CareToolParent;
	//thermometer
	public Vector3 ThermoScalePos;
	//nails
	public NailsController NailsControllerObj;
	public GameObject NailParent;
	//paw panel
	public UISprite PawSprite;
	public static ToolsPositions Instance;
	public GameObject PanelParent;
	

	public void Awake()
	{
		Instance = this;
	}
}

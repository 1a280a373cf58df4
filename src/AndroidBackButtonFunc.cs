/*
 * Handles the Android Escape key once per press. It does nothing while the healing process sets
 * its blocker. Otherwise it closes the purchase panel or the options panel first, and stops there.
 * Only when neither is open does it act on the active healing panels by name.
 */
using System.Linq;
using UnityEngine;

public class AndroidBackButtonFunc : MonoBehaviour
{
    public HealingProcess HealingProcessObj;
    public GameObject IabPanel;
    public UIPanel HealingPanel;
    public GameObject OptionsPanel;

    public void Update()
    {
        if (Application.platform != RuntimePlatform.Android) return;
        if (!Input.GetKeyDown(KeyCode.Escape)) return;
        if (HealingProcessObj.HomeButtonBlocker) return;

        if (IabPanel.activeSelf)
        {
			// Hides the purchase loader before the panel itself is deactivated.
			IABPanelScript.Instance.HideLoader ();
			IabPanel.SetActive(false);
            return;
        }

        if (OptionsPanel.activeSelf)
        {
            OptionsPanel.SetActive(false);
            return;
        }

        // Each active panel is handled, so several active panels trigger several actions in one
        // press. Names other than the four below are ignored.
        foreach (var panel in HealingProcessObj.Panels.Where(panel => panel.activeSelf))
        {
            switch (panel.name)
            {
                case "MainPanel":
                    Application.Quit();
                    break;
                case "Healing":
                    HealingProcessObj.HomeButtonReset(HealingPanel);
                    break;
                case "Care":
                    HealingProcessObj.HomeButtonReset(HealingProcessObj.CaringScreen);
                    break;
                case "CongratzPanel":
                    HealingProcessObj.ResetGameCicle();
                    break;
            }
        }
    }
}

/*
 * Holds the panel's tools and hands its UIPanel to HealingProcess when the home button resets.
 */
using UnityEngine;

public class TeethToolPanel : MonoBehaviour
{
    public TeethTool[] Tools = new TeethTool[5];

    public void HomeButtonReset()
    {
        HealingProcess.Instance.HomeButtonReset(GetComponent<UIPanel>());
    }
}

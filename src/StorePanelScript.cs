/*
 * Holds six store button labels, but OnEnable has an empty body, so enabling the panel changes
 * none of them.
 */
using UnityEngine;

public class StorePanelScript : MonoBehaviour
{
    public UILabel NoAdsButton;
    public UILabel CandyPack1Button;
    public UILabel CandyPack2Button;
    public UILabel CandyPack3Button;
    public UILabel CandyPack4Button;
    public UILabel PremumVersionButton;

    public void OnEnable()
    {
    }
}

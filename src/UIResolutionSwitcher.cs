/*
 * Picks a graphics set by screen size at startup and points the shared reference atlases and fonts
 * at that set's assets. It also swaps every UITexture showing a reference texture. Arrays match by
 * index, so ReferenceAtlases[i] takes the target's Atlases[i], and so on.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class UIResolutionSwitcher : MonoBehaviour
{
    public static string CurrentResolution;

    public string ReferenceResolution;

    public UIAtlas[] ReferenceAtlases;
    public UIFont[] ReferenceFonts;

    public List<UIResolutionInfo> Resolutions;

    private UIResolutionInfo _referenceResolution;
    private UIResolutionInfo _currentResolution;

    public void Awake()
    {
        _referenceResolution = Resolutions.First(x => x.ReferenceName == ReferenceResolution);

        // Takes the first set whose threshold is below the larger screen side, so Resolutions must
        // run from largest threshold down: with 1500, 800, 0, a 1920x1080 screen gets the first
        // and 1280x720 the second. First throws if none match.
        _currentResolution = Resolutions.First(x => Mathf.Max(Screen.width, Screen.height) > x.ScreenSizeThreshold);
        Switch(_currentResolution);
    }

    public void Switch(UIResolutionInfo targetResolution)
    {
        Debug.Log(string.Format("Switching graphics resolution >> {0} <<", targetResolution.ReferenceName));

        CurrentResolution = targetResolution.ReferenceName;

        for (int i = 0; i < _referenceResolution.Atlases.Length; i++)
        {
            ReferenceAtlases[i].replacement = targetResolution.Atlases[i];
        }

        for (int i = 0; i < _referenceResolution.Fonts.Length; i++)
        {
            ReferenceFonts[i].replacement = targetResolution.Fonts[i];
        }

        // Searches only the first UIRoot, inactive children included.
        var textures = UIRoot.list[0].GetComponentsInChildren<UITexture>(true);

        var textureDictionary = new Dictionary<Texture, List<UITexture>>();
        foreach (var t in textures)
        {
            // A widget with no texture yet has nothing to swap, and null is no dictionary key.
            if (t.mainTexture == null)
                continue;

            if (!textureDictionary.ContainsKey(t.mainTexture))
                textureDictionary[t.mainTexture] = new List<UITexture>();

            textureDictionary[t.mainTexture].Add(t);
        }

        // Lookups use the reference textures, so a widget already showing another set's texture is
        // not changed.
        for (int i = 0; i < _referenceResolution.Textures.Length; i++)
        {
            if (!textureDictionary.ContainsKey(_referenceResolution.Textures[i]))
                continue;

            foreach (var uiTexture in textureDictionary[_referenceResolution.Textures[i]])
            {
                uiTexture.mainTexture = targetResolution.Textures[i];
            }
        }
    }
}

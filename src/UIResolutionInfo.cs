/*
 * One graphics set, whose atlases, fonts and textures match the reference set by index.
 */
using System;
using UnityEngine;

[Serializable]
public class UIResolutionInfo
{
    public string ReferenceName;

    public UIAtlas[] Atlases;
    public UIFont[] Fonts;
    public Texture[] Textures;

    public int ScreenSizeThreshold;
}

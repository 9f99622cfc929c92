/*
 * Serializable credits data: a CreditsData asset holds groups, each group holds titles, and each
 * title holds names plus a texture path and scale.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class CreditsTitle
{
    public string TitleName;
    public List<string> Names;
    public string TexturePath;
    public float TextureScaleX;
    public float TextureScaleY;
}

[Serializable]
public class CreditsGroup
{
    public string GroupName;
    public List<CreditsTitle> Titles;
}

public class CreditsData : ScriptableObject
{
    public List<CreditsGroup> Groups;
}   

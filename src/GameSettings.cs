/*
 * Serializable root of the game configuration, grouping external-service settings, an Amazon flag,
 * font settings and private develop settings; GameSettings wraps it as a ScriptableObject asset.
 */
using System;
using System.Net.NetworkInformation;
using UnityEngine;

[Serializable]
public struct GameSettingsData
{
    public ExternalServicesData ExternalServicesData;
    public bool Amazon;
    public FontSettings FontSettings;

    [SerializeField]
    private DevelopSettings DevelopSettings;

    public DevelopSettings DevelopSettingsGetter
    {
        get { return default(DevelopSettings); }
    }
}


public class GameSettings : ScriptableObject
{
    public GameSettingsData GameSettingsData;
}

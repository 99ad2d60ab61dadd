/*
 * Scene component holding day, night and twilight settings plus sky, bloom, dome light and terrain
 * values; each frame it compares the dome tint and passes any change to Construction.setAllTints.
 */
using UnityEngine;
using Planetbase;

public class EnvironmentParameters : MonoBehaviour
{
    // Time parameters.
    public TimeParameters DayParameters;
    public TimeParameters NightParameters;
    public TimeParameters TwilightParameters;

    // Sky rendering.
    public Texture2D SunRamp;
    public Color     DomeTint = new Color(0.5f, 0.5f, 0.5f, 0.5f);

    // Extra rendering effects.
    [Range(0, 1)]
    public float     BloomFactor = 1;

    // Construction lights.
    [Range(0.5f, 2)]
    public float     DomeLightIntensity = 1;
    [Range(0.1f, 6), Tooltip("This is expressed in multiples of the dome radius")]
    public float     DomeLightRange = 3;
    [Range(0.05f, 0.95f), Tooltip("0=Floor 1=Roof")]
    public float     DomeLightHeight = 0.8f;
    public Color     DomeLightColor = Color.white;

    // Terrain.
    [Range(1, 100)]
    public float     TerrainTileSize = 15;

    /// <summary>
    /// Starts white, so any DomeTint other than white is applied on the first Update and afterwards
    /// only when it changes.
    /// </summary>
    private Color    mOldDomeTint = Color.white;

    void Update()
    {
        if ( mOldDomeTint != DomeTint )
        {
            mOldDomeTint = DomeTint;
            Construction.setAllTints(DomeTint);
        }
    }
}

/*
 * Serializable lighting and sky settings for one time of day, with helpers to blend two sets or
 * copy one; RenderParameters fills its own instance from the day, night and twilight sets.
 */
using UnityEngine;

[System.Serializable]
public class TimeParameters
{
    [Header("Textures")]
    public Cubemap   ReflectionCubemap;
    public Texture2D SkyTexture;

    [Header("Light")]
    public Color AmbientLight = new Color(0.333f, 0.333f, 0.333f);
    public Color LightColor = Color.white;
    [Range(0, 90), Tooltip("Light angle")]
    public float LightVerticalAngle = 15;
    [Range(0, 2)]
    public float LightIntensity = 0.4f;

    [Header("Sky")]
    [Range(0, 0.003f)]
    public float ScatteringIntensity = 0.002f;
    [Range(0, 10)]
    public float ScatteringHeightFalloff = 1;
    public float GradientFactor = 7;
    public Color SkyColor = new Color(0.1f, 0.1f, 0.2f);
    public Color HorizonColor = new Color(1, 0.7f, 0.5f);

    /// <summary>
    /// Blends field by field, and Unity's Lerp clamps t to 0..1. ReflectionCubemap and
    /// LightVerticalAngle are left untouched, so callers must set them separately.
    /// </summary>
    public void interpolate(TimeParameters a, TimeParameters b, float t)
    {
        AmbientLight = Color.Lerp(a.AmbientLight, b.AmbientLight, t);
        LightColor = Color.Lerp(a.LightColor, b.LightColor, t);
        LightIntensity = Mathf.Lerp(a.LightIntensity, b.LightIntensity, t);
        GradientFactor = Mathf.Lerp(a.GradientFactor, b.GradientFactor, t);
        ScatteringIntensity = Mathf.Lerp(a.ScatteringIntensity, b.ScatteringIntensity, t);
        ScatteringHeightFalloff = Mathf.Lerp(a.ScatteringHeightFalloff, b.ScatteringHeightFalloff, t);
        SkyColor = Color.Lerp(a.SkyColor, b.SkyColor, t);
        HorizonColor = Color.Lerp(a.HorizonColor, b.HorizonColor, t);
        // The sky texture is switched rather than blended: t 0.49 keeps a's texture, 0.5 takes
        // b's.
        SkyTexture = t < 0.5f ? a.SkyTexture : b.SkyTexture;
    }

    /// <summary>
    /// Copies the same fields interpolate writes, again skipping ReflectionCubemap and
    /// LightVerticalAngle.
    /// </summary>
    public void copyFrom(TimeParameters a)
    {
        AmbientLight = a.AmbientLight;
        LightColor = a.LightColor;
        LightIntensity = a.LightIntensity;
        GradientFactor = a.GradientFactor;
        ScatteringIntensity = a.ScatteringIntensity;
        ScatteringHeightFalloff = a.ScatteringHeightFalloff;
        SkyColor = a.SkyColor;
        SkyTexture = a.SkyTexture;
        HorizonColor = a.HorizonColor;
    }
}

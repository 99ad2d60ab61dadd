/*
 * Turns a time of day into the lighting, sky and reflection settings to render. update copies the
 * day, night or twilight parameter set, or blends two across each 0.05-wide transition, into an
 * owned TimeParameters object. It then sets the light's vertical angle and the construction-light
 * flag on their own curves. The has/have...Changed methods compare this instance with another, so
 * a caller can keep two instances and reapply only the settings that differ.
 */
using UnityEngine;

namespace Planetbase
{
    public class RenderParameters
    {
        public RenderParameters()
        {
        }

        /// <summary>
        /// timeOfDay is read as a 0 to 1 cycle, and the copy and blend branches cover each value
        /// exactly once. Below 0.05 is twilight, then a blend to day until 0.1, and day until 0.4.
        /// A blend to twilight runs until 0.45, twilight until 0.5, and a blend to night until
        /// 0.55. Night lasts until 0.95, followed by a blend back to twilight.
        /// </summary>
        public void update(EnvironmentParameters envParams, float timeOfDay)
        {
            var dayParams = envParams.DayParameters;
            var nightParams = envParams.NightParameters;
            var twilightParams = envParams.TwilightParameters;

            if (timeOfDay >= 0.1f && timeOfDay < 0.4f)
            {
                // copyFrom leaves the cubemap and LightVerticalAngle alone, so the cubemap is set
                // here and the angle further down.
                mTimeParameters.copyFrom(dayParams);
                mReflectionCubemap = dayParams.ReflectionCubemap;
                mConstructionLightsEnabled = false;
            }
            else if (timeOfDay >= 0.55f && timeOfDay < 0.95f)
            {
                mTimeParameters.copyFrom(nightParams);
                mReflectionCubemap = nightParams.ReflectionCubemap;
                mConstructionLightsEnabled = true;
            }
            else if (timeOfDay < 0.05f || timeOfDay >= 0.45f && timeOfDay < 0.5f)
            {
                mTimeParameters.copyFrom(envParams.TwilightParameters);
                mReflectionCubemap = twilightParams.ReflectionCubemap;
                mConstructionLightsEnabled = true;
            }

            // Transition between day and twilight (sunrise).
            if (timeOfDay >= 0.05f && timeOfDay < 0.1f)
            {
                mReflectionCubemap = twilightParams.ReflectionCubemap;
                mConstructionLightsEnabled = false;
                // Each transition maps its 0.05 window onto 0 to 1, e.g. 0.075 gives 0.025 * 20 =
                // 0.5, halfway from twilight to day.
                var t = Mathf.Clamp01((timeOfDay - 0.05f) * 20);
                mTimeParameters.interpolate(twilightParams, dayParams, t);
            }

            // Transition between day and twilight (sunset).
            if (timeOfDay >= 0.4f && timeOfDay < 0.45f)
            {
                mReflectionCubemap = twilightParams.ReflectionCubemap;
                mConstructionLightsEnabled = false;
                var t = Mathf.Clamp01((timeOfDay - 0.4f) * 20);
                mTimeParameters.interpolate(dayParams, twilightParams, t);
            }

            // Transition between night and twilight (sunset).
            if (timeOfDay >= 0.5f && timeOfDay < 0.55f)
            {
                mReflectionCubemap = twilightParams.ReflectionCubemap;
                mConstructionLightsEnabled = true;
                var t = Mathf.Clamp01((timeOfDay - 0.5f) * 20);
                mTimeParameters.interpolate(twilightParams, nightParams, t);
            }

            // Transition between night and twilight (sunrise).
            if (timeOfDay >= 0.95f)
            {
                mReflectionCubemap = twilightParams.ReflectionCubemap;
                mConstructionLightsEnabled = true;
                var t = Mathf.Clamp01((timeOfDay - 0.95f) * 20);
                mTimeParameters.interpolate(nightParams, twilightParams, t);
            }

            // This block runs last, so it decides the construction lights whatever the branches
            // above set: on only when timeOfDay is above 0.5.
            if (timeOfDay > 0.5f)
            {
                // Independent interpolation of vertical angle during the night.
                mConstructionLightsEnabled = true;
                // t is 0 at 0.75 and reaches 1 at 0.5 and 1.0, so the angle moves from the
                // twilight angle to the night angle and back; Lerp clamps t.
                var t = Mathf.Abs(4 * (timeOfDay - 0.75f));
                mTimeParameters.LightVerticalAngle = Mathf.Lerp(nightParams.LightVerticalAngle, twilightParams.LightVerticalAngle, t);
                mMaxVerticalAngle = nightParams.LightVerticalAngle;
            }
            else
            {
                // Independent interpolation of vertical angle during the day.
                mConstructionLightsEnabled = false;
                // Same curve centred on 0.25, e.g. 0.125 gives t 0.5, halfway between the day and
                // twilight angles.
                var t = Mathf.Abs(4 * (timeOfDay - 0.25f));
                mTimeParameters.LightVerticalAngle = Mathf.Lerp(dayParams.LightVerticalAngle, twilightParams.LightVerticalAngle, t);
                mMaxVerticalAngle = dayParams.LightVerticalAngle;
            }
        }

        /// <summary>
        /// Evaluates the interpolation factor for the light in the given time of day.
        /// The value is 0 for day and 1 for night.
        /// </summary>
        public static float getLightInterpolator(float timeofDay)
        {
            // This ramps from 1 at 0 down to 0 at 0.05, then up from 0 at 0.5 to 1 at 0.55, e.g.
            // 0.525 gives 0.5; it does not follow update's sunrise blend over 0.05 to 0.1.
            if (timeofDay >= 0.05f && timeofDay <= 0.5f)
            {
                // Day
                return 0;
            }
            else if (timeofDay >= 0.55f)
            {
                // Night
                return 1;
            }
            else if (timeofDay < 0.05f)
            {
                // Morning -> Day
                return Mathf.Clamp01(1 - timeofDay * 20);
            }
            else
            {
                // Day -> Night
                return Mathf.Clamp01((timeofDay - 0.5f) * 20);
            }
        }

        /// <summary>
        /// A null comparison counts as changed; this method and hasReflectionCubemapChanged test
        /// the same cubemap reference.
        /// </summary>
        public bool hasReflectionSkyboxChanged(RenderParameters parameters)
        {
            return parameters == null || mReflectionCubemap != parameters.mReflectionCubemap;
        }

        public bool haveConstructionLightsChanged(RenderParameters parameters)
        {
            return parameters == null || mConstructionLightsEnabled != parameters.mConstructionLightsEnabled;
        }

        public bool hasReflectionCubemapChanged(RenderParameters parameters)
        {
            return parameters == null || mReflectionCubemap != parameters.mReflectionCubemap;
        }

        public bool hasLightChanged(RenderParameters parameters)
        {
            return parameters == null || mTimeParameters.LightColor != parameters.mTimeParameters.LightColor || mTimeParameters.LightIntensity != parameters.mTimeParameters.LightIntensity;
        }

        public bool haveRenderSettingsChanged(RenderParameters parameters)
        {
            return parameters == null || mTimeParameters.AmbientLight != parameters.mTimeParameters.AmbientLight;
        }

        public bool haveSkySettingsChanged(RenderParameters parameters)
        {
            // Includes mMaxVerticalAngle but not the current LightVerticalAngle, so a moving light
            // alone does not count as a sky change.
            return parameters == null || mMaxVerticalAngle != parameters.mMaxVerticalAngle || mTimeParameters.SkyColor != parameters.mTimeParameters.SkyColor || mTimeParameters.HorizonColor != parameters.mTimeParameters.HorizonColor || mTimeParameters.ScatteringIntensity != parameters.mTimeParameters.ScatteringIntensity || mTimeParameters.ScatteringHeightFalloff != parameters.mTimeParameters.ScatteringHeightFalloff || mTimeParameters.GradientFactor != parameters.mTimeParameters.GradientFactor;
        }

        public Cubemap getReflectionCubemap()
        {
            return mReflectionCubemap;
        }

        /// <summary>
        /// Returns the owned object that each update overwrites in place, so a kept reference
        /// reflects later updates.
        /// </summary>
        public TimeParameters getTimeParameters()
        {
            return mTimeParameters;
        }

        public bool areConstructionLightsEnabled()
        {
            return mConstructionLightsEnabled;
        }

        public float getMaxVerticalAngle()
        {
            return mMaxVerticalAngle;
        }

        private Cubemap    mReflectionCubemap;
        private bool       mConstructionLightsEnabled;
        private float      mMaxVerticalAngle;
        private TimeParameters mTimeParameters = new TimeParameters();
    }
}

/*
 * Drives the planet's day-night cycle, sky and wind every frame. The constructor builds the
 * skydome, sun flare, satellites and fog from the current planet's definition. Each update
 * advances a 0–1 time indicator, where the first half is day and the second half is night.
 * updateDayNightCycle then pushes sun direction, sky, fog, ambient and main-light settings to
 * materials and shader globals, and updateWind drifts the wind indicator. Two RenderParameters
 * objects are swapped on every call, so each call's values can be compared with the last and only
 * the settings that changed are re-applied. Only time of day and wind strength are saved and
 * restored.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Planetbase
{
    public class EnvironmentManager : Singleton<EnvironmentManager>
    {
        /// <summary>
        /// Seconds of accumulated time step between main light direction and bloom updates, so the
        /// light turns in steps at most four times per second.
        /// </summary>
        public const float LightUpdatePeriod = 0.25f;

        public float TimeScale = 30.0f;          //!< Number of seconds in an hour.

        /// <summary>
        /// Seconds each half of the cycle lasts; set once in the constructor and summed by
        /// getTime1Day.
        /// </summary>
        private float mDayTime;
        private float mNightTime;

        private Indicator mWindIndicator;
        private Indicator mTimeIndicator;

        /// <summary>
        /// Starts full, so the first updateDayNightCycle call repositions the light, even one made
        /// from setTimeOfDay or deserialize before any update.
        /// </summary>
        private float mTimeSinceLightUpdate = LightUpdatePeriod;
        /// <summary>
        /// Per-second rate at which wind strength drifts, redrawn within [-0.025, 0.025] at each
        /// wind change.
        /// </summary>
        private float mWindOffset;
        /// <summary>
        /// Counts down from zero, so the first updateWind with a positive time step on a planet
        /// with atmosphere at once picks a drift rate and direction nudge.
        /// </summary>
        private float mTimeToWindChange;

        /// <summary>
        /// Alternates with mPreviousRenderParameters: each updateDayNightCycle fills this one,
        /// compares it with the previous one, then swaps the two.
        /// </summary>
        private RenderParameters mRenderParameters;
        private RenderParameters mPreviousRenderParameters;

        private GameObject mSunFlare;
        private GameObject mEnvironmentParamatersObject;
        private GameObject mSkydome;
        private List<Renderer> mSatelliteRenderers;
        private Material mSkydomeMaterial;
        private Material mSkydomeCloseMaterial;
        private EnvironmentParameters mEnvironmentParamaters;
        private PlanetDefinition mPlanetDefinition;

        private Vector3 mWindDirection;

        private Light mLightComponent;

        /// <summary>
        /// -1 means no ambient loop is playing; any other value is the id returned by playLoop.
        /// </summary>
        private int mAmbientSoundId = AudioSlot.InvalidId;

        /// <summary>
        /// Reads MainLight, the PlanetManager's current planet and ResourceList, so all three must
        /// be ready before this singleton is built.
        /// </summary>
        public EnvironmentManager()
        {
            mLightComponent = Singleton<MainLight>.getInstance().getLightComponent();

            mWindIndicator = new Indicator(StringList.get("wind"), ResourceList.StaticIcons.Wind, IndicatorType.Wind, 0.5f, 1.0f, SignType.Unknown);
            mWindIndicator.setLevels(0.1f, 0.25f, 0.5f, 0.75f);

            mTimeIndicator       = new Indicator(StringList.get("time_of_day"), ResourceList.StaticIcons.Day, IndicatorType.Time, 0.0f, 1.0f, SignType.Unknown);

            mPlanetDefinition = PlanetManager.getCurrentPlanet().getDefinition();
            mEnvironmentParamatersObject = GameObject.Instantiate(mPlanetDefinition.EnvironmentParameters);
            mEnvironmentParamaters = mEnvironmentParamatersObject.GetComponent<EnvironmentParameters>();

            if(mPlanetDefinition.SunFlare != null)
            {
                mSunFlare = GameObject.Instantiate(mPlanetDefinition.SunFlare);
            }

            mSkydome = GameObject.Instantiate(ResourceList.getInstance().PrefabSkydome);
            mSkydome.name = "Skydome";

            // The material is cloned so per-frame SetVector calls change this copy rather than the
            // shared asset; the texture scale is copied from the source material explicitly.
            mSkydomeMaterial = Object.Instantiate(ResourceList.getInstance().Materials.Skydome);
            mSkydomeMaterial.mainTextureScale = ResourceList.getInstance().Materials.Skydome.mainTextureScale;

            if(mPlanetDefinition.MaterialSkydomeClose != null)
            {
                mSkydomeCloseMaterial = Object.Instantiate(mPlanetDefinition.MaterialSkydomeClose);
                mSkydomeCloseMaterial.mainTextureScale = ResourceList.getInstance().Materials.SkydomeClose.mainTextureScale;
            }

            // Satellites visible in the sky
            if(mPlanetDefinition.Satellites != null && mPlanetDefinition.Satellites.Length > 0)
            {
                mSatelliteRenderers = new List<Renderer>();
                for(int i = 0; i < mPlanetDefinition.Satellites.Length; ++i)
                {
                    GameObject satellite = GameObject.Instantiate(mPlanetDefinition.Satellites[i].Prefab);
                    // Each satellite is placed straight down -z at its configured Distance from
                    // the origin and moved to layer 20; all of its child renderers are kept for
                    // lighting and later destruction.
                    satellite.transform.position = -Vector3.forward * mPlanetDefinition.Satellites[i].Distance;
                    satellite.layer = Constants.LayerBackdrops;
                    mSatelliteRenderers.AddRange(satellite.GetComponentsInChildren<Renderer>());
                }
            }

            // The skydome prefab must have the close mesh as child 0 and the far mesh as child 1.
            GameObject skydomeCloseMesh = mSkydome.transform.GetChild(0).gameObject;
            GameObject skydomeFarMesh = mSkydome.transform.GetChild(1).gameObject;

            // two skydome meshes the larger far one covers from the horizon to the sky
            double skyFarScale = 1e5;
            skydomeFarMesh.transform.localScale = new Vector3((float)skyFarScale, (float)skyFarScale, (float)skyFarScale);
            skydomeFarMesh.GetComponent<Renderer>().material = mSkydomeMaterial;

            // the close skydome gets the overlay material with the horizon color
            double skyCloseScale = 5e4;
            skydomeCloseMesh.transform.localScale = new Vector3((float)skyCloseScale, (float)skyCloseScale, (float)skyCloseScale);
            skydomeCloseMesh.GetComponent<Renderer>().material = mSkydomeCloseMaterial;

            // planets without a close skydome material don't use the close mesh
            if(mSkydomeCloseMaterial == null)
            {
                skydomeCloseMesh.SetActive(false);
            }

            skydomeFarMesh.GetComponent<Renderer>().material = mSkydomeMaterial;

            // Fog density and color are later taken from the time parameters in
            // setScatteringProperties.
            RenderSettings.fog = true;
            RenderSettings.fogMode = FogMode.ExponentialSquared;

            mWindDirection.x = 1.0f;
            mWindDirection.z = 0.0f;

            // Each half lasts DayHours * TimeScale seconds: with 12 hours and TimeScale 30 that is
            // 360 seconds of day and 360 of night, so getTime1Day returns 720.
            mDayTime   = mPlanetDefinition.DayHours * TimeScale;
            mNightTime = mPlanetDefinition.DayHours * TimeScale;
        }
        /// <summary>
        /// Removes the objects the constructor instantiated; each satellite is destroyed through
        /// the root object of its renderers.
        /// </summary>
        public override void destroy()
        {
            Object.Destroy(mEnvironmentParamatersObject);
            Object.Destroy(mSkydome);
            Object.Destroy(mSunFlare);

            if(mSatelliteRenderers != null)
            {
                for(int i = 0; i < mSatelliteRenderers.Count; ++i)
                {
                    Object.Destroy(mSatelliteRenderers[i].transform.root.gameObject);
                }
            }
        }
        /// <summary>
        /// Advances the time indicator at a rate that makes each half last its own duration. For
        /// example, with mDayTime 360, a timeStep of 1 adds 1/720, so going from 0 to 0.5 takes 360
        /// seconds.
        /// </summary>
        public void update(float timeStep, bool forceUpdate = false)
        {
            if((mTimeIndicator.getValue() < 0.5f))
            {
                mTimeIndicator.increase(timeStep / (mDayTime * 2.0f));
            }
            else
            {
                // In the night half, when increase returns true the cycle wraps back to 0, the
                // start of day.
                if(mTimeIndicator.increase(timeStep / (mNightTime * 2.0f)))
                {
                    mTimeIndicator.setValue(0.0f);
                }
            }

            // Accumulated here so updateDayNightCycle can throttle the light update; setTimeOfDay
            // and deserialize add nothing to it.
            mTimeSinceLightUpdate += timeStep;

            updateDayNightCycle();
            updateWind(timeStep);
        }
        /**
         * Updates the system for triggering ambient sound effects.
         */
        private void updateAmbientSound()
        {
            // A loop is started only when none is playing. Sandstorm takes priority over solar
            // flare, and solar flare over the plain ambient loop.
            if(mAmbientSoundId == AudioSlot.InvalidId)
            {
                if(Singleton<SandstormManager>.getInstance().isSandstormInprogress())
                {
                    mAmbientSoundId = Singleton<AudioPlayer>.getInstance().playLoop(SoundList.getInstance().AmbientSansdtorm);
                }
                else if(Singleton<SolarFlareManager>.getInstance().isSolarFlareInprogress())
                {
                    mAmbientSoundId = Singleton<AudioPlayer>.getInstance().playLoop(SoundList.getInstance().AmbientSolarFlare);
                }
                else
                {
                    mAmbientSoundId = Singleton<AudioPlayer>.getInstance().playLoop(SoundList.getInstance().Ambient);
                }
            }
        }
        /**
         * Restarts the current ambient sound effect after fading it out.
         */
        public void refreshAmbientSound()
        {
            // The old loop is faded and its id dropped first; otherwise updateAmbientSound would
            // see a playing loop and start nothing.
            if(mAmbientSoundId != AudioSlot.InvalidId)
            {
                Singleton<AudioPlayer>.getInstance().fadeSound(mAmbientSoundId);
                mAmbientSoundId = AudioSlot.InvalidId;
            }

            updateAmbientSound();
        }
        /**
         * Sets the time of the day given a value between 0.0f and 1.0f. */
        public void setTimeOfDay(float timeOfDay)
        {
            // Values outside 0–1 are clamped, so 1.3 becomes 1.0. Sky and light are updated at
            // once rather than on the next frame.
            mTimeIndicator.setValue(Mathf.Clamp01(timeOfDay));
            updateDayNightCycle();
        }
        private void updateDayNightCycle()
        {
            // Read once so the sun, satellites and skydome offset all use the same value for this
            // call.
            float dayProgress = mTimeIndicator.getValue();

            // Update camera position in shader
            Vector3 viewerPosition = CameraManager.getInstance().getPosition();
            Material terrainMaterial = Singleton<TerrainGenerator>.getInstance().getTerrainMaterial();
            Material backdropMaterial = Singleton<TerrainGenerator>.getInstance().getBackdropMaterial();
            Vector4 cameraPosition = new Vector4(viewerPosition.x, viewerPosition.y, viewerPosition.z, 1.0f);
            
            terrainMaterial.SetVector(ShaderProperty.CameraPos, cameraPosition);
            backdropMaterial.SetVector(ShaderProperty.CameraPos, cameraPosition);

            // Null on the first call and on the call right after the first swap, and again after
            // deserialize clears the other set. Later calls reuse the object filled two calls
            // earlier.
            if(mRenderParameters == null)
            {
                mRenderParameters = new RenderParameters();
            }

            // This takes into account the various modifiers that affect this day's weather conditions
            mRenderParameters.update(mEnvironmentParamaters, mTimeIndicator.getValue());

            // Calculate sun direction
            Vector3 sunVector = calculateSunVector(dayProgress, -12.5f, mRenderParameters.getMaxVerticalAngle());
            Vector4 sunDir = new Vector4(sunVector.x, sunVector.y, sunVector.z, 1.0f);
            
            terrainMaterial.SetVector(ShaderProperty.SunVector, sunDir);
            backdropMaterial.SetVector(ShaderProperty.SunVector, sunDir);
            mSkydomeMaterial.SetVector(ShaderProperty.SunVector, sunDir);
            Shader.SetGlobalVector(ShaderProperty.SunVector, sunDir);

            // Set up the sun flare
            updateSunFlare(sunVector);

            // Light the satellites from the sun position
            if(mSatelliteRenderers != null)
            {
                // Satellites use a min angle of 0, so their light source starts exactly at the
                // horizon, scaled out to 20000 units.
                Vector3 satelliteSunVector = calculateSunVector(dayProgress, 0.0f, mRenderParameters.getMaxVerticalAngle());
                Vector3 sunPosition = satelliteSunVector * 20000.0f;
                // In the night half y and z are negated, moving the position to the mirrored side,
                // below the horizon when the sun vector points up. Afterwards y is doubled in both
                // halves.
                if(mTimeIndicator.getValue() > 0.5f)
                {
                    sunPosition = new Vector3(satelliteSunVector.x, -satelliteSunVector.y, -satelliteSunVector.z) * 20000.0f;
                }
                sunPosition.y *= 2.0f;

                for(int i = 0; i < mSatelliteRenderers.Count; ++i)
                {
                    // The existing block is read first so the renderer's other per-renderer
                    // properties are kept while ambient light and sun position are overridden.
                    MaterialPropertyBlock propertyBlock = new MaterialPropertyBlock();
                    mSatelliteRenderers[i].GetPropertyBlock(propertyBlock);
                    propertyBlock.SetFloat(ShaderProperty.AmbientLight, 0.02f);
                    propertyBlock.SetVector(ShaderProperty.SunPos, sunPosition);
                    mSatelliteRenderers[i].SetPropertyBlock(propertyBlock);
                }
            }

            // Set the planet skydome offset
            if(mSkydomeCloseMaterial != null)
            {
                // Scrolls the horizon texture four times per full cycle: a dayProgress of 0.25
                // gives an offset of 1.0.
                mSkydomeCloseMaterial.mainTextureOffset = new Vector2(dayProgress * 4.0f, 0.0f);
            }

            // Update the sky settings
            if(mRenderParameters.haveSkySettingsChanged(mPreviousRenderParameters))
            {
                TimeParameters timeParameters = mRenderParameters.getTimeParameters();
                setScatteringProperties(terrainMaterial, timeParameters);
                setScatteringProperties(backdropMaterial, timeParameters);
                setSkydomeProperties(mSkydomeMaterial, timeParameters);
            }

            // Update the ambient light settings
            if(mRenderParameters.haveRenderSettingsChanged(mPreviousRenderParameters))
            {
                TimeParameters timeParameters = mRenderParameters.getTimeParameters();
                RenderSettings.ambientLight = timeParameters.AmbientLight;
            }

            // Update the main light
            if(mRenderParameters.hasLightChanged(mPreviousRenderParameters))
            {
                TimeParameters timeParameters = mRenderParameters.getTimeParameters();
                mLightComponent.color = timeParameters.LightColor;
                mLightComponent.intensity = timeParameters.LightIntensity;

                // Soft shadows by day and hard by night apply only when the quality level allows
                // them; otherwise the shadow mode is left as it is.
                bool sunSoftShadows = ExtraQualitySettings.getQualityLevelSettings().SunSoftShadows; 
                if(sunSoftShadows)
                {
                    LightShadows shadows = isDay() ? LightShadows.Soft : LightShadows.Hard;
                    if(mLightComponent.shadows != shadows)
                    {
                        mLightComponent.shadows = shadows;
                    }
                }

                if(mSkydomeCloseMaterial != null)
                {
                    mSkydomeCloseMaterial.color = timeParameters.HorizonColor;
                }

                // The color is scaled by intensity on every channel, alpha included, so white at
                // intensity 0.8 becomes (0.8, 0.8, 0.8, 0.8).
                Shader.SetGlobalColor(ShaderProperty.SunLightColor, mLightComponent.color * mLightComponent.intensity);
                Shader.SetGlobalColor(ShaderProperty.AmbientLightColor, timeParameters.AmbientLight);
            }

            // Sandstorm lighting adjustments
            SandstormManager sandstormManager = Singleton<SandstormManager>.getInstance();
            // Applied on every call, apart from the change check, so the dimming tracks the storm:
            // intensity 1 halves the light and 0.4 leaves 80%.
            if(sandstormManager.isSandstormInprogress())
            {
                TimeParameters timeParameters = mRenderParameters.getTimeParameters();
                mLightComponent.intensity = timeParameters.LightIntensity * (1.0f - sandstormManager.getIntensity() * 0.5f);
            }

            // Solar flare lighting adjustments
            SolarFlareManager solarFlareManager = Singleton<SolarFlareManager>.getInstance();
            // Runs after the sandstorm block and overwrites its intensity. A flare at intensity 1
            // adds 0.5 to the intensity and turns the light color fully white.
            if(solarFlareManager.isSolarFlareInprogress())
            {
                TimeParameters timeParameters = mRenderParameters.getTimeParameters();
                mLightComponent.intensity = timeParameters.LightIntensity + solarFlareManager.getIntensity() * 0.5f;
                mLightComponent.color = Color.Lerp(timeParameters.LightColor, Color.white, solarFlareManager.getIntensity());
            }

            // Update the construction lights
            if(mRenderParameters.haveConstructionLightsChanged(mPreviousRenderParameters))
            {
                Construction.setAllLightsEnabled(mRenderParameters.areConstructionLightsEnabled());
            }

            if(mRenderParameters.hasReflectionCubemapChanged(mPreviousRenderParameters))
            {
                Shader.SetGlobalTexture(ShaderProperty.ReflectionCube, mRenderParameters.getReflectionCubemap());
            }

            // Update the light position at a fixed frequency to reduce load
            if(mTimeSinceLightUpdate >= LightUpdatePeriod)
            {
                mTimeSinceLightUpdate = 0.0f;

                terrainMaterial.SetFloat(ShaderProperty.BloomFactor, mEnvironmentParamaters.BloomFactor);

                // Calculate the sun shadow direction
                updateLightPosition(dayProgress);
            }

            // Swap parameter sets
            RenderParameters previousParameters = mPreviousRenderParameters;
            mPreviousRenderParameters = mRenderParameters;
            mRenderParameters = previousParameters;
        }
        /// <summary>
        /// Shows the flare only in the day half. It is placed 4500 units along the sun vector from
        /// the camera's position brought down to y = 0, and faces back along that vector.
        /// </summary>
        private void updateSunFlare(Vector3 sunDirection)
        {
            if(mSunFlare != null)
            {
                if(isDay())
                {
                    if(!mSunFlare.activeSelf)
                    {
                        mSunFlare.SetActive(true);
                    }

                    Vector3 viewerPosition = CameraManager.getInstance().getPosition();
                    viewerPosition.y = 0.0f;
                    
                    mSunFlare.transform.position = viewerPosition + sunDirection * 4500.0f;
                    mSunFlare.transform.forward = -sunDirection;
                }
                else
                {
                    if(mSunFlare.activeSelf)
                    {
                        mSunFlare.SetActive(false);
                    }
                }
            }
        }
        private void setHorizonProperties(Material material, TimeParameters timeParameters)
        {
            material.SetTexture(ShaderProperty.SunRampTex, mEnvironmentParamaters.SunRamp);
            material.SetColor(ShaderProperty.SkyColor, timeParameters.SkyColor);
            material.SetColor(ShaderProperty.HorizonColor, timeParameters.HorizonColor);
            material.SetFloat(ShaderProperty.GradientFactor, timeParameters.GradientFactor);
            // ShineFactor is 1 during the day half of the cycle and 0 during the night half.
            material.SetFloat(ShaderProperty.ShineFactor, (mTimeIndicator.getValue() < 0.5f ? 1.0f : 0.0f));
        }
        /// <summary>
        /// Also writes the global fog density and color. It is called for terrain and then backdrop
        /// with the same parameters, so the second write repeats the first.
        /// </summary>
        private void setScatteringProperties(Material material, TimeParameters timeParameters)
        {
            setHorizonProperties(material, timeParameters);

            RenderSettings.fogDensity = timeParameters.ScatteringIntensity;
            RenderSettings.fogColor   = timeParameters.HorizonColor;

            material.SetFloat(ShaderProperty.ScatteringIntensity, timeParameters.ScatteringIntensity);
            material.SetFloat(ShaderProperty.ScatteringHeightFalloff, timeParameters.ScatteringHeightFalloff);
        }

        private void setSkydomeProperties(Material material, TimeParameters timeParameters)
        {
            setHorizonProperties(material, timeParameters);

            Texture2D skyTexture = timeParameters.SkyTexture;
            // When there is no sky texture for this time, Unity's black texture is used instead.
            if(skyTexture == null)
            {
                skyTexture = Texture2D.blackTexture;
            }

            material.mainTexture = skyTexture;
        }
        /// <summary>
        /// Maps timeOfDay to progress within its half and reverses it in the night half, so night
        /// retraces the day arc backwards: 0.25 and 0.75 both give 0.5, the peak, and 0.6 gives
        /// 0.8. The arc runs from (cos min, sin min, 0) through (0, sin max, -cos max) to (-cos
        /// min, sin min, 0), pointing toward the sun; with a min of -12.5 both ends sit 12.5
        /// degrees below the horizon.
        /// </summary>
        private Vector3 calculateSunVector(float timeOfDay, float minAngle, float maxAngle)
        {
            float daytimeProgress = timeOfDay % 0.5f * 2.0f;

            // Second half of the cycle
            if(timeOfDay > 0.5f)
            {
                daytimeProgress = 1.0f - daytimeProgress;
            }

            Quaternion maxScatteringQuaternion = Quaternion.Euler(maxAngle, 0.0f, 0.0f);
            Quaternion minScatteringQuaternion = Quaternion.Euler(0.0f, -90.0f, 0.0f) * Quaternion.Euler(minAngle, 0.0f, 0.0f);

            Vector3 maxScattering;
            Vector3 minScattering;
            
            maxScattering = -(maxScatteringQuaternion * Vector3.forward).normalized;

            minScattering = -(minScatteringQuaternion * Vector3.forward).normalized;

            if(daytimeProgress < 0.5f)
            {
                return Vector3.Slerp(minScattering, maxScattering, daytimeProgress * 2.0f);
            }
            else
            {
                return Vector3.Slerp(maxScattering, new Vector3(-minScattering.x, minScattering.y, -minScattering.z), (daytimeProgress - 0.5f) * 2.0f);
            }
        }
        private void updateLightPosition(float timeOfDay)
        {
            // The light shines along the negated sun vector. The twilight light vertical angle
            // replaces -12.5 as the angle at the ends of the arc.
            Vector3 newDirection = -calculateSunVector(timeOfDay, mEnvironmentParamaters.TwilightParameters.LightVerticalAngle, mRenderParameters.getMaxVerticalAngle());
            mLightComponent.gameObject.transform.forward = newDirection;
        }
        private void updateWind(float timeStep)
        {
            Planet currentPlanet = PlanetManager.getCurrentPlanet();

            // On planets with no atmosphere the wind stays at 0, and a sandstorm pins it at the
            // maximum of 1.
            if(currentPlanet.getAtmosphereDensity() > 0)
            {
                // Sandstorm is overriding strong winds
                if(Singleton<SandstormManager>.getInstance().isSandstormInprogress())
                {
                    mWindIndicator.setValue(1.0f);
                }
                else
                {
                    mTimeToWindChange -= timeStep;
                    if(mTimeToWindChange < 0.0f)
                    {
                        // Every 10–20 seconds a new drift rate is drawn and the direction gets a
                        // small horizontal nudge, then is renormalised to unit length.
                        mTimeToWindChange = UnityEngine.Random.Range(10.0f, 20.0f);
                        mWindOffset = UnityEngine.Random.Range(-0.025f, 0.025f);
                        mWindDirection += MathUtil.randFlatVector(0.1f);
                        mWindDirection.Normalize();
                    }

                    // Wind drifts linearly between changes: an offset of 0.025 held for 20 seconds
                    // adds 0.5, and the result is clamped to 0–1.
                    mWindIndicator.setValue(Mathf.Clamp01(mWindIndicator.getValue() + mWindOffset * timeStep));
                }
            }
            else
            {
                mWindIndicator.setValue(0.0f);
            }
        }
        /// <summary>
        /// Saves only time of day and wind strength; wind direction, drift rate and change timer
        /// are not written.
        /// </summary>
        public void serialize(XmlNode rootNode, string name)
        {
            XmlNode parentNode = Serialization.createNode(rootNode, name);

            Serialization.serializeFloat(parentNode, "time-of-day", mTimeIndicator.getValue());
            Serialization.serializeFloat(parentNode, "wind-indicator", mWindIndicator.getValue());
        }
        public void deserialize(XmlNode node)
        {
            mTimeIndicator.setValue(Serialization.deserializeFloat(node["time-of-day"]));
            mWindIndicator.setValue(Serialization.deserializeFloat(node["wind-indicator"]));

            // Clearing the previous set makes the next change checks compare against null, and
            // updateDayNightCycle applies the loaded time at once.
            mPreviousRenderParameters = null;

            updateDayNightCycle();
        }
        /**
         * Gets the environment system's particular tint for the domes. */
        public Color getDomeTint()
        {
            return mEnvironmentParamaters.DomeTint;
        }
        /**
         * Gets the current normalized time of the day. */
        public float getTimeOfDay()
        {
            return mTimeIndicator.getValue();
        }
        /**
         * Gets the strength of wind. */
        public Indicator getWindIndicator()
        {
            return mWindIndicator;
        }
        /**
         * Gets the wind direction. */
        public Vector3 getWindDirection()
        {
            return mWindDirection;
        }
        /**
         * Gets the direction of the Sun. */
        public Vector3 getSunDirection()
        {
            // Returns the main light's forward vector, which updateLightPosition sets to the
            // negated sun vector. It therefore points away from the sun and changes at most once
            // per LightUpdatePeriod.
            return Singleton<MainLight>.getInstance().getGameObject().transform.forward;
        }
        /**
         * Gets the time as an indicator. */
        public Indicator getTimeIndicator()
        {
            return mTimeIndicator;
        }
        /**
         * Checks if it's daytime. */
        public bool isDay()
        {
            return mTimeIndicator.getValue() < 0.5f;
        }
        /**
         * Gets an interpolation parameter based on how much daylight there is. */
        public float getLightAmount()
        {
            // One minus the interpolator, multiplied by (1 - sandstorm intensity) during a storm:
            // 0.8 under an intensity of 0.5 gives 0.4. The result is clamped to 0–1.
            float lightAmount = 1.0f - RenderParameters.getLightInterpolator(mTimeIndicator.getValue());
            SandstormManager sandstormManager = Singleton<SandstormManager>.getInstance();
            if(sandstormManager.isSandstormInprogress())
            {
                lightAmount *= 1.0f - sandstormManager.getIntensity();
            }

            return Mathf.Clamp01(lightAmount);
        }
        /**
         * Gets the intensity of the environment system's dome lights. */
        public float getDomeLightIntensity()
        {
            return mEnvironmentParamaters.DomeLightIntensity;
        }
        /**
         * Gets the height of the environment system's dome lights. */
        public float getDomeLightHeight()
        {
            return mEnvironmentParamaters.DomeLightHeight;
        }
        /**
         * Gets the range of the environment system's dome lights. */
        public float getDomeLightRange()
        {
            return mEnvironmentParamaters.DomeLightRange;
        }
        /**
         * Gets the colour of the environment system's dome lights. */
        public Color getDomeLightColor()
        {
            return mEnvironmentParamaters.DomeLightColor;
        }
        /**
         * Gets the size of tile used to construct terrain. */
        public float getTerrainTileSize()
        {
            return mEnvironmentParamaters.TerrainTileSize;
        }
        /**
         * Gets the current reflection cubemap. */
        public Cubemap getReflectionCubemap()
        {
            // Between updates mRenderParameters holds the set filled one call earlier, and
            // mPreviousRenderParameters the latest; the latter is returned only when the former is
            // null.
            if(mRenderParameters != null)
            {
                return mRenderParameters.getReflectionCubemap();
            }

            return mPreviousRenderParameters.getReflectionCubemap();
        }
        /// <summary>
        /// Seconds in a full day-night cycle; the express achievements compare game time against
        /// multiples of this value.
        /// </summary>
        public float getTime1Day()
        {
            return mDayTime + mNightTime;
        }
        public float getDayTime()
        {
            return mDayTime;
        }
        public float getNightTime()
        {
            return mNightTime;
        }
    }
}

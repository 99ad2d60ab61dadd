/*
 * Drives a falling meteor from flight through impact to removal. Start adds a looping 3D flight
 * sound with echo, low-pass and reverb filters set for the camera distance. Update calls
 * doCollision once the meteor drops below height zero, and OnCollisionEnter calls it on a physics
 * contact. doCollision acts only once: it notifies the nearest construction within reach, notifies
 * characters, pins the meteor to the floor, switches the child effects, may place a crater and
 * plays the hit sound. After impact a timer removes the meteor; before impact, laserHit can wear
 * it down and remove it.
 */
namespace Planetbase
{
    using UnityEngine;

    public class MeteorBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Radius of the downward sphere cast for direct hits, and also the largest gap allowed
        /// between the floor point and a construction's outer radius.
        /// </summary>
        private const float SphereRadius = 2f;
        /// <summary>
        /// Wider cast radius. Any collider inside it on the masked layers counts as a near miss,
        /// and a near miss prevents a crater.
        /// </summary>
        private const float NearMissRadius = 8f;
        private AudioSource mAudioSource;
        /// <summary>
        /// Set once by doCollision. It blocks a second impact and ends laser damage.
        /// </summary>
        private bool mCollided;
        /// <summary>
        /// Seconds counted down only after impact.
        /// </summary>
        private float mDestroyTimer = 20f;
        /// <summary>
        /// Lasers remove 7.5 per second, so about 1.33 s of continuous fire destroys the meteor.
        /// </summary>
        private float mIntegrity = 10f;

        private void Start() {
            var profile = Singleton<Profile>.getInstance();
            var sound = SoundList.getInstance().MeteorFly;
            this.mAudioSource = this.gameObject.AddComponent<AudioSource>();
            this.mAudioSource.play(sound, true, profile.getSfxVolumeNormalized(), -1);
            this.mAudioSource.spatialBlend = 1f;
            // The filters must exist before applyFilterParameters, which reads them from this
            // object.
            this.gameObject.AddComponent<AudioEchoFilter>();
            this.gameObject.AddComponent<AudioLowPassFilter>();
            this.gameObject.AddComponent<AudioReverbFilter>();
            this.applyFilterParameters(sound);
        }

        private void applyFilterParameters(MeteorSoundDefinition sound) {
            var resourceList = ResourceList.getInstance();
            // Distance is measured once per call (at start and at impact), so the filters do not
            // follow the camera while the meteor flies.
            var distance = (CameraManager.getInstance().getPosition() - base.transform.position).magnitude;
            // Two template prefabs hold the near and far filter settings; this meteor copies or
            // blends their values.
            var nearSoundObject = resourceList.PrefabMeteorSoundEffectsNear;
            var farSoundObject = resourceList.PrefabMeteorSoundEffectsFar;
            var nearEchoFilter = nearSoundObject.GetComponent<AudioEchoFilter>();
            var nearLowPassFilter = nearSoundObject.GetComponent<AudioLowPassFilter>();
            var nearReverbFilter = nearSoundObject.GetComponent<AudioReverbFilter>();
            var farEchoFilter = farSoundObject.GetComponent<AudioEchoFilter>();
            var farLowPassFilter = farSoundObject.GetComponent<AudioLowPassFilter>();
            var farReverbFilter = farSoundObject.GetComponent<AudioReverbFilter>();
            var echoFilter = this.mAudioSource.GetComponent<AudioEchoFilter>();
            var lowPassFilter = this.mAudioSource.GetComponent<AudioLowPassFilter>();
            var reverbFilter = this.mAudioSource.GetComponent<AudioReverbFilter>();
            float distanceRatio;

            // A distance exactly equal to NearDistance or FarDistance falls through to the blend,
            // where the ratio is 0 or 1 and gives the same values as the near or far branch.
            if (distance < sound.NearDistance) {
                // Apply near settings
                echoFilter.decayRatio = nearEchoFilter.decayRatio;
                echoFilter.dryMix = nearEchoFilter.dryMix;
                echoFilter.wetMix = nearEchoFilter.wetMix;
                echoFilter.delay = nearEchoFilter.delay;
                lowPassFilter.cutoffFrequency = nearLowPassFilter.cutoffFrequency;
                lowPassFilter.lowpassResonanceQ = nearLowPassFilter.lowpassResonanceQ;
                reverbFilter.dryLevel = nearReverbFilter.dryLevel;
                reverbFilter.roomHF = nearReverbFilter.roomHF;
                reverbFilter.roomLF = nearReverbFilter.roomLF;
                reverbFilter.roomRolloff = nearReverbFilter.roomRolloff;
                reverbFilter.decayTime = nearReverbFilter.decayTime;
                reverbFilter.decayHFRatio = nearReverbFilter.decayHFRatio;
                reverbFilter.reflectionsDelay = nearReverbFilter.reflectionsDelay;
                reverbFilter.reflectionsLevel = nearReverbFilter.reflectionsLevel;
                reverbFilter.reverbDelay = nearReverbFilter.reverbDelay;
                reverbFilter.reverbLevel = nearReverbFilter.reverbLevel;
                reverbFilter.hfReference = nearReverbFilter.hfReference;
                reverbFilter.lfReference = nearReverbFilter.lfReference;
                reverbFilter.density = nearReverbFilter.density;
                reverbFilter.diffusion = nearReverbFilter.diffusion;
            }
            else if (distance > sound.FarDistance) {
                // Apply far settings
                echoFilter.decayRatio = farEchoFilter.decayRatio;
                echoFilter.dryMix = farEchoFilter.dryMix;
                echoFilter.wetMix = farEchoFilter.wetMix;
                echoFilter.delay = farEchoFilter.delay;
                lowPassFilter.cutoffFrequency = farLowPassFilter.cutoffFrequency;
                lowPassFilter.lowpassResonanceQ = farLowPassFilter.lowpassResonanceQ;
                reverbFilter.dryLevel = farReverbFilter.dryLevel;
                reverbFilter.roomHF = farReverbFilter.roomHF;
                reverbFilter.roomLF = farReverbFilter.roomLF;
                reverbFilter.roomRolloff = farReverbFilter.roomRolloff;
                reverbFilter.decayTime = farReverbFilter.decayTime;
                reverbFilter.decayHFRatio = farReverbFilter.decayHFRatio;
                reverbFilter.reflectionsDelay = farReverbFilter.reflectionsDelay;
                reverbFilter.reflectionsLevel = farReverbFilter.reflectionsLevel;
                reverbFilter.reverbDelay = farReverbFilter.reverbDelay;
                reverbFilter.reverbLevel = farReverbFilter.reverbLevel;
                reverbFilter.hfReference = farReverbFilter.hfReference;
                reverbFilter.lfReference = farReverbFilter.lfReference;
                reverbFilter.density = farReverbFilter.density;
                reverbFilter.diffusion = farReverbFilter.diffusion;
            }
            else {
                // Apply an intermediate setting
                distanceRatio = (distance - sound.NearDistance) / (sound.FarDistance - sound.NearDistance);
                echoFilter.decayRatio = Mathf.Lerp(nearEchoFilter.decayRatio, farEchoFilter.decayRatio, distanceRatio);
                echoFilter.dryMix = Mathf.Lerp(nearEchoFilter.dryMix, farEchoFilter.dryMix, distanceRatio);
                echoFilter.wetMix = Mathf.Lerp(nearEchoFilter.wetMix, farEchoFilter.wetMix, distanceRatio);
                echoFilter.delay = Mathf.Lerp(nearEchoFilter.delay, farEchoFilter.delay, distanceRatio);
                lowPassFilter.cutoffFrequency = Mathf.Lerp(nearLowPassFilter.cutoffFrequency, farLowPassFilter.cutoffFrequency, distanceRatio);
                lowPassFilter.lowpassResonanceQ = Mathf.Lerp(nearLowPassFilter.lowpassResonanceQ, farLowPassFilter.lowpassResonanceQ, distanceRatio);
                reverbFilter.dryLevel = Mathf.Lerp(nearReverbFilter.dryLevel, farReverbFilter.dryLevel, distanceRatio);
                reverbFilter.roomHF = Mathf.Lerp(nearReverbFilter.roomHF, farReverbFilter.roomHF, distanceRatio);
                reverbFilter.roomLF = Mathf.Lerp(nearReverbFilter.roomLF, farReverbFilter.roomLF, distanceRatio);
                reverbFilter.roomRolloff = Mathf.Lerp(nearReverbFilter.roomRolloff, farReverbFilter.roomRolloff, distanceRatio);
                reverbFilter.decayTime = Mathf.Lerp(nearReverbFilter.decayTime, farReverbFilter.decayTime, distanceRatio);
                reverbFilter.decayHFRatio = Mathf.Lerp(nearReverbFilter.decayHFRatio, farReverbFilter.decayHFRatio, distanceRatio);
                reverbFilter.reflectionsDelay = Mathf.Lerp(nearReverbFilter.reflectionsDelay, farReverbFilter.reflectionsDelay, distanceRatio);
                reverbFilter.reflectionsLevel = Mathf.Lerp(nearReverbFilter.reflectionsLevel, farReverbFilter.reflectionsLevel, distanceRatio);
                reverbFilter.reverbDelay = Mathf.Lerp(nearReverbFilter.reverbDelay, farReverbFilter.reverbDelay, distanceRatio);
                reverbFilter.reverbLevel = Mathf.Lerp(nearReverbFilter.reverbLevel, farReverbFilter.reverbLevel, distanceRatio);
                reverbFilter.hfReference = Mathf.Lerp(nearReverbFilter.hfReference, farReverbFilter.hfReference, distanceRatio);
                reverbFilter.lfReference = Mathf.Lerp(nearReverbFilter.lfReference, farReverbFilter.lfReference, distanceRatio);
                reverbFilter.density = Mathf.Lerp(nearReverbFilter.density, farReverbFilter.density, distanceRatio);
                reverbFilter.diffusion = Mathf.Lerp(nearReverbFilter.diffusion, farReverbFilter.diffusion, distanceRatio);
            }
        }

        private void Update() {
            if (this.mCollided) {
                // The countdown runs only after impact.
                this.mDestroyTimer -= Time.deltaTime;
                if (this.mDestroyTimer <= 0f) {
                    this.remove();
                }
            }

            var position = base.gameObject.transform.position;

            // A meteor below -100 is removed whether or not it has hit anything.
            if (position.y < -100f) {
                this.remove();
            }

            // Dropping below height zero counts as ground contact even without a collider contact.
            // The mCollided guard makes the repeat calls in later frames do nothing.
            if (base.transform.position.y < 0f) {
                this.doCollision();
            }
        }

        private void remove() {
            Singleton<MeteorManager>.getInstance().remove(base.gameObject);
        }

        private void OnCollisionEnter() {
            this.doCollision();
        }

        private void doCollision() {
            if (!this.mCollided) {
                this.mCollided = true;

                Vector3 floorPosition, normal;

                // If no terrain floor is found, there is no construction check, no pinning and no
                // crater, but the hit sound below still plays.
                if (PhysicsUtil.findFloor(base.gameObject.transform.position, out floorPosition, out normal, Constants.LayerMaskTerrain)) {
                    var hitConstruction = false;
                    RaycastHit sphereCastHit;
                    int moduleBauMask = 4198400;
                    // The ray starts 20 above the floor and is cast 40 long, so it covers from 20
                    // above to 20 below the impact point.
                    var ray = new Ray(floorPosition + Vector3.up * 20f, Vector3.down);
                    RaycastHit[] hits = Physics.SphereCastAll(ray, MeteorBehaviour.SphereRadius, 20f + 20f, moduleBauMask);
                    bool nearMiss = Physics.SphereCast(ray, MeteorBehaviour.NearMissRadius, out sphereCastHit, 20f + 20f, moduleBauMask);
                    Construction closestConstruction = null;
                    float closestConstructionDistance = float.MaxValue;

                    foreach (RaycastHit hit in hits) {
                        Construction construction = Construction.find(hit.collider.transform.root.gameObject);

                        if (construction != null) {
                            // Gap between the floor point and the construction's outer radius. For
                            // example, a centre 7 away with a long radius of 6 gives 1, which is
                            // under 2 and counts as a hit. The smallest such gap wins.
                            float distanceToConstruction = (construction.getPosition() - floorPosition).magnitude - construction.getLongRadius();

                            if (distanceToConstruction < MeteorBehaviour.SphereRadius && distanceToConstruction < closestConstructionDistance) {
                                closestConstruction = construction;
                                closestConstructionDistance = distanceToConstruction;
                            }
                        }
                    }

                    if (closestConstruction != null) {
                        closestConstruction.onMeteorImpact();
                        hitConstruction = true;
                        // The meteor mesh is hidden only when it struck a construction.
                        base.gameObject.GetComponent<Renderer>().enabled = false;
                    }

                    Character.onMeteorImpact(floorPosition);
                    base.transform.position = floorPosition;
                    // Removing the Rigidbody stops physics from moving the meteor off the floor
                    // point.
                    Object.Destroy(base.GetComponent<Rigidbody>());
                    base.transform.GetChild(0).gameObject.SetActive(true);

                    foreach (ParticleSystem system in base.transform.GetChild(1).gameObject.GetComponentsInChildren<ParticleSystem>()) {
                        // Turning off emission stops new particles; particles already emitted run
                        // out on their own.
                        system.enableEmission = false;
                    }

                    // A crater appears only for a clear miss: no construction hit, nothing within
                    // the near-miss radius, and a floor lower than 0.5.
                    if (!hitConstruction && !nearMiss && floorPosition.y < 0.5f) {
                        var meteorCrater = PlanetManager.getCurrentPlanet().getDefinition().MeteorCrater;

                        if (meteorCrater != null) {
                            var meteorCraterInstance = Object.Instantiate<GameObject>(meteorCrater);

                            meteorCraterInstance.transform.position = floorPosition;
                            meteorCraterInstance.transform.up = normal;
                            // Passing true keeps the crater's world position and its alignment to
                            // the surface normal.
                            meteorCraterInstance.transform.SetParent(base.transform, true);
                        }
                    }
                }

                this.mAudioSource.Stop();

                var sound = SoundList.getInstance().MeteorHit;
                // The filters are set again for the hit sound at the camera's current distance,
                // before it plays once without looping.
                this.applyFilterParameters(sound);

                this.mAudioSource.play(sound, false, Singleton<Profile>.getInstance().getSfxVolumeNormalized(), -1);
            }
        }

        public void laserHit(Module module, float timeStep) {
            if (!this.mCollided) {
                // For example, with a timeStep of 0.1 each call removes 0.75, so the 14th call
                // takes the integrity from 10 to zero or below.
                this.mIntegrity -= timeStep * 7.5f;

                if (this.mIntegrity <= 0f) {
                    this.remove();
                    // After the meteor is removed, the module's target is cleared.
                    module.setTargetMeteor(null);
                }
            }
        }
    }
}

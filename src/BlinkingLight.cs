/*
 * Places a coloured light prefab under a parent object and pulses its intensity each update. Phase
 * advances at 2 radians per second, so one cycle lasts pi seconds. Sine times 8, clamped to 0..2,
 * keeps the light dark for half the cycle and at full brightness once the sine reaches 0.25.
 */
using UnityEngine;


namespace Planetbase
{
    public class BlinkingLight
    {
        private float mTime = 0.0f;
        private GameObject mObject;
        private Light mLightComponent;

        public BlinkingLight(Vector3 localPosition, Color color, GameObject parent)
        {
            mObject = GameObject.Instantiate(ResourceList.getInstance().PrefabBlinkingLight);
            mObject.transform.parent = parent.transform;
            mObject.transform.localPosition = localPosition;
            mObject.name = "BlinkingLight";
            mLightComponent = mObject.GetComponent<Light>();
            mLightComponent.color = color;
        }

        public void update(float timeStep)
        {
            mTime = (mTime + timeStep * 2.0f) % (Mathf.PI * 2.0f);
            mLightComponent.intensity = Mathf.Clamp(Mathf.Sin(mTime) * 8.0f, 0.0f, 2.0f);
        }

        public void destroy()
        {
            GameObject.Destroy(mObject);
        }
    }
}
// EOF

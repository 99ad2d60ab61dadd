/*
 * Plays a 14-second milestone fly-over with the milestone name and text as captions. From 1 s to
 * 13 s the game is paused, building tops are forced on, and the camera is held on a fixed
 * viewpoint looking at a target. Outside that window the camera returns to where it was when the
 * cinematic was created. Fade peaks at exactly 1 s and 13 s cover both camera cuts.
 */
using UnityEngine;

namespace Planetbase
{
    /// <summary>
    /// Looks at a construction milestone.
    /// </summary>
    public class MilestoneCinemetic : Cinematic
    {
        private const float TotalTime = 14.0f;

        private bool mRenderTopsState;
        private bool mRestoredTops;
        private float mTime;
        private Milestone mMilestone;
        private SimpleTransform mOriginalTransform;
        private Vector3 mTargetPosition;

        /// <summary>
        /// Constructor.
        /// </summary>
        public MilestoneCinemetic(Milestone milestone, bool renderTopsState)
        {
            mFirstUpdate = true;
            mMilestone = milestone;
            mRenderTopsState = renderTopsState;
            mOriginalTransform = new SimpleTransform(CameraManager.getInstance().getTransform());
            // The default target is 10 above the average construction position. It is replaced by
            // the focus module's position only when the milestone names a module type and a module
            // of that type is found.
            mTargetPosition = Construction.getAveragePosition() + Vector3.up * 10.0f;

            //try to look at the particular module for a more interesting camera angle.
            ModuleType moduleType = milestone.getFocusModuleType();
            if(moduleType != null)
            {
                Module module = Module.findOfType(moduleType);
                if(module != null)
                {
                    mTargetPosition = module.getPosition() + Vector3.up * 10.0f;
                }
            }
        }

        private bool mFirstUpdate;
        
        public override void update(float timeStep)
        {
            // The timeline is: 0–1 s at the original view, 1–13 s on the fly-over view, then back
            // to the original view until the end.
            if(mTime >= 1.0f && mTime < 13.0f)
            {
                if(mFirstUpdate)
                {
                    TimeManager.getInstance().pause();
                    Construction.setRenderTops(true, true);
                    mFirstUpdate = false;
                }

                //position for the camera
                Transform transform = CameraManager.getInstance().getTransform();
                Vector3 cameraPosition = mTargetPosition + new Vector3(70.0f, 20.0f, 70.0f);

                //look at target position
                Vector3 direction;
                float distance;
                direction = (mTargetPosition - cameraPosition).normalized;
                distance = (mTargetPosition - cameraPosition).magnitude;
                // If anything lies between the camera and the target, the camera moves to the
                // mirrored spot (-70, 20, 70). That spot is not checked again.
                if(Physics.Raycast(new Ray(cameraPosition, direction), distance))
                {
                    cameraPosition = mTargetPosition + new Vector3(-70.0f, 20.0f, 70.0f);
                }
                transform.position = cameraPosition;
                transform.LookAt(mTargetPosition);
            }
            else
            {
                CameraManager.getInstance().setCameraTransform(mOriginalTransform);
            }

            mTime += timeStep;

            //1s before cinematic end, unpause and restore the tops rendering
            if(mTime > 13.0f && !mRestoredTops)
            {
                TimeManager.getInstance().unpause();
                Construction.setRenderTops(mRenderTopsState, true);
                mRestoredTops = true;
            }

            if(mTime > TotalTime)
            {
                onEnd();
            }
        }

        public override string getText()
        {
            return mMilestone.getName();
        }

        public override string getSubText()
        {
            return mMilestone.getText();
        }

        public override float getBlackBars()
        {
            return (mTime > 1.0f && mTime < 13.0f) ? 1.0f : 0.0f;
        }
        
        public override float getFade()
        {
            if(mTime < 2.0f)
            {
                // For example, the fade is 0 at t=0, 0.5 at t=0.5, 1 at t=1 and 0 again at t=2.
                // The branch below mirrors this around 13 s.
                return 1.0f - Mathf.Abs(1.0f - mTime);
            }
            else if(mTime > 12.0f)
            {
                return 1.0f - Mathf.Abs(13.0f - mTime);
            }
            return 0.0f;
        }

        private void onEnd()
        {
            CameraManager.getInstance().setCinematic(null);
        }
    }
}

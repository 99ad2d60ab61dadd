/*
 * Moves the camera through the opening descent, trailing and closing in on the colony ship while
 * keeping above the ground and facing it. Once the ship reports it is done, the camera waits,
 * turns toward the landed ship, drops the black bars over one second and then clears itself from
 * the camera manager.
 */
using UnityEngine;

namespace Planetbase
{
    /// <summary>
    /// Moves the camera down from the large ship,
    /// like it is the colony ship descending to the surface.
    /// </summary>
    public class IntroCinemetic : Cinematic
    {
        private float mTime;
        private ColonyShip mColonyShip;
        private float mWaitTime = 2.0f;
        private float mBlackBars = 1.0f;

        public IntroCinemetic(ColonyShip colonyShip)
        {
            mColonyShip = colonyShip;
        }

        public override float getBlackBars()
        {
            return mBlackBars;
        }
        
        public override void update(float timeStep)
        {
            Vector3 cameraPosition = mColonyShip.getPosition();
            // Height starts 8 below the ship and rises 4 per second up to the cap of 15, so from
            // 3.75 s the camera sits 7 above it.
            cameraPosition.y += -8.0f + Mathf.Clamp(mTime * 4.0f, 0.0f, 15.0f);
            // The distance along the ship's flat heading shrinks at the same rate, from 70 to 45,
            // which it reaches at 6.25 s.
            cameraPosition += MathUtil.flatDirection(mColonyShip.getDirection()) * (70.0f - Mathf.Clamp(mTime * 4.0f, 0.0f, 25.0f));

            Vector3 hitPosition;
            PhysicsUtil.findFloor(cameraPosition, out hitPosition, Constants.LayerMaskTerrain);

            // Keeps the camera at least 18 above the floor found under it, even if that overrides
            // the height set above.
            float minHeight = hitPosition.y + 18.0f;
            if(cameraPosition.y < minHeight)
            {
                cameraPosition.y = minHeight;
            }

            Transform transform = CameraManager.getInstance().getTransform();
            transform.position = cameraPosition;
            transform.LookAt(mColonyShip.getPosition());
            if(mColonyShip.isDone())
            {
                if(mWaitTime > 0.0f)
                {
                    mWaitTime -= timeStep;
                }
                else
                {
                    //at the beginning of the last second do a look at of the crashed colony ship
                    if(mBlackBars == 1.0f)
                    {
                        //look towards the colony ship after it has come to a crash landing
                        CameraManager.getInstance().lookAtColonyShip(Ship.getFirstOfType<ColonyShip>(), 1.5f);
                    }

                    // The exact 1.0 check above only passes on the first frame of this phase, so
                    // the look-at is requested once before the bars shrink to zero.
                    mBlackBars -= timeStep;
                    if(mBlackBars < 0.0f)
                    {
                        mBlackBars = 0.0f;
                        onEnd();
                    }
                }
            }

            mTime += timeStep;
        }

        public override float getFade()
        {
            if(mTime < 1.0f)
            {
                return 1.0f - mTime;
            }
            return 0.0f;
        }

        private void onEnd()
        {
            CameraManager.getInstance().setCinematic(null);
        }
    }
}

/*
 * Plays a timed close-up of one selected object: either a chase view behind a colonist or a
 * player-steered look around from a building's own camera. The camera's starting transform is
 * saved on creation and held outside the active window, and fades cover the switches. fixedUpdate
 * advances the clock, calls the character or module updater, and on ending clears the camera
 * manager's cinematic. The timeline has no end until finish shortens it.
 */
using UnityEngine;

namespace Planetbase
{
	public class CloseCameraCinematic : Cinematic
	{
		public CloseCameraCinematic(Selectable selectable, bool renderTopsState)
		{
			mSelectable = selectable;
			mRenderTopsState = renderTopsState;

			mOriginalTransform = new SimpleTransform(CameraManager.getInstance().getTransform());

			Selection.clear();
			CameraManager.getInstance().setNearClipPlane(0.2f);
		}

		public override void fixedUpdate(float timeStep)
		{
			Character character = mSelectable as Character;
			Module module = mSelectable as Module;
			// The active window runs from 1 s to one second before the end; outside it the
			// original camera is held.
			if (mTime >= 1.0f && mTime < mTotalTime - 1.0f)
			{
				// Tops are forced on once at the start of the close-up; the state passed to the
				// constructor is put back once the final second begins.
				if (mFirstUpdate)
				{
					Construction.setRenderTops(true, true);
				}

				if (character != null)
				{
					updateCharacter(character, timeStep);
				}
				else if (module != null)
				{
					updateModule(module, timeStep);
				}
			
				if (mFirstUpdate)
				{
					mFirstUpdate = false;
				}
			}
			else
			{
				CameraManager.getInstance().resetSettings();
				CameraManager.getInstance().setCameraTransform(mOriginalTransform);
			}

			if (mTime > mTotalTime - 1.0f && !mRestoredTops)
			{
				Construction.setRenderTops(mRenderTopsState, true);
				mRestoredTops = true;
			}
		
			mTime += timeStep;
			if (mTime > mTotalTime)
			{
				onEnd();
			}
		}

		public void updateCharacter(Character character, float timeStep)
		{
			Transform cameraTransform = CameraManager.getInstance().getTransform();
			Transform transform = character.getTransform();
		
			float heading, lean;
			Vector3 toCameraVector;

			// center the camera on the character, keeping in mind its relative rotation
			Vector3 relativeHeadingEuler = character.getRotation().eulerAngles;
			heading = relativeHeadingEuler.y;
			// Lean follows how far the heading turned since the last step, scaled by a quarter and
			// clamped to ±0.5, so the camera swings sideways on turns: a 1 degree turn gives 0.25,
			// and a 4 degree turn gives 1, which is clamped to 0.5.
			lean = Mathf.Clamp((mLastRotation - heading) * 0.25f, -0.5f, 0.5f);
			// The target sits at the character's height, 0.7 behind it, and shifted along its
			// right by the lean.
			Vector3 finalPosition = transform.position + Vector3.up * character.getHeight() - transform.forward * 0.7f + lean * transform.right;
			if (mFirstUpdate)
			{
				// The first active step snaps to the target so the close-up doesn't slide in from
				// the original view.
				cameraTransform.position = finalPosition;
				cameraTransform.rotation = transform.rotation;
				mLastRotation = heading;
			}
			// Each step closes 10% of the remaining gap, which eases the follow.
			cameraTransform.position = Vector3.Lerp(cameraTransform.position, finalPosition, 0.1f);

			toCameraVector = (transform.position + Vector3.up * character.getHeight() * 0.85f - cameraTransform.position).normalized;

			// Aims at 85% of the character's height, turning at most 120 degrees per second.
			cameraTransform.rotation = Quaternion.RotateTowards(cameraTransform.rotation, Quaternion.LookRotation(toCameraVector), timeStep * (120.0f));
			mLastRotation = heading;
		}

		public void updateModule(Module module, float timeStep)
		{
			GameObject cameraGameObject = module.getModuleCamera();
			if (cameraGameObject != null)
			{
				float angle = 0.75f;

				// mouse controls
				if (Input.mousePosition.x < 10.0f)
				{
					mRotationAngle.y -= angle;
				}
				else if (Input.mousePosition.x > Screen.width - 10.0f)
				{
					mRotationAngle.y += angle;
				}
				else if (Input.mousePosition.y < 10.0f)
				{
					mRotationAngle.x += angle;
				}
				else if (Input.mousePosition.y > Screen.height - 10.0f)
				{
					mRotationAngle.x -= angle;
				}
			
				// keyboard controls
				mRotationAngle.y += Mathf.Clamp(Input.GetAxisRaw("Horizontal"), -angle, angle);
				mRotationAngle.x -= Mathf.Clamp(Input.GetAxisRaw("Vertical"), -angle, angle);

				// Both angles stay within ±30 degrees of the module camera's own orientation.
				mRotationAngle.x = Mathf.Clamp(mRotationAngle.x, -30.0f, 30.0f);
				mRotationAngle.y = Mathf.Clamp(mRotationAngle.y, -30.0f, 30.0f);

				updateModuleRotation(module, timeStep);
				// Nearby wall pieces are hidden on every step; onEnd shows them again.
				setNearWallComponentsActive(module, false);
			}
		}

		void setNearWallComponentsActive(Module module, bool active)
		{
			GameObject cameraGameObject = module.getModuleCamera();
			if (cameraGameObject != null)
			{
				for (int i = 0; i < module.getComponentCount(); ++i)
				{
					ConstructionComponent component = module.getComponent(i);
					if (component.hasFlag(ComponentType.FlagWallComponent))
					{
						if (component.getGameObject().activeSelf != active)
						{
							// Only components within 4 units of the module camera are toggled.
							if ((component.getPosition() - cameraGameObject.transform.position).magnitude < 4.0f)
							{
								component.getGameObject().SetActive(active);
							}
						}
					}
				}
			}
		}

		void updateModuleRotation(Module module, float timeStep)
		{
			Transform transform = CameraManager.getInstance().getTransform();
			GameObject cameraGameObject = module.getModuleCamera();

			// Each step starts again from the module camera's pose so the offsets don't pile up;
			// yaw turns around world up, then pitch turns around the camera's own axis.
			transform.position = cameraGameObject.transform.position;
			transform.rotation = cameraGameObject.transform.rotation;

			transform.Rotate(new Vector3(0.0f, mRotationAngle.y, 0.0f), Space.World);
			transform.Rotate(new Vector3(mRotationAngle.x, 0.0f, 0.0f), Space.Self);
		}

		public void finish()
		{
			// Leaves at most 2 s so the closing fade still plays; a later call can never push the
			// end further out.
			mTotalTime = Mathf.Min(mTime + 2.0f, mTotalTime);
		}

		public override string getText()
		{
			return mSelectable.getName();
		}

		public override string getSubText()
		{
			return mSelectable.getDescription();
		}

		public override float getBlackBars()
		{
			return (mTime > 1.0f && mTime < mTotalTime - 1.0f ? 1.0f : 0.0f);
		}

		public override float getFade()
		{
			// Fade rises from 0 to 1 over the first second and falls back to 0 by 2 s, peaking at
			// 1 s when the view switches; at 0.5 s it is 0.5. The end mirrors this, peaking at
			// mTotalTime - 1 when the original view returns.
			if (mTime < 2.0f)
			{
				return 1.0f - Mathf.Abs(1.0f - mTime);
			}
			if (mTime > mTotalTime - 2.0f)
			{
				return 1.0f - Mathf.Abs(mTotalTime - 1.0f - mTime);
			}

			return 0.0f;
		}

		void onEnd()
		{
			Module module = mSelectable as Module;
			if (module != null)
			{
				setNearWallComponentsActive(module, true);
			}
		
			// Hands the camera back by clearing the manager's cinematic.
			CameraManager.getInstance().setCinematic(null);
		}

		public Selectable getSelectable()
		{
			return mSelectable;
		}

		float mTime = 0.0f;
		Selectable mSelectable;
		SimpleTransform mTargetTransform;
		SimpleTransform mOriginalTransform;
		float mLastRotation;
		Vector2 mRotationAngle = Vector2.zero;
		/// <summary>
		/// Stays at float.MaxValue until finish is called, so mTime never exceeds it before then.
		/// </summary>
		float mTotalTime = float.MaxValue;
		bool mFirstUpdate = true;
		bool mRenderTopsState = false;
		bool mRestoredTops = false;
	}
}

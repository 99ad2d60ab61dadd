/*
 * Component that only exposes animation clips assigned in the Unity inspector.
 */
using UnityEngine;

namespace Planetbase
{
	public class AnimationList : MonoBehaviour
	{
		public AnimationClip[] Animations;
	}
}

/*
 * Holds one animation request: an animation type, a playback speed and up to two props. The props
 * array is null, one slot or two slots, depending on which props are not CharacterProp.Count.
 */
namespace Planetbase
{
    // Animation played by a character, with its speed and optional props.
    public class CharacterAnimation
    {
        public enum PlayMode
        {
            Immediate = 0,
            CrossFade = 1
        }

        public CharacterAnimation(CharacterAnimationType animationType, float speed = 1.0f)
        {
            init(animationType, speed);
        }

        /// <summary>
        /// This constructor never calls init, so the speed stays at the field default of 1.0.
        /// </summary>
        public CharacterAnimation(CharacterAnimationType animationType, CharacterProp prop1, CharacterProp prop2 = CharacterProp.Count)
        {
            mAnimationType = animationType;
            // Count marks "no prop". A real second prop always gives two slots, even when the
            // first is Count. For example, (Build, Count, Welder) gives [Count, Welder]. If both
            // props are Count, mProps stays null.
            if (prop2 != CharacterProp.Count)
            {
                mProps = new CharacterProp[2];
                mProps[0] = prop1;
                mProps[1] = prop2;
            }
            else if (prop1 != CharacterProp.Count)
            {
                mProps = new CharacterProp[1];
                mProps[0] = prop1;
            }
        }

        private void init(CharacterAnimationType animationType, float speed = 1.0f)
        {
            mAnimationType = animationType;
            mSpeed = speed;
        }

        public CharacterProp[] getProps()
        {
            return mProps;
        }

        public float getSpeed()
        {
            return mSpeed;
        }

        public void setSpeed(float speed)
        {
            mSpeed = speed;
        }

        public CharacterAnimationType getAnimationType()
        {
            return mAnimationType;
        }

        private CharacterAnimationType mAnimationType;
        private CharacterProp[] mProps;
        private float mSpeed = 1.0f;
    }
}

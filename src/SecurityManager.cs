/*
 * Keeps the colony's alert level: entering any alert calls Character.onAlert and starts a looping
 * alarm, returning to no alert fades that alarm out, and outdoor work is allowed only while there
 * is no alert.
 */
using UnityEngine;

namespace Planetbase
{
    public class SecurityManager : Singleton<SecurityManager>
    {
        private const int CombatantFlag = Specialization.FlagSecurity;

        /// <summary>
        /// -1 means no alarm is playing; checking it keeps repeated alerts from starting a second
        /// loop.
        /// </summary>
        private int mAlertSoundId = AudioSlot.InvalidId;
        private AlertState mAlertState;

        public void setAlertState(AlertState alertState)
        {
            mAlertState = alertState;

            if (mAlertState == AlertState.NoAlert)
            {
                if (mAlertSoundId != AudioSlot.InvalidId)
                {
                    AudioPlayer.getInstance().fadeSound(mAlertSoundId);
                    mAlertSoundId = AudioSlot.InvalidId;
                }
            }
            else
            {
                Character.onAlert();
                if (mAlertSoundId == AudioSlot.InvalidId)
                {
                    mAlertSoundId = AudioPlayer.getInstance().playLoop(SoundList.getInstance().RedAlert, null);
                }
            }
        }
        
        public AlertState getAlertState() { return mAlertState; }
        public bool isGoingOutsideAllowed() { return mAlertState == AlertState.NoAlert; }

        public bool isSpecializationOnAlert(Specialization specialization)
        {
            return mAlertState != AlertState.NoAlert && (specialization == TypeList<Specialization, SpecializationList>.find<Medic>() || specialization == TypeList<Specialization, SpecializationList>.find<Guard>());
        }

        /// <summary>
        /// During a red alert every specialization fights and none flee; otherwise CombatantFlag
        /// alone decides both.
        /// </summary>
        public bool isSpecializationCombating(Specialization specialization) { return mAlertState == AlertState.RedAlert || specialization.hasFlag(CombatantFlag); }
        public bool isSpecializationFleeing(Specialization specialization) { return mAlertState != AlertState.RedAlert && !specialization.hasFlag(CombatantFlag); }
    }
}

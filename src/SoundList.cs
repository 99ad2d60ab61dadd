/*
 * Holds every in-game sound and music definition, assigned on a prefab and reached through
 * getInstance. The first call loads the prefab if no instance has registered itself yet. After
 * that, code reads named fields directly or looks up module and component sounds by matching enum
 * names against type class names. The priority constants feed AudioPlayer's slot replacement,
 * where lower numbers are more important.
 */
using System;
using UnityEngine;

namespace Planetbase
{
    public class SoundList : MonoBehaviour
    {
        /// <summary>
        /// Zero is the most important Unity priority, and AudioPlayer replaces a slot only with a
        /// strictly lower number. So music, UI and ambient sounds are never evicted by module
        /// sounds at 140 or 150, while a module sound at 140 can evict one at 150.
        /// </summary>
        public const int MusicPriority = 0;
        public const int UiPriority = 0;
        public const int AmbientPriority = 0;
        public const int ModulePriority = 140;
        public const int ModuleAmbientPriority = 150;

        [Header("UI Sounds")]
        public BasicSoundDefinition ButtonClickInfo;
        public BasicSoundDefinition ButtonClickWrong;
        public BasicSoundDefinition ButtonClickToggle;
        public BasicSoundDefinition Message;
        public BasicSoundDefinition MessageAlert;
        public BasicSoundDefinition MessagePowerDown;
        public BasicSoundDefinition RoofsOn;
        public BasicSoundDefinition RoofsOff;
        public BasicSoundDefinition GridEnable;
        public BasicSoundDefinition GridDisable;
        public BasicSoundDefinition RedAlert;

        [Header("In game Sounds")]
        public GameSoundDefinition ConstructionRecycle;
        public GameSoundDefinition ConstructionDisable;
        public GameSoundDefinition ConstructionEnable;
        public GameSoundDefinition ConstructionLock;
        public GameSoundDefinition ConstructionUnlock;
        public GameSoundDefinition ConstructionSelect;
        public GameSoundDefinition ShipDoor;
        public GameSoundDefinition ShipEngineLanding;
        public GameSoundDefinition ShipEngineTakeOff;
        public GameSoundDefinition ShipAirRelease;
        public GameSoundDefinition ShipIdle;
        public GameSoundDefinition CharacterPunch;
        public GameSoundDefinition CharacterFire;
        public GameSoundDefinition CharacterFleeMale;
        public GameSoundDefinition CharacterFleeFemale;
        public GameSoundDefinition HumanInteriorMaleDeath;
        public GameSoundDefinition HumanInteriorFemaleDeath;
        public GameSoundDefinition HumanExteriorMaleDeath;
        public GameSoundDefinition HumanExteriorFemaleDeath;
        public GameSoundDefinition ConstructionProcess;
        public GameSoundDefinition ConstructionPlace;
        public GameSoundDefinition ConnectionPlace;
        public GameSoundDefinition ComponentPlace;
        public GameSoundDefinition AirlockOpen;
        public GameSoundDefinition AirlockClose;
        public GameSoundDefinition ConstructionRepair;
        public GameSoundDefinition Sparks;
        public GameSoundDefinition Laser;

        [Header("Structures")]
        public ModuleSoundDefinition[] Modules;
        public ComponentSoundDefinition[] Components;

        [Header("Environment")]
        public AmbientSoundDefinition Ambient;
        public AmbientSoundDefinition AmbientSansdtorm;
        public AmbientSoundDefinition AmbientSolarFlare;
        public MeteorSoundDefinition MeteorFly;
        public MeteorSoundDefinition MeteorHit;

        [Header("Music")]
        public MusicDefinition Game;
        public MusicDefinition Tension;

        private static SoundList mInstance;

        /// <summary>
        /// The instance registers itself on construction, so getInstance returns whichever one was
        /// constructed last.
        /// </summary>
        public SoundList()
        {
            mInstance = this;
        }

        public static SoundList getInstance()
        {
            if (mInstance == null)
            {
                // Reached only when nothing has registered yet; takes the SoundList component from
                // the loaded prefab.
                mInstance = ResourceUtil.loadPrefab("Prefabs/Misc/PrefabSoundList").GetComponent<SoundList>();
            }
            return mInstance;
        }

        public ModuleSoundDefinition getModuleSound(ModuleType moduleType, ModuleAction action)
        {
            // Linear search where the first entry wins if its enum name appears inside the module
            // type's class name and its action matches. For example, an entry named ControlCenter
            // matches ModuleTypeControlCenter. Because this is a substring test, array order
            // decides between entries whose names overlap. Returns null when nothing matches.
            for (int i = Modules.Length, j = 0; j < i; ++j)
            {
                string name = Modules[j].Module.ToString();
                if (moduleType.GetType().Name.Contains(name) && Modules[j].ModuleAction == action)
                {
                    return Modules[j];
                }
            }
            return null;
        }

        public ComponentSoundDefinition getComponentSound(ComponentType componentType)
        {
            // Same substring match as getModuleSound, but without an action. The first match in
            // array order wins, and null is returned otherwise.
            for (int i = Components.Length, j = 0; j < i; ++j)
            {
                string name = Components[j].Component.ToString();
                if (componentType.GetType().Name.Contains(name))
                {
                    return Components[j];
                }
            }

            return null;
        }
    }
}

/*
 * Defines the farm dome module type: the crop pads and trees it can hold, its power draw and
 * sizes, its cross layout, its resource positions for each size and its base costs. Size 4 is
 * unlocked by TechFarmDome, and an oxygen generator is required.
 */
using UnityEngine;

namespace Planetbase
{
	public class ModuleTypeBioDome : ModuleType
	{
		public ModuleTypeBioDome()
		{
			// Lists every component placeable in this dome; GmTomatoPad and GmOnionPad here are
			// the pads AchievementGeneticEngineer looks for.
			mComponentTypes = new ComponentType[]
			{
				TypeList<ComponentType, ComponentTypeList>.find<PeaPad>(),
				TypeList<ComponentType, ComponentTypeList>.find<RicePad>(),
				TypeList<ComponentType, ComponentTypeList>.find<PotatoPad>(),
				TypeList<ComponentType, ComponentTypeList>.find<WheatPad>(),
				TypeList<ComponentType, ComponentTypeList>.find<MaizePad>(),
				TypeList<ComponentType, ComponentTypeList>.find<TomatoPad>(),
				TypeList<ComponentType, ComponentTypeList>.find<LettucePad>(),
				TypeList<ComponentType, ComponentTypeList>.find<OnionPad>(),
				TypeList<ComponentType, ComponentTypeList>.find<RadishPad>(),
				TypeList<ComponentType, ComponentTypeList>.find<MushroomPad>(),
				TypeList<ComponentType, ComponentTypeList>.find<MedicinalPad>(),
				TypeList<ComponentType, ComponentTypeList>.find<PineTree>(),
				TypeList<ComponentType, ComponentTypeList>.find<OakTree>(),
				TypeList<ComponentType, ComponentTypeList>.find<GmTomatoPad>(),
				TypeList<ComponentType, ComponentTypeList>.find<GmOnionPad>()
			};
			mIcon = loadIcon();
			
			mPowerGeneration = -1000;
			mMinSize = 1;
			mMaxSize = 3;
			mExtraSize = 4;
			mExtraSizeTech = TypeList<Tech, TechList>.find<TechFarmDome>();
			mFlags = 1058864;
			mLayoutType = LayoutType.Cross;
			float size2 = 2.0f;
			float space = 1.0f;
			float padBoundary = 1.25f;
			// stride is 1.25 + 2 = 3.25, and the position offsets below are built from it.
			float stride = padBoundary + size2;
			// Five slots indexed by size: index 0 is left null, and sizes 1 to 4 each get a list.
			mResourcePositions = new System.Collections.Generic.List<Vector2>[5];

            {
                System.Collections.Generic.List<Vector2> positions = new System.Collections.Generic.List<Vector2>();
                // Size 1 passes the offsets (1.25, 3.25) and (3.25, 1.25) through
                // addQuadrantPositions.
                ModuleType.addQuadrantPositions(positions, padBoundary, stride);
                ModuleType.addQuadrantPositions(positions, stride, padBoundary);
                mResourcePositions[1] = positions;
            }

			{
                System.Collections.Generic.List<Vector2> positions = new System.Collections.Generic.List<Vector2>();
                // Size 2 uses the offsets (3.25, 3.25), (3.25, 4.25) and (4.25, 3.25).
                ModuleType.addQuadrantPositions(positions, stride, stride);
                ModuleType.addQuadrantPositions(positions, stride, stride + space);
                ModuleType.addQuadrantPositions(positions, stride + space, stride);
                mResourcePositions[2] = positions;
			}

            // stride2 is 3.25 + 2 + 0.1 = 5.35, the outer offset for sizes 3 and 4.
            float stride2 = stride + size2 + 0.1f;

            {
                System.Collections.Generic.List<Vector2> positions = new System.Collections.Generic.List<Vector2>();
                // Size 3 uses the offsets (3.25, 5.35), (4.25, 5.35), (5.35, 3.25) and (5.35,
                // 4.25).
                ModuleType.addQuadrantPositions(positions, stride, stride2);
                ModuleType.addQuadrantPositions(positions, stride + space, stride2);
                ModuleType.addQuadrantPositions(positions, stride2, stride);
                ModuleType.addQuadrantPositions(positions, stride2, stride + space);
                mResourcePositions[3] = positions;
            }
			
			{
                System.Collections.Generic.List<Vector2> positions = new System.Collections.Generic.List<Vector2>();
                // Size 4 keeps the size 3 offsets and adds (3.25, 6.35) and (6.35, 3.25).
                ModuleType.addQuadrantPositions(positions, stride, stride2);
                ModuleType.addQuadrantPositions(positions, stride, stride2 + space);
                ModuleType.addQuadrantPositions(positions, stride + space, stride2);
                ModuleType.addQuadrantPositions(positions, stride2, stride);
                ModuleType.addQuadrantPositions(positions, stride2, stride + space);
                ModuleType.addQuadrantPositions(positions, stride2 + space, stride);
                mResourcePositions[4] = positions;
            }
            mRequiredStructure.set<ModuleTypeOxygenGenerator>();
			// One base cost for each size index from 0 through 4, so size 4 costs 10.
			mBaseCosts = new int[]
			{
				0,
				2,
				5,
				7,
				10
			};

			initStrings();
		}
	}
}

/*
 * Builds and runs a link between two modules. The constructor first decides two things: whether
 * the link is interior or exterior, and whether it is a regular corridor or path or a cable. It
 * then finds where the link meets each module's rim and merges prefab tiles into combined meshes.
 * After that it orients the object, reshapes the terrain and lays out navigation nodes. The two
 * create factories finish setup, either fresh through init or from saved XML through deserialize,
 * and a loaded built connection also runs onBuilt. onBuilt enables the nodes, blocks the exterior
 * graph along the corridor and moves floor resources inside, and destroy undoes these steps. The
 * static canLink and checkSweep methods decide whether two modules may be joined at all.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Planetbase
{
	public class Connection : Construction
	{
		/// <summary>
		/// Caps the size index: it indexes Module.ValidSizes to limit the corridor radius and
		/// clamps getSizeIndex.
		/// </summary>
		const int MaxSizeIndex = 2;
		const float FrameWidth = 0.6f;
		const float FloorHeight = 0.15f;
		/// <summary>
		/// Longest allowed gap between the two module rims, measured by canLink as the centre
		/// distance minus both radii.
		/// </summary>
		const float MaxLength = 20f;
		/// <summary>
		/// Power drawn per whole metre. getMaxPowerGeneration returns it negated, so a 7.8 m
		/// connection truncates to 7 m and gives -350.
		/// </summary>
		const int PowerConsumptionPerMeter = 50;
		/// <summary>
		/// Length of one prefab tile along local z. Tiles are scaled so that a whole number of them
		/// fills mLength exactly.
		/// </summary>
		const float ModelLength = 3.0f;

		/// <summary>
		/// Filled by addNode in a fixed order. Indices 0 and 1 are the left end nodes at module1
		/// and module2, and 2 and 3 are the left intermediates. Indices 4 to 7 are the same four on
		/// the right. setEndLockVisible relies on index and index+4 being the two end nodes on one
		/// side.
		/// </summary>
		List<NavigationNode> mNavigationNodes = new List<NavigationNode>();

		/// <summary>
		/// Straight 3D distance between the two rim points, including any height difference. It is
		/// set once in the constructor.
		/// </summary>
		float	mLength;
		float	mRadius;
		Location mLocation;
		ConnectionType mConnectionType;

		/// <summary>
		/// Index 0 sits at the module1 end and index 1 at the module2 end. These are only created
		/// for interior regular corridors and stay null otherwise.
		/// </summary>
		GameObject[] mLocks = new GameObject[2];
		GameObject[] mFrames = new GameObject[2];

		Connection(Module module1, Module module2)
		{
			ResourceList resources = ResourceList.getInstance();

			// Are we exterior?
			mLocation = module1.getLocation() != Location.Exterior && module2.getLocation() != Location.Exterior ? Location.Interior : Location.Exterior;

			// Setup.
			mLinks.Add(module1);
			// Module1 is stored first, and getModule1, getModule2 and serialize all depend on this
			// order.
			mLinks.Add(module2);
			// Chosen before the radius, because cables use a fixed 0.5 radius and ignore the
			// module sizes.
			mConnectionType = calculateConnectionType(module1, module2);
			// The smaller of the two module size indices selects the prefab set, and it is clamped
			// again below to each prefab array's length.
			int sizeIndex = Mathf.Min(module1.getSizeIndex(), module2.getSizeIndex());
			// Corridor radius is half the smallest module radius, after capping it at half of
			// ValidSizes[MaxSizeIndex]. For example, module radii 6 and 4 with the cap above 4
			// give mRadius = 2.
			float radius = Mathf.Min(Mathf.Min(module1.getRadius(), module2.getRadius()), Module.ValidSizes[MaxSizeIndex] * 0.5f);
			mRadius = mConnectionType != ConnectionType.Regular ? 0.5f : radius * 0.5f;

			// Establish links from the start.
			module1.addLink(this);
			module2.addLink(this);

			// Calculate positions.
			Vector3 position1 = module1.getPosition();
			Vector3 position2 = module2.getPosition();
			// Horizontal unit direction from module1's centre to module2's centre. It orients the
			// cable pieces and sets the terrain flatten endpoints.
			Vector3 forward = position2 - position1;
			forward.y = 0f;
			forward.Normalize();
			// Each end sits where a corridor of half-width mRadius meets the module circle, at
			// distance sqrt(R² − r²) from the centre towards the other module. For example, R = 5
			// and r = 3 put the end 4 units out.
			Vector3 pos1 = calculateConnectionPoint(module1, module2.getPosition(), mRadius);
			Vector3 pos2 = calculateConnectionPoint(module2, module1.getPosition(), mRadius);
			Vector3 dir = pos2 - pos1;
			Vector3 midPos =  (pos2 + pos1) * 0.5f;
			mLength = dir.magnitude;

			// Uses one more chunk than the whole number of tiles that fit, then shrinks every tile
			// to match. For example, length 7.5 gives 3 chunks, scale 0.833 and chunkLength 2.5,
			// while length 9 gives 4 chunks and scale 0.75.
			int chunkCount = (int)(mLength / ModelLength) + 1;
			float lengthScale = mLength / ((float)chunkCount * ModelLength);
			float chunkLength = ModelLength * lengthScale;
			float halfLength = mLength * 0.5f;

			// Build corridors.
			if (mConnectionType == ConnectionType.Regular)
			{
				// An exterior regular connection is a path: a single floor mesh with a box
				// collider, with no walls, doors or translucent shell.
				if (mLocation == Location.Exterior)
				{
					Material opaqueMaterial = ResourceList.getInstance().Materials.Path;
					GameObject[] floorCorridorPrefabs = resources.PrefabPathFloor;
					int floorPrefabIndex = Mathf.Min(sizeIndex, floorCorridorPrefabs.Length - 1);

					mModel = new GameObject();
					mModel.transform.parent = mObject.transform;
					mModel.name = "Connection Model";

					CombineInstance[] floorTiles = new CombineInstance[chunkCount];
					for (int i = 0; i < chunkCount; ++i)
					{
						// Tile centres run from -halfLength + chunkLength/2 in steps of
						// chunkLength. For length 7.5 the centres are at -2.5, 0 and 2.5.
						Vector3 tilePosition1 = new Vector3(0f, 0f, -halfLength + chunkLength * 0.5f + chunkLength * i);
						Vector3 tileScale = new Vector3(1f, 1f, lengthScale);
						floorTiles[i] = createCorridorTile(floorCorridorPrefabs[floorPrefabIndex], tilePosition1, Vector3.zero, tileScale);
					}

					mObjectFloor = createCorridorObject(floorTiles, opaqueMaterial, "DomeFloor", mModel, "PathFloor", Constants.LayerExteriorFloors);
					mObjectFloor.GetComponent<Renderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;

					BoxCollider pathCollider = mObjectFloor.AddComponent<BoxCollider>();
					// The centre is half of FloorHeight, so the box spans the floor thickness. It
					// is 2 × mRadius wide and runs the full length.
					pathCollider.center = new Vector3(0f, 0.075f, 0f);
					pathCollider.size = new Vector3(mRadius * 2f, FloorHeight, mLength);
				}
				else
				{
					// Setup model.
					int prefabIndex = Mathf.Min(sizeIndex, resources.PrefabCorridorBase.Length - 1);
					GameObject basePrefab = resources.PrefabCorridorBase[prefabIndex];
					GameObject floorPrefab = resources.PrefabCorridorFloor[prefabIndex];
					GameObject translucentPrefab = resources.PrefabCorridorTranslucent[prefabIndex];
					GameObject jointPrefab = resources.PrefabCorridorJoint[prefabIndex];
					GameObject jointBasePrefab = resources.PrefabCorridorJointBase[prefabIndex];
					GameObject framePrefab = resources.PrefabCorridorFrame[prefabIndex];
					GameObject frameBasePrefab = resources.PrefabCorridorFrameBase[prefabIndex];

					CombineInstance[] floorTiles = new CombineInstance[chunkCount];
					// The array sizes match the fill exactly. baseTiles holds chunkCount floor
					// bases, chunkCount−1 joint bases and 2 frame bases. opaqueTiles holds
					// chunkCount−1 joints and 2 frames.
					CombineInstance[] baseTiles = new CombineInstance[chunkCount * 2 + 1];
					CombineInstance[] opaqueTiles = new CombineInstance[chunkCount + 1];

					mModel = new GameObject();
					mModel.transform.parent = mObject.transform;
					mModel.name = "Connection Model";

					int iOpaque = 0;
					int iBase = 0;
					for (int i = 0; i < chunkCount; ++i)
					{
						Vector3 tilePosition1 = new Vector3(0f, 0f, -halfLength + chunkLength * 0.5f + chunkLength * i);
						Vector3 tileScale = new Vector3(1f, 1f, lengthScale);
						floorTiles[i] = createCorridorTile(floorPrefab, tilePosition1, Vector3.zero, tileScale);
						baseTiles[iBase++] = createCorridorTile(basePrefab, tilePosition1, Vector3.zero, tileScale);

						// Joints go only on the seams between tiles; skipping i = 0 leaves both
						// ends free for the frames.
						if (i > 0)
						{
							Vector3 tilePosition2 = new Vector3(0f, 0f, -halfLength + chunkLength * i);
							opaqueTiles[iOpaque++] = createCorridorTile(jointPrefab, tilePosition2, Vector3.zero, tileScale);
							baseTiles[iBase++] = createCorridorTile(jointBasePrefab, tilePosition2, Vector3.zero, tileScale);
						}
					}

					// Both frames sit FloorHeight in from the ends. The frame at the module1 end
					// is turned 180° about y so that it faces out along -z.
					Vector3 connectorRotation1 = new Vector3(0f, 180f, 0f);
					Vector3 connectorPosition1 = new Vector3(0f, 0f, -(halfLength - FloorHeight));
					Vector3 connectorPosition2 = new Vector3(0f, 0f, (halfLength - FloorHeight));
					// For cylindrical-base modules, the connector on that end moves 0.24 further
					// towards the middle of the corridor.
					if (module1.hasFlag(ModuleType.FlagCylindricalBase))
					{
						connectorPosition1.z += 0.24f;
					}
					if (module2.hasFlag(ModuleType.FlagCylindricalBase))
					{
						connectorPosition2.z -= 0.24f;
					}
					opaqueTiles[iOpaque++] = createCorridorTile(framePrefab, connectorPosition1, connectorRotation1);
					opaqueTiles[iOpaque++] = createCorridorTile(framePrefab, connectorPosition2);
					baseTiles[iBase++] = createCorridorTile(frameBasePrefab, connectorPosition1, connectorRotation1);
					baseTiles[iBase++] = createCorridorTile(frameBasePrefab, connectorPosition2);

					Material opaqueMaterial = ResourceList.getInstance().Materials.CorridorOpaque;
					Material baseMaterial = ResourceList.getInstance().Materials.CorridorBase;

					// Create opaque objects.
					mObjectFloor = createCorridorObject(floorTiles, baseMaterial, "DomeFloor", mModel, "CorridorFloor", Constants.LayerInteriorFloors);
					mObjectFloor.GetComponent<Renderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
					// The floor and base share the base material and the interior-floor layer,
					// while the joints and frames go to the construction layer.
					mObjectBase = createCorridorObject(baseTiles, baseMaterial, "DomeBase", mModel, "CorridorBase", Constants.LayerInteriorFloors);
					mObjectOpaque = createCorridorObject(opaqueTiles, opaqueMaterial, "DomeOpaque", mModel, "CorridorOpaque", Constants.LayerConstructions);

					// Setup corridor doors.
					GameObject lockPrefab = resources.PrefabCorridorDoor;
					// Locks and frames are separate instances rather than merged tiles, so
					// setEndLockVisible can toggle each end on its own.
					mLocks[0] = createCorridorObject(lockPrefab, mModel, "Untagged", connectorPosition1, connectorRotation1);
					mLocks[1] = createCorridorObject(lockPrefab, mModel, "Untagged", connectorPosition2);
					mFrames[0] = createCorridorObject(framePrefab, mModel, "Untagged", connectorPosition1, connectorRotation1);
					mFrames[1] = createCorridorObject(framePrefab, mModel, "Untagged", connectorPosition2);

					// Setup corridor floor collider.
					BoxCollider floorCollider = mObjectFloor.AddComponent<BoxCollider>();
					floorCollider.center = new Vector3(0f, 0.075f, 0f);
					floorCollider.size = new Vector3(mRadius * 2f, FloorHeight, mLength);

					// Create translucent object.
					mObjectTranslucent = createCorridorObject(translucentPrefab, mModel, "DomeTranslucent", Vector3.zero, Vector3.zero, new Vector3(1f, 1f, mLength / ModelLength));
					// The material is copied per connection so that changing its texture scale
					// leaves the shared material alone. Repeating the textures chunkCount times
					// keeps the pattern spacing in line with the tiled pieces.
					Material translucentMaterial = UnityEngine.Object.Instantiate(ResourceList.getInstance().Materials.CorridorTranslucent);
					Vector2 translucentScale = new Vector2(1f, chunkCount);
					translucentMaterial.mainTextureScale = translucentScale;
					translucentMaterial.SetTextureScale(ShaderProperty.NormalTexName, translucentScale);
					translucentMaterial.SetTextureScale(ShaderProperty.OpacityTexName, translucentScale);
					mObjectTranslucent.setMaterialRecursive(translucentMaterial, false);
					mObjectTranslucent.layer = Constants.LayerConstructions;
				}
			}
			else
			{
				// A cable still gets a model holder, so that postInit and smoothing have an mModel
				// to work on.
				mModel = new GameObject();
				mModel.transform.parent = mObject.transform;
				mModel.name = "Connection Model";

				createCable(midPos, forward, pos1, pos2);
			}

			// Calculate rotation and position.
			float height = pos2.y - pos1.y;
			// Yaw comes from Vector3.Angle, which is unsigned (0–180). It is negated when module1
			// lies at larger x. For example, dir (-3, 0, 3) gives 45°, which becomes -45°.
			Vector3 flatDir = new Vector3(dir.x, 0f, dir.z);
			float angleYaw = Vector3.Angle(new Vector3(0f, 0f, 1f), flatDir);
			// Pitch is atan2(rise, horizontal run) in degrees, negated. A rise of 1 over a run of
			// 1 gives -45°.
			float anglePitch = -Mathf.Atan2(height, flatDir.magnitude) * 180f / Mathf.PI;
			if (position1.x > position2.x)
			{
				angleYaw = -angleYaw;
			}
			mObject.transform.rotation = Quaternion.Euler(new Vector3(0f, angleYaw, 0f));
			// Only corridors and paths are tilted; cables keep yaw only because their pieces are
			// laid flat.
			if (mConnectionType == ConnectionType.Regular)
			{
				mObject.transform.rotation *= Quaternion.Euler(new Vector3(anglePitch, 0f, 0f));
			}
			mObject.transform.position = midPos;

			// Exterior links carry no oxygen value. Interior ones start at 0, and a load later
			// overwrites this in deserialize.
			mOxygenIndicator.setValue(mLocation == Location.Exterior ? Indicator.InvalidValue : 0f);

			// If connection is interior, rotate the modules to blend.
			if (mLocation == Location.Interior)
			{
				// Only interior links make modules flagged for auto-rotation turn towards this
				// connection.
				if (module1.hasFlag(ModuleType.FlagAutoRotate))
				{
					module1.autoRotate(this);
				}
				if (module2.hasFlag(ModuleType.FlagAutoRotate))
				{
					module2.autoRotate(this);
				}
			}

			module1.refreshProps();
			module2.refreshProps();

			// Modify terrain around connection.
			TerrainGenerator terrain = Singleton<TerrainGenerator>.getInstance();
			// Flattens a strip from one unit inside each end, 1.6 times the connection radius
			// wide, then clears a circle of half the length around the connection.
			terrain.flatten(pos1 + forward, pos2 - forward, getRadius() * 1.6f, 0.0f);
			terrain.clearArea(getPosition(), getLength() * 0.5f);

			// Generate points the player can walk around on.
			createNavigationNodes(module1, module2);

			// Smooth model.
			mModel.calculateSmoothMeshRecursive();
		}

		/// <summary>
		/// A new placement runs init and then postInit. The loading overload below runs deserialize
		/// instead of init.
		/// </summary>
		static public Connection create(Module module1, Module module2)
		{
			Connection connection = new Connection(module1, module2);
			connection.init();
			connection.postInit();
			return connection;
		}

		/// <summary>
		/// A loaded connection always gets onPlaced, and it gets onBuilt as well, after onPlaced,
		/// when its saved state is Built.
		/// </summary>
		static public Connection create(Module module1, Module module2, XmlNode node)
		{
			Connection connection = new Connection(module1, module2);
			connection.deserialize(node);
			connection.postInit();
			if (connection.mState == BuildableState.Built)
			{
				connection.onPlaced();
				connection.onBuilt();
			}
			else
			{
				connection.onPlaced();
			}
			return connection;
		}

		/// <summary>
		/// Cable length is measured with both ends flattened to y = 0, and the chunk count is
		/// rounded. For example, a length of 8 gives 3 chunks of 2.667, with a joint at each of the
		/// 4 points.
		/// </summary>
		void createCable(Vector3 refPosition, Vector3 refDirection, Vector3 pos1, Vector3 pos2)
		{
			// Construct cable.
			Vector3 pos1p = new Vector3(pos1.x, 0f, pos1.z);
			Vector3 pos2p = new Vector3(pos2.x, 0f, pos2.z);
			float length = (pos1p - pos2p).magnitude;
			float halfLength = 0.5f * length;
			int chunkCount = Mathf.RoundToInt(length / ModelLength);
			float chunkLength = length / (float)chunkCount;

			GameObject jointProfab = ResourceList.getInstance().PrefabCableJoint;
			CombineInstance[] cableChunks = new CombineInstance[chunkCount];
			CombineInstance[] cableJoints = new CombineInstance[chunkCount + 1];

			// Local points run along z for building the mesh. The matching world points, stepped
			// along refDirection from refPosition, give each chunk its length.
			Vector3[] points = new Vector3[chunkCount + 1];
			Vector3[] worldPoints = new Vector3[chunkCount + 1];
			for (int i = 0; i <= chunkCount; ++i)
			{
				points[i] = new Vector3(0f, 0f, -halfLength + i * chunkLength);
				worldPoints[i] = refPosition + refDirection * (-halfLength + i * chunkLength);
			}

			for (int i = 0; i < chunkCount; ++i)
			{
				cableChunks[i] = createCableChunk(ResourceList.getInstance().PrefabCable, refPosition, refDirection, points[i], points[i + 1], worldPoints[i], worldPoints[i + 1]);
			}

			for (int i = 0; i <= chunkCount; ++i)
			{
				cableJoints[i] = createCableJoint(jointProfab, refPosition, refDirection, points[i], worldPoints[i]);
			}

			Material cableMaterial = ResourceList.getInstance().Materials.Cable;
			// Cable chunks use the floor slot and cable joints use the base slot, so code that
			// reads mObjectFloor or mObjectBase also finds cables there.
			mObjectFloor = createCorridorObject(cableChunks, cableMaterial, "DomeFloor", mModel, "Cable", Constants.LayerConstructions);
			mObjectFloor.AddComponent<BoxCollider>();

			Material cableBaseMaterial = ResourceList.getInstance().Materials.Cable;
			mObjectBase = createCorridorObject(cableJoints, cableBaseMaterial, "DomeBase", mModel, "CableJoints", Constants.LayerConstructions);
		}

		/// <summary>
		/// Places one joint at a local point with its y set to 0 and no rotation.
		/// </summary>
		CombineInstance createCableJoint(GameObject prefab, Vector3 refPosition, Vector3 refDirection, Vector3 pos, Vector3 worldPos)
		{
			pos.y = 0f;
			return createCorridorTile(prefab, pos, Vector3.zero);
		}

		/// <summary>
		/// The chunk's z-scale is its world length divided by ModelLength, so a 2.667 chunk scales
		/// by 0.889. Its rotation comes from the flattened local segment.
		/// </summary>
		CombineInstance createCableChunk(GameObject prefab, Vector3 refPosition, Vector3 refDirection, Vector3 pos1, Vector3 pos2, Vector3 worldPos1, Vector3 worldPos2)
		{
			float length = (worldPos1 - worldPos2).magnitude;
			pos1.y = 0f;
			pos2.y = 0f;
			Vector3 dir = Quaternion.LookRotation(pos2 - pos1).eulerAngles;

			return createCorridorTile(prefab, (pos1 + pos2) * 0.5f, dir, new Vector3(1f, 1f, length / ModelLength));
		}

		/// <summary>
		/// Builds the object name from the id and a label. Every interior connection is labelled
		/// "Corridor", and exterior ones are "Path" or "Cable" depending on the type. Physics is
		/// then disabled on the model and the tint refreshed.
		/// </summary>
		protected override void postInit()
		{
			base.postInit();
			string locationString = "Corridor";
			if (mLocation == Location.Exterior)
			{
				if (mConnectionType == ConnectionType.Regular)
				{
					locationString = "Path";
				}
				else
				{
					locationString = "Cable";
				}
			}
			mObject.name = "Connection " + mId + " (" + locationString + ")";

			mModel.disablePhysics();
			updateTint();
		}

		/// <summary>
		/// Merges the tiles into one new mesh, merging submeshes and applying each tile's TRS
		/// matrix, under a new child object. If tiles is null, the object gets no mesh or renderer.
		/// </summary>
		GameObject createCorridorObject(CombineInstance[] tiles, Material material, string tag, GameObject parent, string name, int layer)
		{
			GameObject go = new GameObject();
			if (tag != null)
			{
				go.tag = tag;
			}
			go.transform.parent = parent.transform;
			go.name = name;
			go.layer = layer;

			if (tiles != null)
			{
				MeshFilter meshFilter = go.AddComponent<MeshFilter>();
				meshFilter.mesh = new Mesh();
				meshFilter.mesh.CombineMeshes(tiles, true, true);

				MeshRenderer meshRenderer = go.AddComponent<MeshRenderer>();
				meshRenderer.material = material;
			}

			return go;
		}

		/// <summary>
		/// The default rotation is zero. A zero scale is treated as meaning "keep the prefab's own
		/// scale". The layer is always LayerConstructions, and the name has "Prefab" removed.
		/// </summary>
		GameObject createCorridorObject(GameObject prefab, GameObject parent, string tag, Vector3 localPosition, Vector3 localRotation = new Vector3(), Vector3 localScale = new Vector3())
		{
			GameObject go = UnityEngine.Object.Instantiate(prefab);

			go.transform.parent = parent.transform;
			go.transform.localPosition = localPosition;
			go.transform.localRotation = Quaternion.Euler(localRotation);
			go.layer = Constants.LayerConstructions;
			if (localScale != new Vector3())
			{
				go.transform.localScale = localScale;
			}
			go.name = prefab.name.Replace("Prefab", String.Empty);

			if (tag != null)
			{
				go.tag = tag;
			}

			return go;
		}

		/// <summary>
		/// A zero scale becomes unit scale. The tile points at the prefab's shared mesh, and
		/// CombineMeshes copies that mesh into the result.
		/// </summary>
		CombineInstance createCorridorTile(GameObject prefab, Vector3 position, Vector3 rotation = new Vector3(), Vector3 scale = new Vector3())
		{
			CombineInstance tile = new CombineInstance();

			if (scale == new Vector3())
			{
				scale = Vector3.one;
			}

			tile.transform = Matrix4x4.TRS(position, Quaternion.Euler(rotation), scale);
			tile.mesh = prefab.GetComponent<MeshFilter>().sharedMesh;

			return tile;
		}

		/// <summary>
		/// A link is a cable in two cases: the modules have different locations and neither is an
		/// airlock, or both have the electrical-system flag. So an interior-to-exterior link
		/// through an airlock stays a regular corridor.
		/// </summary>
		ConnectionType calculateConnectionType(Module module1, Module module2)
		{
			ConnectionType connectionType = ConnectionType.Regular;
			// Modules between different locations will have a cable connection.
			if (module1.getLocation() != module2.getLocation() && !module1.hasFlag(ModuleType.FlagAirlock) && !module2.hasFlag(ModuleType.FlagAirlock))
			{
				connectionType = ConnectionType.Cable;
			}
			if (module1.hasFlag(ModuleType.FlagElectricalSystem) && module2.hasFlag(ModuleType.FlagElectricalSystem))
			{
				connectionType = ConnectionType.Cable;
			}
			return connectionType;
		}

		/// <summary>
		/// Nodes are only added when the link is interior and both left-side module lookups find a
		/// node; otherwise the list stays empty. The lanes sit 0.4 each side of the centre line,
		/// with end nodes 1 unit inside the ends and intermediate nodes 3 units inside.
		/// </summary>
		void createNavigationNodes(Module module1, Module module2)
		{
			if (getLocation() == Location.Interior)
			{
				Vector3 position = getPosition() + Vector3.up * FloorHeight;
				Vector3 right = mObject.transform.right * 0.4f;
				Vector3 forward = mObject.transform.forward;

				// Add further nodes at the ends. End nodes of connections are linked to the closest nodes in the modules,
				// on both sides, to ensure connectivity with all modules.
				Vector3 nodePos1 = position - forward * mLength * 0.5f;
				Vector3 nodePos2 = position + forward * mLength * 0.5f;
				Vector3 node1LensPos = nodePos1 + forward + right;
				Vector3 node2LensPos = nodePos2 - forward + right;
				Vector3 node1RensPos = nodePos1 + forward - right;
				Vector3 node2RensPos = nodePos2 - forward - right;

				// Each end searches its own module for the node closest to both lane positions;
				// the two results may be the same node.
				NavigationNode moduleNode1L = module1.findClosestNavigationNode(node1LensPos, null);
				NavigationNode moduleNode1R = module1.findClosestNavigationNode(node1RensPos, null);
				NavigationNode moduleNode2L = module2.findClosestNavigationNode(node2LensPos, null);
				NavigationNode moduleNode2R = module2.findClosestNavigationNode(node2RensPos, null);

				if (moduleNode1L != null && moduleNode2L != null)
				{
					// Left side nodes: end nodes and intermediate nodes.
					addNode(node1LensPos);
					addNode(node2LensPos);
					addNode(nodePos1 + forward * 3.0f + right);
					addNode(nodePos2 - forward * 3.0f + right);

					// Right side nodes: end nodes and intermediate nodes.
					addNode(node1RensPos);
					addNode(node2RensPos);
					addNode(nodePos1 + forward * 3.0f - right);
					addNode(nodePos2 - forward * 3.0f - right);

					// Link up the module nodes to the connection nodes
					NavigationNode.link(moduleNode1L, mNavigationNodes[0]);
					// When both lanes found the same module node, the right-side links are
					// skipped, so no duplicate link is made.
					NavigationNode.link(moduleNode1L, mNavigationNodes[4]);
					if (moduleNode1L != moduleNode1R && moduleNode1R != null)
					{
						NavigationNode.link(moduleNode1R, mNavigationNodes[0]);
						NavigationNode.link(moduleNode1R, mNavigationNodes[4]);
					}

					// Link up intermediate nodes across both sides
					NavigationNode.link(mNavigationNodes[2], mNavigationNodes[6]);
					NavigationNode.link(mNavigationNodes[3], mNavigationNodes[7]);

					// Link up end nodes with the same side intermediate nodes
					NavigationNode.link(mNavigationNodes[0], mNavigationNodes[2]);
					NavigationNode.link(mNavigationNodes[1], mNavigationNodes[3]);
					// The middle stretch of each lane gets a one-way link, with the lanes passed
					// in opposite orders: left 2 to 3, right 7 to 6.
					NavigationNode.linkOneWay(mNavigationNodes[2], mNavigationNodes[3]);

					NavigationNode.link(mNavigationNodes[4], mNavigationNodes[6]);
					NavigationNode.link(mNavigationNodes[5], mNavigationNodes[7]);
					NavigationNode.linkOneWay(mNavigationNodes[7], mNavigationNodes[6]);

					// Link up connection nodes to target module
					NavigationNode.link(mNavigationNodes[1], moduleNode2L);
					NavigationNode.link(mNavigationNodes[5], moduleNode2L);
					if (moduleNode2L != moduleNode2R && moduleNode2R != null)
					{
						NavigationNode.link(mNavigationNodes[1], moduleNode2R);
						NavigationNode.link(mNavigationNodes[5], moduleNode2R);
					}
				}
			}
		}

		/// <summary>
		/// Nodes start disabled and tagged with this connection; onBuilt enables them once
		/// construction finishes.
		/// </summary>
		void addNode(Vector3 position)
		{
			NavigationNode node = NavigationGraph.getInterior().addNode(position);
			node.setEnabled(false);
			node.setTag(this);
			mNavigationNodes.Add(node);
		}

		/// <summary>
		/// Returns a point on the module's rim circle, in the horizontal direction of
		/// connectionPosition, set back so that a corridor of half-width connectionRadius fits.
		/// </summary>
		static Vector3 calculateConnectionPoint(Module module, Vector3 connectionPosition, float connectionRadius)
		{
			float radius = module.getRadius();
			float length1 = Mathf.Sqrt(radius * radius - connectionRadius * connectionRadius);
			Vector3 direction = connectionPosition - module.getPosition();
			direction.y = 0f;
			direction.Normalize();
			return module.getPosition() + direction * length1;
		}

		public override bool isAwaitingBuilder()
		{
			// Waits for builders only after both linked modules are built.
			return base.isAwaitingBuilder() && getModule1().isBuilt() && getModule2().isBuilt();
		}

		public override bool isHighPriorityConstruction()
		{
			Module module1 = getModule1();
			Module module2 = getModule2();
			// Counts as high priority only when each module is either built or high priority
			// itself.
			return (module1.isHighPriorityConstruction() || module1.isBuilt()) && (module2.isHighPriorityConstruction() || module2.isBuilt());
		}

		/// <summary>
		/// Reverses onBuilt for interior links: removes the nodes, lifts the exterior blockers if
		/// the link was built, and moves resources on the floor back to Exterior, all before the
		/// base teardown.
		/// </summary>
		public override void destroy()
		{
			if (mLocation == Location.Interior)
			{
				for (int i = 0; i < mNavigationNodes.Count; ++i)
				{
					NavigationGraph.getInterior().removeMode(mNavigationNodes[i]);
				}
				if (isBuilt())
				{
					// Remove blockers from exterior navigation graph.
					setExteriorGraphBlocked(false);
				}
			}


			if (mObjectFloor != null && isBuilt() && getLocation() == Location.Interior)
			{
				Collider colliderFloor = mObjectFloor.GetComponent<Collider>();
				Resource.setResourcesLocation(colliderFloor, Location.Exterior);
			}

			base.destroy();
		}

		public override void serialize(XmlNode parent, string name)
		{
			base.serialize(parent, name);

			// Reads the node that base.serialize just appended as the parent's last child.
			XmlNode node = parent.LastChild;

			XmlNode nodeLinks = Serialization.createNode(node, "links", null);
			// Writes one id per link in list order, so module1's id comes first.
			foreach (Construction linked in mLinks)
			{
				Serialization.serializeInt(nodeLinks, "id", linked.getId());
			}
		}

		public override Location getLocation()
		{
			return mLocation;
		}

		public override void deserialize(XmlNode node)
		{
			base.deserialize(node);
			// Overwrites the oxygen value the constructor set, using the saved "oxygen" element.
			mOxygenIndicator.setValue(Serialization.deserializeFloat(node["oxygen"]));
		}
		public override string getName()
		{
			return StringList.get("connection");
		}
		public override string getSubtitle()
		{
			// The string key comes from the clamped size index, for example size_1.
			return StringList.get("size_" + getSizeIndex());
		}
		public override bool isLinkable()
		{
			return false;
		}
		public override Texture2D getIcon()
		{
			return ResourceList.getInstance().Icons.Connection;
		}
		public override int getPowerGeneration()
		{
			return getMaxPowerGeneration();
		}
		public override int getMaxPowerGeneration()
		{
			return -(PowerConsumptionPerMeter * (int)mLength);
		}
		public float getLength()
		{
			return mLength;
		}
		public override float getLongRadius()
		{
			return mLength * 0.5f;
		}

		/// <summary>
		/// Interior links repair within half their length plus 1; exterior links repair within
		/// their radius.
		/// </summary>
		public override float getRepairRadius()
		{
			if (getLocation() == Location.Interior)
			{
				return getLongRadius() + 1f;
			}
			else
			{
				return getRadius();
			}
		}

		public Module getModule1()
		{
			// Returns null when the first link is missing or is not a Module.
			if (mLinks.Count >= 1 && mLinks[0] is Module)
			{
				return mLinks[0] as Module;
			}
			return null;
		}

		public Module getModule2()
		{
			if (mLinks.Count >= 2 && mLinks[1] is Module)
			{
				return mLinks[1] as Module;
			}
			return null;
		}

		/// <summary>
		/// Projects the point onto the axis. If the projection lies between the ends, the result is
		/// the perpendicular distance; otherwise it is the distance to the nearer end. For length
		/// 10, a dot of 4 uses the axis point 4 units from the first end.
		/// </summary>
		public override float distanceTo(Vector3 position)
		{
			Vector3 forward = mObject.transform.forward;
			Vector3 position1 = mObject.transform.position - mObject.transform.forward * mLength * 0.5f;
			Vector3 position2 = mObject.transform.position + mObject.transform.forward * mLength * 0.5f;

			float dot = Vector3.Dot(position - position1, forward);
			if (dot > 0f && dot < mLength)
			{
				Vector3 segment = position1 + (forward * dot) - position;
				return segment.magnitude;
			}
			else
			{
				return Mathf.Min((position1 - position).magnitude, (position2 - position).magnitude);
			}
		}

		/// <summary>
		/// Spreads count + 1 evenly spaced samples, ends included, with radius 1.5 × getRadius().
		/// For length 7.6, count is 9, giving 10 points about 0.84 apart. Removal reuses the same
		/// positions and radius, so the transform and mLength must be unchanged between the two
		/// calls.
		/// </summary>
		void setExteriorGraphBlocked(bool blocked)
		{
			NavigationGraph exteriorGraph = NavigationGraph.getExterior();
			Vector3 direction = mObject.transform.forward;
			Vector3 firstPoint = getPosition() - direction * 0.5f * mLength;
			int count = 2 + (int)mLength;
			for (int i = 0; i <= count; ++i)
			{
				float ratio = i / (float)count;
				Vector3 position = firstPoint + direction * ratio * mLength;
				if (blocked)
				{
					exteriorGraph.addBlocker(position, getRadius() * 1.5f);
				}
				else
				{
					exteriorGraph.removeBlocker(position, getRadius() * 1.5f);
				}
			}
		}

		public override void onBuilt()
		{
			base.onBuilt();
			// The interior steps run in order: block the exterior graph, open the nodes, show
			// locks by state, then remove the modules' geometry for this link.
			if (mLocation == Location.Interior)
			{
				setExteriorGraphBlocked(true);

				for (int i = 0; i < mNavigationNodes.Count; ++i)
				{
					mNavigationNodes[i].setEnabled(true);
				}

				updateLockVisibility();
				getModule1().removeGeometry(this);
				getModule2().removeGeometry(this);
			}
			// The power description is set for every connection, using its negative, length-based
			// generation.
			initPowerDescription(getPowerGeneration());

			if (getLocation() == Location.Interior)
			{
				if (mObjectFloor != null)
				{
					Collider colliderFloor = mObjectFloor.GetComponent<Collider>();
					Resource.setResourcesLocation(colliderFloor, Location.Interior);
				}
			}
		}

		public override float getHeight()
		{
			if (getLocation() == Location.Exterior)
			{
				return getRadius() + 0.5f;
			}

			return getRadius() + 1.5f;
		}
		/// <summary>
		/// Half a cylinder, π r² L / 2. For example, r = 2 and L = 10 give about 62.8; exterior
		/// links report 0.
		/// </summary>
		public override float getVolume()
		{
			if (mLocation == Location.Interior)
			{
				float radius = getRadius();
				return Mathf.PI * mLength * radius * radius * 0.5f;
			}
			else
			{
				return 0f;
			}
		}
		/// <summary>
		/// Every link costs 1 Metal, and interior links add 1 Bioplastic.
		/// </summary>
		public override ResourceAmounts calculateCost()
		{
			ResourceAmounts cost = new ResourceAmounts(null);
			if (mLocation == Location.Interior)
			{
				cost.add(TypeList<ResourceType, ResourceTypeList>.find<Bioplastic>(), 1);
			}
			cost.add(TypeList<ResourceType, ResourceTypeList>.find<Metal>(), 1);
			return cost;
		}

		public override void updateLockVisibility()
		{
			if (mLocation == Location.Interior)
			{
				Module module1 = getModule1();
				Module module2 = getModule2();

				// A lock closes if either the connection or that module is locked. The end frame
				// shows if it is locked, the module is an airlock, or mTopAlpha is exactly 1.
				setEndLockVisible(module1, mLocked || module1.isLocked(), mLocked || module1.isLocked() || module1.hasFlag(ModuleType.FlagAirlock) || mTopAlpha == 1f);
				setEndLockVisible(module2, mLocked || module2.isLocked(), mLocked || module2.isLocked() || module2.hasFlag(ModuleType.FlagAirlock) || mTopAlpha == 1f);
			}
		}

		public void setEndLockVisible(Module module, bool locked, bool visible)
		{
			// Any module other than module1 maps to end 1.
			int index = module == getModule1() ? 0 : 1;
			if (mLocks[index] != null)
			{
				// The door shows only when its end is both visible and locked. Exterior links have
				// no locks, so the null check skips them.
				mLocks[index].SetActive(visible ? locked : false);
				mFrames[index].SetActive(visible);

				if (mNavigationNodes[index] != null)
				{
					// index and index+4 are the left and right end nodes at this module; a locked
					// end disables both.
					mNavigationNodes[index].setEnabled(!locked);
					mNavigationNodes[index + 4].setEnabled(!locked);
				}
			}
		}

		public override void setLocked(bool locked)
		{
			// Compared with mLocked before the base call, so the visibility refresh only runs on a
			// real change.
			bool lockUpdated = locked != mLocked;
			base.setLocked(locked);
			if (lockUpdated)
			{
				updateLockVisibility();
			}
		}
		public override float getRadius()
		{
			return mRadius;
		}

		public override Vector3 getFloorPosition()
		{
			return mObject.transform.position + Vector3.up * FloorHeight;
		}

		public int getSizeIndex()
		{
			// Recomputed from the current modules with the same MaxSizeIndex cap.
			return Mathf.Min(Mathf.Min(getModule1().getSizeIndex(), getModule2().getSizeIndex()), MaxSizeIndex);
		}

		public override Vector3 getRandomWalkablePosition()
		{
			// Picks a random point along the middle 70% of the length on the floor.
			float ratio = UnityEngine.Random.Range(-0.35f, 0.35f);
			return getFloorPosition() + getTransform().forward * mLength * ratio;
		}

		public override bool getIdlePosition(out Vector3 position)
		{
			position = getFloorPosition();
			int sizeIndex = getSizeIndex();
			// Size 0 returns false with the centre floor point. Larger sizes offset 0 to 35% of
			// the length along the axis and ±1.5 sideways, since Range(0, 2) returns 0 or 1.
			if (sizeIndex > 0)
			{
				float ratio = UnityEngine.Random.Range(-0.35f, 0.35f);
				position = getFloorPosition() + getTransform().forward * mLength * ratio + getTransform().right * (UnityEngine.Random.Range(0, 2) * 3f - 1.5f);
				return true;
			}
			return false;
		}

		public override bool hasFlag(int flag)
		{
			// Of all flags, only FlagHumanOnly is reported as set.
			if (flag == ModuleType.FlagHumanOnly)
			{
				return true;
			}
			return false;
		}

		public override Vector3 getBuildTarget(Vector3 currentPosition, out Vector3 direction)
		{
			// Base it on which side is closest to the avatar.
			Vector3 position = getPosition();
			Vector3 right = getTransform().right;
			float buildOffset = 0.75f;
			float connectionRadius = getRadius();
			// Offers points on both sides, radius + 0.75 from the centre. It returns the nearer
			// one, with direction pointing back towards the connection.
			Vector3 target1 = position + right * (connectionRadius + buildOffset);
			Vector3 target2 = position - right * (connectionRadius + buildOffset);
			if ((target1 - currentPosition).sqrMagnitude < (target2 - currentPosition).sqrMagnitude)
			{
				direction = -right;
				return target1;
			}
			direction = right;
			return target2;
		}

		public override float getSignYOffset()
		{
			return getHeight() + 0.5f;
		}

		public override float getSignSize()
		{
			return 1f;
		}

		public override bool canBeDisabled()
		{
			return false;
		}
		public override ResourceAmounts calculateRecycleAmounts()
		{
			if (isBuilt())
			{
				// Unbuilt links give nothing back; built ones return their full cost.
				return calculateCost();
			}
			return new ResourceAmounts(null);
		}

		public override string getDescription()
		{
			string description = base.getDescription();

			// Debug
			if (Singleton<DebugManager>.getInstance().showExtraDescriptionInfo())
			{
				description = description + "Length: " + mLength + "\n";
			}

			return description;
		}

		// Can only connect modules within range.
		public static bool canLink(Module m1, Module m2)
		{
			// Destroyed modules are rejected before any position checks.
			if (m1.isDestroyed() || m2.isDestroyed())
			{
				return false;
			}
			return canLink(m1, m2, m1.getPosition(), m2.getPosition());
		}

		public static bool canLink(Module m1, Module m2, Vector3 position1, Vector3 position2)
		{
			// Two modules with no links at all can only be joined while there are at most 2
			// constructions.
			if (m1.getLinkCount() == 0 && m2.getLinkCount() == 0 && mConstructions.Count > 2)
			{
				return false;
			}

			// Interior-exterior connections need to be made through an existing interior-exterior connection.
			if (getInteriorConstructionCount() > 1 &&
				(m1.getLocation() != m2.getLocation()))
			{
				// Not if the first module is interior and has no links.
				if (m1.getLocation() == Location.Interior && m1.getLinkCount() == 0)
				{
					return false;
				}
				// Not if the second module is interior and has no links.
				if (m2.getLocation() == Location.Interior && m2.getLinkCount() == 0)
				{
					return false;
				}
			}

			// A dead-end module that already has an interior link can only accept more links from
			// exterior module types.
			if (m1.hasFlag(ModuleType.FlagDeadEnd) && m1.getInteriorLinkCount() >= 1)
			{
				if (!m2.getModuleType().isExterior())
				{
					return false;
				}
			}
			if (m2.hasFlag(ModuleType.FlagDeadEnd) && m2.getInteriorLinkCount() >= 1)
			{
				if (!m1.getModuleType().isExterior())
				{
					return false;
				}
			}

			if (m1.isLinkedTo(m2))
			{
				return false;
			}

			// Check distance.
			if ((position1 - position2).magnitude - m1.getRadius() - m2.getRadius() > Connection.MaxLength)
			{
				return false;
			}

			// Perform a sweep test to make sure something isn't in the way of a new connection.
			if (!checkSweep(m1, m2, position1, position2))
			{
				return false;
			}

			if (!checkSweep(m2, m1, position2, position1))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Moves both ends out to the module rims, then sphere-casts along the gap with half the
		/// smaller module radius. Any floor-layer hit whose root object is neither module fails the
		/// test.
		/// </summary>
		static bool checkSweep(Module m1, Module m2, Vector3 pos1, Vector3 pos2)
		{
			Vector3 dir = (pos2 - pos1).normalized;

			// Reduce start and end positions to the edge of each module.
			pos1 = pos1 + dir * m1.getRadius();
			pos2 = pos2 - dir * m2.getRadius();

			float length = (pos2 - pos1).magnitude;
			float radius = Mathf.Min(m1.getRadius(), m2.getRadius()) * 0.5f;

			// Check for other objects in the way.
			RaycastHit[] hits = Physics.SphereCastAll(pos1, radius, dir, length, Constants.LayerMaskInteriorFloors | Constants.LayerMaskExteriorFloors);
			if (hits != null)
			{
				foreach (RaycastHit hit in hits)
				{
					GameObject rootObject = hit.collider.gameObject.transform.root.gameObject;
					if (rootObject != m1.getGameObject() && rootObject != m2.getGameObject())
					{
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Hides the base member and scans the shared construction list for any Connection;
		/// anyBuilt does the same but also requires it to be built.
		/// </summary>
		new static public bool any()
		{
			int count = mConstructions.Count;
			for (int i = 0; i < count; ++i)
			{
				if (mConstructions[i] is Connection)
				{
					return true;
				}
			}
			return false;
		}
		new static public bool anyBuilt()
		{
			int count = mConstructions.Count;
			for (int i = 0; i < count; ++i)
			{
				if (mConstructions[i] is Connection && mConstructions[i].isBuilt())
				{
					return true;
				}
			}
			return false;
		}
	}
}

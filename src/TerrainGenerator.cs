/*
 * Builds a planet surface procedurally and then edits it at run time. startGeneration queues
 * twelve Loader stages, and generate runs them. Together they produce a 1025×1025 height grid by
 * recursive midpoint displacement, scale it, add craters, and derive texture weights, detail
 * densities and rocks from it. The stages then clamp and smooth the heights, cut them into a 4×4
 * grid of Unity Terrain patches and ring the map with backdrop objects. mHeights, mAlphas and
 * mDetails carry data between stages. After that, flatten, addDecalTexture and the clear methods
 * edit only the patches a circle overlaps, and update shows or hides the edge patches as the
 * camera moves.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Planetbase
{
    /// <summary>
    /// Singleton that owns the generated terrain objects and the working arrays. The stages in
    /// startGeneration must run in their queued order because each one reads what an earlier one
    /// wrote.
    /// </summary>
    public class TerrainGenerator : Singleton<TerrainGenerator>
    {
        /// <summary>
        /// The seed only takes effect when initGeneration copies it into UnityEngine.Random, so it
        /// has to be set before generation starts.
        /// </summary>
        public void setSeed( int seed )
        {
            mSeed = seed;
        }

        /// <summary>
        /// With TotalSize 2000 the center is (1000, 0, 1000). That is the middle of the 4×4 grid of
        /// 500-unit patches placed from the origin.
        /// </summary>
        public Vector3 getCenter()
        {
            return new Vector3( TotalSize * 0.5f, 0.0f, TotalSize * 0.5f );
        }

        /// <summary>
        /// The Terrains object is looked up by name and deactivated before mTerrains is destroyed.
        /// Nulling mTerrains makes hasTerrain return false afterwards.
        /// </summary>
        public override void destroy()
        {
            base.destroy();

            GameObject terrainGameObject = GameObject.Find( "Terrains" );
            if ( terrainGameObject != null )
            {
                terrainGameObject.SetActive( false );
                GameObject.Destroy( mTerrains );
            }
            mTerrains = null;
        }

        /// <summary>
        /// Visibility is only recomputed when the camera has moved or turned enough. Only the
        /// twelve edge patches of the 4×4 grid are switched on or off. This expects mTerrainGrid to
        /// have been built by generateAssets.
        /// </summary>
        public void update()
        {
            Vector3     positionNow     = CameraManager.getInstance().getPosition();
            Vector3     directionNow    = CameraManager.getInstance().getDirection();
            // This is the squared distance, so the threshold of 100 means the camera moved more
            // than 10 units. A dot product below 0.984 means the view direction turned by roughly
            // 10 degrees. Both stored vectors start at zero, so the first call always passes,
            // because a dot product with a zero vector is 0.
            float       deltaPosition   = ( mLastCameraPosition - positionNow ).sqrMagnitude;
            float       deltaDirection  = Vector3.Dot( directionNow, mLastCameraDirection );

            if ( deltaPosition > 100 || deltaDirection < 0.984f )
            {
                Camera  camera  = CameraManager.getInstance().getCamera().GetComponent<Camera>();

                for ( int x = 0; x < 4; ++x )
                {
                    for ( int z = 0; z < 4; ++z )
                    {
                        Terrain     terrain     = mTerrainGrid[x,z];
                        // True for any patch on the grid border, which is 12 of the 16. The four
                        // inner patches (indices 1 and 2 on both axes) are never toggled here and
                        // stay active.
                        bool        permanent   = x == 0 || z == 0 || x == 3 || z == 3;
                        if ( isTerrainVisible( terrain, camera ) )
                        {
                            if ( permanent && !terrain.gameObject.activeSelf )
                            {
                                terrain.gameObject.SetActive( true );
                            }
                        }
                        else if ( permanent && terrain.gameObject.activeSelf )
                        {
                            terrain.gameObject.SetActive( false );
                        }
                    }
                }

                // The reference pose is only replaced after a refresh. Small movements therefore
                // add up until one of the thresholds is crossed.
                mLastCameraPosition = positionNow;
                mLastCameraDirection = directionNow;
            }
        }

        /// <summary>
        /// Treats a patch as visible when the camera is above its footprint, or when a footprint
        /// corner lies within 60 degrees of the camera forward (dot &gt; 0.5). The corners are
        /// taken at y 0 and ignore terrain height. For example, a corner 45 degrees off-axis gives
        /// a dot of about 0.707 and counts as visible.
        /// </summary>
        private bool isTerrainVisible( Terrain terrain, Camera camera )
        {
            Vector3 terrainPosition = terrain.transform.position;
            Vector3 cameraForward   = camera.transform.forward;
            Vector3 cameraPosition  = camera.transform.position;
            Vector3[] corners       = {
                terrainPosition,
                new Vector3( terrainPosition.x, 0, terrainPosition.z + PatchSize ),
                new Vector3( terrainPosition.x + PatchSize, 0, terrainPosition.z ),
                new Vector3( terrainPosition.x + PatchSize, 0, terrainPosition.z + PatchSize )
            };
            // Only the x and z offsets are checked, so a camera at any height above the 500×500
            // footprint counts as inside.
            Vector3 cameraLocal = cameraPosition - terrain.transform.position;
            if (   cameraLocal.x >= 0.0f && cameraLocal.x <= PatchSize
                && cameraLocal.z >= 0.0f && cameraLocal.z <= PatchSize )
            {
                return true;
            }
            else
            {
                for ( int i = 0; i < 4; ++i )
                {
                    Vector3     direction   = ( corners[i] - cameraPosition ).normalized;
                    float       dot = Vector3.Dot( direction, cameraForward );
                    if ( dot > 0.5f )
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The order of these stages matters. calculateTextures, calculateDetails and generateRocks
        /// read heights before clampTerrain and smooth run, so they still see negative valley
        /// values. generateAssets needs mRocks from generateRocks and mAlphas from
        /// calculateTextures. generateBackdrops parents its objects under mTerrains, which
        /// generateAssets creates.
        /// </summary>
        public void startGeneration()
        {
            mLoader = new Loader();
            mLoader.addStage( new Loader.Stage( initGeneration ) );
            mLoader.addStage( new Loader.Stage( mainGeneration ) );
            mLoader.addStage( new Loader.Stage( modifyHeights ) );
            mLoader.addStage( new Loader.Stage( generateCraters ) );
            mLoader.addStage( new Loader.Stage( calculateTextures ) );
            mLoader.addStage( new Loader.Stage( calculateDetails ) );
            mLoader.addStage( new Loader.Stage( generateRocks ) );
            mLoader.addStage( new Loader.Stage( clampTerrain ) );
            mLoader.addStage( new Loader.Stage( smooth ) );
            mLoader.addStage( new Loader.Stage( generateAssets ) );
            mLoader.addStage( new Loader.Stage( generateBackdrops ) );
            mLoader.addStage( new Loader.Stage( generationEnd ) );
        }

        /// <summary>
        /// Delegates to the Loader built by startGeneration, so startGeneration must be called
        /// first.
        /// </summary>
        public bool generate()
        {
            return mLoader.runStage();
        }

        /// <summary>
        /// Reseeds from the current millisecond (0–999). Random draws made after generation
        /// therefore no longer follow the sequence fixed by mSeed.
        /// </summary>
        public bool generationEnd()
        {
            UnityEngine.Random.seed = DateTime.Now.Millisecond;
            return true;
        }

        /// <summary>
        /// Places three rings of backdrop objects around the map center, facing inward. The rings
        /// hold 7, 8 and 9 objects, 24 in total. Every backdrop shares one material instance, which
        /// getBackdropMaterial exposes.
        /// </summary>
        public bool generateBackdrops()
        {
            GameObject[]    backdrops   = PlanetManager.getCurrentPlanet().getBackdrops();
            GameObject      parent      = new GameObject();
            parent.transform.parent = mTerrains.transform;
            parent.name = "Backdrops";

            Vector3     center  = getCenter();
            if ( parent != null )
            {
                for ( int layer = 0; layer < BackdropLayers; ++layer )
                {
                    // layer / 2.0 gives 0, 0.5 and 1, so the ring radii are 1420, 1960 and 2500
                    // units.
                    float   radius  = Mathf.Lerp( BackdropCloseDistance, BackdropFarDistance, layer / ( BackdropLayers - 1.0f ) );
                    float   angle   = UnityEngine.Random.Range( 0.0f, 2.0f * Mathf.PI );
                    for ( int i = 0, count = BackdropsPerLayer + layer; i < count; ++i )
                    {
                        // Spacing is even around the ring from a random start angle, plus up to 45
                        // degrees (0.25π) of jitter. For example, with count 7, slot 1 sits 2π/7
                        // past the start angle plus its jitter.
                        float   backdropAngle   = angle + 2.0f * Mathf.PI * i / count + UnityEngine.Random.Range( 0.0f, 0.25f * Mathf.PI );
                        float   x               = radius * Mathf.Cos( backdropAngle );
                        float   z               = radius * Mathf.Sin( backdropAngle );
                        GameObject  backdrop = UnityEngine.Object.Instantiate( backdrops[UnityEngine.Random.Range( 0, backdrops.Length)] );
                        backdrop.transform.parent = parent.transform;
                        backdrop.transform.position = center + new Vector3( x, 0, z );
                        // Each axis gets its own random scale between 600 and 1000, so backdrops
                        // are stretched unevenly.
                        backdrop.transform.localScale = new Vector3( UnityEngine.Random.Range( BackdropMinScale, BackdropMaxScale ), UnityEngine.Random.Range( BackdropMinScale, BackdropMaxScale ), UnityEngine.Random.Range( BackdropMinScale, BackdropMaxScale ) );
                        // The negated offset points from the backdrop back toward the map center.
                        // A random yaw of up to ±10 degrees is then added on top.
                        backdrop.transform.forward = -new Vector3( x, 0, z ).normalized;
                        backdrop.transform.rotation *= Quaternion.Euler( 0.0f, UnityEngine.Random.Range( -10.0f, 10.0f ), 0 );
                        backdrop.name = "Backdrop" + layer + "_" + i;

                        Renderer    renderer    = backdrop.GetComponent<Renderer>();
                        // The material is cloned once from the first backdrop's renderer and then
                        // assigned to every backdrop after it.
                        if ( mBackdropMaterial == null )
                        {
                            mBackdropMaterial = UnityEngine.Object.Instantiate( renderer.sharedMaterial );
                        }
                        renderer.sharedMaterial = mBackdropMaterial;
                        if ( layer == 0 )
                        {
                            // The closest ring is shrunk by a further quarter after its random
                            // scale is applied.
                            backdrop.transform.localScale *= 0.75f;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Converts the working arrays into 16 Unity Terrain patches. Each patch is 500×150×500
        /// units, with a 257-sample heightmap, a 256-texel alphamap and a 128-cell detail grid. The
        /// patches are then linked as neighbours. Finally the height and alpha arrays are released,
        /// so later edits must go through each patch's TerrainData.
        /// </summary>
        public bool generateAssets()
        {
            int         numberBlocks    = PatchCountX;
            mTerrains = new GameObject();
            mTerrains.name = "Terrains";

            // Relies on generateRocks having created mRocks earlier in the stage order.
            mRocks.transform.parent = mTerrains.transform;
            mTerrainGrid = new Terrain[numberBlocks,numberBlocks];

            // Must run before the alphamaps are sliced, so that texels on both sides of each patch
            // seam already match.
            fuseAlphas();

            Planet              planet      = PlanetManager.getCurrentPlanet();
            SplatPrototype[]    splats      = new SplatPrototype[AlphaLayers];
            for ( int i = 0; i < AlphaLayers; ++i )
            {
                splats[i] = new SplatPrototype();
                // The layer index is cast straight to Planet.TerrainTexture. The
                // TextureFlat1..TextureFoundations constants therefore double as splat layer
                // order.
                splats[i].texture = planet.loadTexture( (Planet.TerrainTexture)i );
                splats[i].normalMap = planet.loadNormalMap( (Planet.TerrainTexture)i );
                float   tileSize = EnvironmentManager.getInstance().getTerrainTileSize();
                splats[i].tileSize = new Vector2( tileSize, tileSize );
            }

            GameObject[]  detailMeshes = PlanetManager.getCurrentPlanet().getDefinition().DetailMeshes;
            DetailPrototype[]   details     = new DetailPrototype[DetailLayers];
            // Stops at whichever is smaller, DetailLayers or the number of meshes. If fewer than
            // three meshes exist, the remaining entries in details stay null.
            for ( int i = 0; i < DetailLayers && i < detailMeshes.Length; ++i )
            {
                Color color = detailMeshes[i].getFirstMaterial().color;
                details[i] = new DetailPrototype();
                details[i].prototype = detailMeshes[i];
                details[i].renderMode = DetailRenderMode.VertexLit;
                details[i].usePrototypeMesh = true;
                details[i].dryColor = color;
                details[i].healthyColor = color;
                details[i].noiseSpread = 1.0f;
                details[i].minWidth = 1.0f;
                details[i].maxWidth = 2.5f;
                details[i].minHeight = 1.0f;
                details[i].maxHeight = 2.5f;
            }

            ExtraQualityLevelSettings   qualityLevelSettings    = ExtraQualitySettings.getQualityLevelSettings();
            Material                    materialTemplate        = UnityEngine.Object.Instantiate( ResourceList.getInstance().Materials.Terrain );
            for ( int i = 0; i < numberBlocks; ++i )
            {
                for ( int j = 0; j < numberBlocks; ++j )
                {
                    TerrainData terrainData  = new TerrainData();
                    terrainData.heightmapResolution = PatchHeightmapSize;
                    terrainData.alphamapResolution = PatchAlphamapSize;
                    terrainData.baseMapResolution = PatchAlphamapSize;
                    // 128 detail cells per patch, with Unity's resolution-per-patch argument set
                    // to 8.
                    terrainData.SetDetailResolution( PatchDetailSize, 8 );
                    terrainData.splatPrototypes = splats;
                    terrainData.detailPrototypes = details;
                    terrainData.size = new Vector3( PatchSize, Height, PatchSize );

                    // Heights are sliced with a stride of 256 but a size of 257, so neighbouring
                    // patches share their seam row. Patch 0 takes samples 0..256, patch 1 takes
                    // 256..512 and patch 3 takes 768..1024, which ends exactly on the 1025-sample
                    // grid.
                    terrainData.SetHeights( 0, 0, getHeights( i * PatchAlphamapSize, j * PatchAlphamapSize, PatchHeightmapSize ) );
                    // Alphas use a stride of 256 and a size of 256, so 4×256 covers the 1024
                    // texels with no overlap. This is why fuseAlphas evens out the seams first.
                    terrainData.SetAlphamaps( 0, 0, getAlphas( i * PatchAlphamapSize, j * PatchAlphamapSize, PatchAlphamapSize, AlphaLayers ) );
                    for ( int detailLayer = 0; detailLayer < DetailLayers; ++detailLayer )
                    {
                        // Details use a stride of 128 with no overlap, and 4×128 matches
                        // DetailSize of 512.
                        terrainData.SetDetailLayer( 0, 0, detailLayer, getDetails( i * PatchDetailSize, j * PatchDetailSize, PatchDetailSize, detailLayer ) );
                    }

                    terrainData.name = "Terrain Data (" + i + "," + j + ")";
                    GameObject  terrainObject = Terrain.CreateTerrainGameObject( terrainData );
                    terrainObject.layer = Constants.LayerTerrain;
                    terrainObject.transform.parent = mTerrains.transform;
                    terrainObject.isStatic = false;

                    Terrain terrain = terrainObject.GetComponent<Terrain>();
                    terrain.transform.position = new Vector3( PatchSize * i, 0, PatchSize * j );
                    terrain.name = "Terrain (" + i + ", " + j + ")";

                    terrain.castShadows = false;
                    terrain.basemapDistance = BaseMapDistance;
                    // Detail draw distance is 250 units scaled by the quality level's factor.
                    terrain.detailObjectDistance = DetailDistance * qualityLevelSettings.LayerDistanceFactor;
                    terrain.detailObjectDensity = 0.75f;
                    // The quality level's pixel error assigned a few lines below overrides this
                    // 2.0.
                    terrain.heightmapPixelError = 2.0f;
                    terrain.materialType = Terrain.MaterialType.Custom;
                    // One material instance, cloned once above, is shared by all 16 patches.
                    // getTerrainMaterial reads it back from patch [0,0].
                    terrain.materialTemplate = materialTemplate;
                    terrain.heightmapPixelError = qualityLevelSettings.TerrainPixelError;

                    mTerrainGrid[i,j] = terrain;
                }
            }

            // j runs along world z, so "bottom" here (j+1) is the patch at greater z. It is passed
            // in the slot Unity's SetNeighbors uses for the top neighbour, and "top" (j-1) goes in
            // the bottom slot.
            for ( int i = 0; i < numberBlocks; ++i )
            {
                for ( int j = 0; j < numberBlocks; ++j )
                {
                    Terrain     left    = ( i > 0 ) ? mTerrainGrid[i-1,j] : null;
                    Terrain     right   = ( i < ( numberBlocks - 1 ) ) ? mTerrainGrid[i+1,j] : null;
                    Terrain     top     = ( j > 0 ) ? mTerrainGrid[i,j-1] : null;
                    Terrain     bottom  = ( j < ( numberBlocks - 1 ) ) ? mTerrainGrid[i,j+1] : null;
                    mTerrainGrid[i,j].SetNeighbors( left, bottom, right, top );
                }
            }

            // Heights and alphas now live only inside each TerrainData. mDetails is kept.
            mHeights = null;
            mAlphas = null;

            return true;
        }

        /// <summary>
        /// Along each internal seam (index 256, 512 and 768), the first texel of the next patch is
        /// copied onto the texel on either side, for all four layers. Patch 0 ends at 255 and patch
        /// 1 starts at 256, so after the copy the last texel of one patch equals the first of the
        /// next and the blend is continuous across the seam. The first block handles seams across
        /// the second index (z); the second block handles the first index (x).
        /// </summary>
        private void fuseAlphas()
        {
            // Rows
            for ( int j = PatchAlphamapSize; j < AlphamapSize; j += PatchAlphamapSize )
            {
                for ( int i = 0; i < AlphamapSize; ++i )
                {
                    for ( int layer = 0; layer < AlphaLayers; ++layer )
                    {
                        float   value   = mAlphas[i,j,layer];
                        mAlphas[i,j-1,layer] = value;
                        mAlphas[i,j+1,layer] = value;
                    }
                }
            }

            // Columns
            for ( int i = PatchAlphamapSize; i < AlphamapSize; i += PatchAlphamapSize )
            {
                for ( int j = 0; j < AlphamapSize; ++j )
                {
                    for ( int layer = 0; layer < AlphaLayers; ++layer )
                    {
                        float   value   = mAlphas[i,j,layer];
                        mAlphas[i-1,j,layer] = value;
                        mAlphas[i+1,j,layer] = value;
                    }
                }
            }
        }

        /// <summary>
        /// Transposes while copying. mHeights is indexed [x, z], but TerrainData expects [z, x], so
        /// output row i and column j come from mHeights[x + j, y + i]. getAlphas and getDetails
        /// slice the same way.
        /// </summary>
        private float[,] getHeights( int x, int y, int size )
        {
            float[,]    heights = new float[size,size];
            for ( int i = 0; i < size; ++i )
            {
                for ( int j = 0; j < size; ++j )
                {
                    heights[i,j] = mHeights[x+j,y+i];
                }
            }
            return heights;
        }

        private float[,,] getAlphas( int x, int y, int size, int layers )
        {
            float[,,]   alphas  = new float[size,size,layers];
            for ( int i = 0; i < size; ++i )
            {
                for ( int j = 0; j < size; ++j )
                {
                    for ( int layer = 0; layer < layers; ++layer )
                    {
                        alphas[i,j,layer] = mAlphas[x+j,y+i,layer];
                    }
                }
            }
            return alphas;
        }
                
        private int[,] getDetails( int x, int y, int size, int layer )
        {
            int[,]  details = new int[size,size];
            for ( int i = 0; i < size; ++i )
            {
                for ( int j = 0; j < size; ++j )
                {
                    details[i,j] = mDetails[x+j,y+i,layer];
                }
            }
            return details;
        }

        /// <summary>
        /// Seeding here means every random draw in the stages that follow comes from a sequence
        /// fixed by mSeed. Every sample is marked Invalid so iterateGeneration can tell which
        /// points it has already filled. Only the four corners (0 and 1024) start at height 0.
        /// </summary>
        private bool initGeneration()
        {
            UnityEngine.Random.seed = mSeed;

            mHeights = new float[HeightmapSize,HeightmapSize];
            for ( int i = 0; i < HeightmapSize; ++i )
            {
                for ( int j = 0; j < HeightmapSize; ++j )
                {
                    mHeights[i,j] = Invalid;
                }
            }

            mHeights[0,0] = 0.0f;
            mHeights[0,1024] = 0.0f;
            mHeights[1024,0] = 0.0f;
            mHeights[1024,1024] = 0.0f;

            return true;
        }

        /// <summary>
        /// TerrainData heights are fractions of Height (150 units), so values are clamped to 0..1.
        /// Negative valleys produced earlier become a flat floor at 0.
        /// </summary>
        private bool clampTerrain()
        {
            for ( int i = 0; i < HeightmapSize; ++i )
            {
                for ( int j = 0; j < HeightmapSize; ++j )
                {
                    mHeights[i,j] = Mathf.Clamp01( mHeights[i,j] );
                }
            }
            return true;
        }

        /// <summary>
        /// The averages read from the copy that is being written. Each point therefore sees its
        /// neighbour that was already smoothed in the same pass, and its own old value is not used.
        /// For example, a row 0,1,0,1 becomes 0,0,0.5,1: index 1 gives (0+0)/2, then index 2 gives
        /// (new 0 + 1)/2. The first and last entry of each line are left as they are.
        /// </summary>
        private bool smooth()
        {
            // Basic smooth: height = (height[n-1] + height[n+1]) / 2
            float[,]    heights = (float[,])mHeights.Clone();
            int         size    = HeightmapSize;
            for ( int j = 0; j < size; ++j )
            {
                for ( int i = 1; i < ( size - 1 ); ++i )
                {
                    heights[i,j] = heights[i-1,j] * 0.5f + heights[i+1,j] * 0.5f;
                }
            }
            for ( int i = 0; i < size; ++i )
            {
                for ( int j = 1; j < ( size - 1 ); ++j )
                {
                    heights[i,j] = heights[i,j-1] * 0.5f + heights[i,j+1] * 0.5f;
                }
            }
            mHeights = heights;

            return true;
        }

        /// <summary>
        /// Registers every child of mRocks as a circular blocker in the exterior navigation graph.
        /// The blocker radius is the inflated extent from getRockBounds.
        /// </summary>
        public void updateNavigation()
        {
            int     n   = mRocks.transform.childCount;
            for ( int i = 0; i < n; ++i )
            {
                GameObject  rock    = mRocks.transform.GetChild( i ).gameObject;
                Bounds      bounds  = getRockBounds( rock );
                NavigationGraph.getExterior().addBlocker( bounds.center, bounds.extents.x );
            }
        }

        /// <summary>
        /// Starts the recursion on the whole 1025-sample grid at depth 0.
        /// </summary>
        private bool mainGeneration()
        {
            iterateGeneration( 0, 0, HeightmapSize, 0 );
            return true;
        }

        /// <summary>
        /// Midpoint displacement. Each square fills its four edge midpoints and its center from the
        /// corner averages, plus noise of ±factor and an offset, then recurses into four children
        /// that share edges. Because points are only written while still Invalid, a shared edge is
        /// set once, by whichever sibling reaches it first. Sizes shrink 1025, 513, 257, 129, 65 …
        /// 5, 3, and a size of 2 stops the recursion.
        /// </summary>
        private void iterateGeneration( int x, int y, int size, int depth )
        {
            if ( size > 2 )
            {
                if ( ( size % 2 ) != 1 )
                {
                    Debug.LogWarning( "Size should be an odd number but it is:" + size );
                }
                // Depths 0–3 have a factor of 0, so the first levels only interpolate between the
                // zero corners. Noise starts at depth 4 (size 65) with 0.2, then halves each level
                // down to 0.025 at depth 7. Beyond that getFactor returns 0.
                float       factor  = getFactor( depth, RandomFactors );
                int         max     = HeightmapSize;
                float       center  = max * 0.5f;
                float       middle  = size * 0.5f;
                Vector3     pos     = new Vector3( x + middle, 0, y + middle ) - new Vector3( center, 0, center );
                // This is the normalized distance of the square's center from the map center
                // (center = 512.5), minus 0.5 and clamped. For example, a depth-3 square 400
                // samples out gives 400/512.5 − 0.5 ≈ 0.28. That adds an offset of about 0.056
                // and, because 0.28 > 0.25, a DistantRandomFactors noise of 0.25. The result is
                // that outer regions rise and get rougher.
                float       distanceFactor = Mathf.Clamp01( pos.magnitude / center - 0.5f );
                float       offset  = 0;
                if ( depth >= 3 && depth <= 4 )
                {
                    offset = Mathf.Clamp01( distanceFactor ) * 0.2f;
                }
                if ( distanceFactor > 0.25f )
                {
                    factor += getFactor( depth, DistantRandomFactors );
                }

                // right and bottom are inclusive edge indices. half = size / 2 on an odd size
                // lands exactly on the midpoint, so childSize = half + 1 keeps the child squares
                // odd.
                int     right           = x + size - 1;
                int     bottom          = y + size - 1;
                float   left_top        = mHeights[x,y];
                float   left_bottom     = mHeights[x,bottom];
                float   right_top       = mHeights[right,y];
                float   right_bottom    = mHeights[right,bottom];
                int     half            = size / 2;
                int     childSize       = half + 1;

                if ( mHeights[x,y + half] == Invalid )
                {
                    mHeights[x,y + half] = ( left_top + left_bottom ) * 0.5f + UnityEngine.Random.Range( -factor, factor ) + offset;
                }
                if ( mHeights[right,y + half] == Invalid )
                {
                    mHeights[right,y + half] = ( right_top + right_bottom ) * 0.5f + UnityEngine.Random.Range( -factor, factor ) + offset;
                }
                if ( mHeights[x + half,y] == Invalid )
                {
                    mHeights[x + half,y] = ( left_top + right_top ) * 0.5f + UnityEngine.Random.Range( -factor, factor ) + offset;
                }
                if ( mHeights[x + half,bottom] == Invalid )
                {
                    mHeights[x + half,bottom] = ( left_bottom + right_bottom ) * 0.5f + UnityEngine.Random.Range( -factor, factor ) + offset;
                }
                if ( mHeights[x + half,y + half] == Invalid )
                {
                    // The center uses the average of the four corners, not the midpoints just
                    // computed.
                    mHeights[x + half,y + half] = ( left_top + right_top + left_bottom + right_bottom ) * 0.25f + UnityEngine.Random.Range( -factor, factor ) + offset;
                }

                iterateGeneration( x, y, childSize, depth + 1 );
                iterateGeneration( x, y + half, childSize, depth + 1 );
                iterateGeneration( x + half, y, childSize, depth + 1 );
                iterateGeneration( x + half, y + half, childSize, depth + 1 );
            }
        }

        /// <summary>
        /// Heights are flattened within flattenRadius. Details, rocks and the foundation texture
        /// are handled within radius. height is a fraction of the 150-unit terrain height, so 0.1
        /// means 15 units.
        /// </summary>
        public void addFoundations( Vector3 position, float radius, float flattenRadius, float height )
        {
            flatten( position, flattenRadius, height );
            clearDetails( position, radius );
            clearRocks( position, radius );
            addDecalTexture( position, radius, TextureFoundations );
        }

        /// <summary>
        /// Removes grass-like details and rocks inside the circle without touching heights or
        /// textures.
        /// </summary>
        public void clearArea( Vector3 position, float radius )
        {
            clearDetails( position, radius );
            clearRocks( position, radius );
        }

        /// <summary>
        /// Finds the patches under the circle's bounding box, which can be up to 2×2, and flattens
        /// each one. For example, x 520 with radius 30 gives minX = (int)(490/500) = 0 and maxX =
        /// (int)(550/500) = 1, so two patches. The circle is expected to lie inside the 2000-unit
        /// map and be smaller than a patch. Afterwards, navigation nodes in the circle are snapped
        /// to the new floor.
        /// </summary>
        public void flatten( Vector3 position, float radius, float height )
        {
            mFlattenTimer.start();
            int     minX    = (int)( ( position.x - radius ) / PatchSize );
            int     minZ    = (int)( ( position.z - radius ) / PatchSize );
            int     maxX    = (int)( ( position.x + radius ) / PatchSize );
            int     maxZ    = (int)( ( position.z + radius ) / PatchSize );

            Terrain     terrain = mTerrainGrid[minX,minZ];
            flattenSurface( terrain, position, radius, height );
            if ( minX != maxX )
            {
                Terrain     terrain2    = mTerrainGrid[maxX,minZ];
                flattenSurface( terrain2, position, radius, height );
            }
            if ( minZ != maxZ )
            {
                Terrain     terrain3    = mTerrainGrid[minX,maxZ];
                flattenSurface( terrain3, position, radius, height );
            }
            if ( minX != maxX && minZ != maxZ )
            {
                Terrain     terrain4    = mTerrainGrid[maxX,maxZ];
                flattenSurface( terrain4, position, radius, height );
            }

            NavigationGraph.getExterior().snapNodesToFloor( position, radius );
            mFlattenTimer.check( "Terrain flattening surface at pos: " + position + ", radius: " + radius, 4 );
        }

        /// <summary>
        /// Stamps circles along the segment every 0.75×radius, starting at position and stopping
        /// before position2. For example, distance 10 with radius 4 stamps at 0, 3, 6 and 9. If
        /// both points are equal, nothing is stamped.
        /// </summary>
        public void flatten( Vector3 position, Vector3 position2, float radius, float height )
        {
            mFlattenTimer.start();
            Vector3     delta       = position2 - position;
            float       distance    = delta.magnitude;
            Vector3     direction   = ( position2 - position ).normalized;
            for ( float rad = 0.0f; rad < distance; rad += radius * 0.75f )
            {
                flatten( position + direction * rad, radius, height );
            }
            mFlattenTimer.check( "Terrain flattening line, radius: " + radius, 4 );
        }

        /// <summary>
        /// Uses the same patch selection as flatten. Before generateAssets has built the grid, it
        /// only records timing.
        /// </summary>
        public void addDecalTexture( Vector3 position, float radius, int texture )
        {
            mDecalTimer.start();
            if ( mTerrainGrid != null )
            {
                int     minX    = (int)( ( position.x - radius ) / PatchSize );
                int     minZ    = (int)( ( position.z - radius ) / PatchSize );
                int     maxX    = (int)( ( position.x + radius ) / PatchSize );
                int     maxZ    = (int)( ( position.z + radius ) / PatchSize );

                Terrain     terrain = mTerrainGrid[minX,minZ];
                addTexture( terrain, position, radius, texture );
                if ( minX != maxX )
                {
                    Terrain     terrain2    = mTerrainGrid[maxX,minZ];
                    addTexture( terrain2, position, radius, texture );
                }
                if ( minZ != maxZ )
                {
                    Terrain     terrain3    = mTerrainGrid[minX,maxZ];
                    addTexture( terrain3, position, radius, texture );
                }
                if ( minX != maxX && minZ != maxZ )
                {
                    Terrain     terrain4    = mTerrainGrid[maxX,maxZ];
                    addTexture( terrain4, position, radius, texture );
                }
            }
            mDecalTimer.check( "Adding terrain decals", 3 );
        }

        /// <summary>
        /// Hides active rocks whose center is within radius plus their inflated extent plus 2, and
        /// removes their navigation blocker. size is (radius + offset)² written out. For example,
        /// radius 10 and offset 3 give 100 + 9 + 60 = 169 = 13². Rocks are deactivated rather than
        /// destroyed, so they stay under mRocks.
        /// </summary>
        private void clearRocks( Vector3 position, float radius )
        {
            int     n   = mRocks.transform.childCount;
            for ( int i = 0; i < n; ++i )
            {
                GameObject  rock    = mRocks.transform.GetChild( i ).gameObject;
                Bounds      bounds  = getRockBounds( rock );
                float       offset  = bounds.extents.x + 2;
                float       size    = radius * radius + offset * offset + 2 * offset * radius;
                if ( rock.activeSelf )
                {
                    Vector3     delta   = rock.transform.position - position;
                    if ( delta.sqrMagnitude < size )
                    {
                        rock.SetActive( false );
                        NavigationGraph.getExterior().removeBlocker( bounds.center, bounds.extents.x );
                    }
                }
            }
        }

        /// <summary>
        /// Scales the mesh's local extents by the object's scale. The horizontal extent is then
        /// replaced by max(x, z)×√2 on both axes, which is a square footprint large enough for the
        /// mesh at any yaw. For example, scaled extents x 2 and z 1 become about 2.83 on both axes;
        /// y is kept.
        /// </summary>
        public Bounds getRockBounds( GameObject gameObject )
        {
            Vector3     center      = gameObject.transform.position;
            Vector3     extents     = Vector3.Scale( gameObject.GetComponent<MeshFilter>().mesh.bounds.extents, gameObject.transform.localScale );
            Bounds      bounds      = new Bounds();
            extents.x = Mathf.Max( extents.x, extents.z ) * MathUtil.Sqrt2;
            extents.z = extents.x;
            bounds.center = center;
            bounds.extents = extents;
            return bounds;
        }

        /// <summary>
        /// Same patch selection as flatten, applied to detail layers. Before the grid exists, it
        /// only records timing.
        /// </summary>
        private void clearDetails( Vector3 position, float radius )
        {
            mDecalTimer.start();
            if ( mTerrainGrid != null )
            {
                int     minX    = (int)( ( position.x - radius ) / PatchSize );
                int     minZ    = (int)( ( position.z - radius ) / PatchSize );
                int     maxX    = (int)( ( position.x + radius ) / PatchSize );
                int     maxZ    = (int)( ( position.z + radius ) / PatchSize );

                Terrain     terrain = mTerrainGrid[minX,minZ];
                clearDetails( terrain, position, radius );
                if ( minX != maxX )
                {
                    Terrain     terrain2    = mTerrainGrid[maxX,minZ];
                    clearDetails( terrain2, position, radius );
                }
                if ( minZ != maxZ )
                {
                    Terrain     terrain3    = mTerrainGrid[minX,maxZ];
                    clearDetails( terrain3, position, radius );
                }
                if ( minX != maxX && minZ != maxZ )
                {
                    Terrain     terrain4    = mTerrainGrid[maxX,maxZ];
                    clearDetails( terrain4, position, radius );
                }
            }
            mDecalTimer.check( "Clear details", 3 );
        }

        /// <summary>
        /// position is made patch-local. The search window is twice the radius on each side, in
        /// heightmap samples: 257×2×r/500, so r = 10 gives about 10.28 and a 21-sample window.
        /// Samples closer than radius are set to height. The start is clamped to 0..256 and the end
        /// to 0..257, so the window stays on the 257-sample grid. A circle outside the patch gives
        /// a non-positive width and nothing is read.
        /// </summary>
        private void flattenSurface( Terrain terrain, Vector3 position, float radius, float height )
        {
            TerrainData     terrainData     = terrain.terrainData;
            position -= terrain.transform.position;
            
            float           halfPatchSize           = PatchHeightmapSize * 2 * radius / PatchSize;
            int             patchSize               = Mathf.RoundToInt( halfPatchSize * 2.0f );

            int             xHeightmap              = Mathf.RoundToInt( PatchHeightmapSize * position.x / PatchSize - halfPatchSize );
            int             zHeightmap              = Mathf.RoundToInt( PatchHeightmapSize * position.z / PatchSize - halfPatchSize );
            // PatchSize is a float, so this is 500/256 = 1.953125 units per sample, not integer
            // division.
            float           metersPerPointHeights   = PatchSize / ( PatchHeightmapSize - 1 );

            int     maxXp               = Mathf.Clamp( xHeightmap + patchSize, 0, PatchHeightmapSize );
            int     maxZp               = Mathf.Clamp( zHeightmap + patchSize, 0, PatchHeightmapSize );
            xHeightmap = Mathf.Clamp( xHeightmap, 0, PatchAlphamapSize );
            zHeightmap = Mathf.Clamp( zHeightmap, 0, PatchAlphamapSize );
            int     cellWidth           = maxXp - xHeightmap;
            int     cellDepth           = maxZp - zHeightmap;

            bool    dirtyFlag           = false;
            if ( cellWidth > 0 && cellDepth > 0 )
            {
                // The returned array is indexed [z, x], which is why the loop writes heights[z,
                // x].
                float[,]    heights             = terrainData.GetHeights( xHeightmap, zHeightmap, cellWidth, cellDepth );
                Vector3     center              = new Vector3( position.x, 0, position.z );
                Vector3     adjustedWorldPos    = Vector3.zero;
                float       radiusFactor        = 1.0f / radius;
                for ( int z = 0; z < cellDepth; ++z )
                {
                    for ( int x = 0; x < cellWidth; ++x )
                    {
                        adjustedWorldPos.x = ( x + xHeightmap ) * metersPerPointHeights;
                        adjustedWorldPos.z = ( z + zHeightmap ) * metersPerPointHeights;
                        float   distance    = ( adjustedWorldPos - center ).magnitude * radiusFactor;
                        if ( distance < 1.0f && Mathf.Abs( heights[z,x] - height ) > 0.0001f )
                        {
                            heights[z,x] = height;
                            dirtyFlag = true;
                        }
                    }
                }
                // Only samples that differ from the target by more than 0.0001 mark the block
                // dirty. A flatten that changes nothing skips SetHeights.
                if ( dirtyFlag )
                {
                    terrainData.SetHeights( xHeightmap, zHeightmap, heights );
                }
            }
        }

        /// <summary>
        /// Zeroes the density of every detail layer in cells within radius of the patch-local
        /// position. Spacing is 500/127 ≈ 3.94 units per cell, and the window is built the same way
        /// as in flattenSurface. Each layer is written back even if nothing changed.
        /// </summary>
        private void clearDetails( Terrain terrain, Vector3 position, float radius )
        {
            TerrainData     terrainData     = terrain.terrainData;
            position -= terrain.transform.position;
            
            float           halfPatchSize           = PatchDetailSize * 2 * radius / PatchSize;
            int             patchSize               = Mathf.RoundToInt( halfPatchSize * 2.0f );

            int             xDetails                = Mathf.RoundToInt( PatchDetailSize * position.x / PatchSize - halfPatchSize );
            int             yDetails                = Mathf.RoundToInt( PatchDetailSize * position.z / PatchSize - halfPatchSize );
            float           metersPerPointDetails   = PatchSize / ( PatchDetailSize - 1 );

            int             maxXd               = Mathf.Clamp( xDetails + patchSize, 0, PatchDetailSize );
            int             maxZd               = Mathf.Clamp( yDetails + patchSize, 0, PatchDetailSize );
            xDetails = Mathf.Clamp( xDetails, 0, PatchDetailSize - 1 );
            yDetails = Mathf.Clamp( yDetails, 0, PatchDetailSize - 1 );
            int             cellDetailsWidth     = maxXd - xDetails;
            int             cellDetailsDepth     = maxZd - yDetails;

            if ( cellDetailsWidth > 0 && cellDetailsDepth > 0 )
            {
                for ( int i = 0; i < DetailLayers; ++i )
                {
                    int[,]      details             = terrainData.GetDetailLayer( xDetails, yDetails, cellDetailsWidth, cellDetailsDepth, i );
                    Vector3     center              = new Vector3( position.x, 0, position.z );
                    Vector3     adjustedWorldPos    = Vector3.zero;
                    float       radiusFactor        = 1.0f / radius;
                    for ( int z = 0; z < cellDetailsDepth; ++z )
                    {
                        for ( int x = 0; x < cellDetailsWidth; ++x )
                        {
                            adjustedWorldPos.x = ( x + xDetails ) * metersPerPointDetails;
                            adjustedWorldPos.z = ( z + yDetails ) * metersPerPointDetails;
                            float   distance    = ( adjustedWorldPos - center ).magnitude * radiusFactor;
                            if ( distance < 1.0f )
                            {
                                details[z,x] = 0;
                            }
                        }
                    }
                    terrainData.SetDetailLayer( xDetails, yDetails, i, details );
                }
            }
        }

        /// <summary>
        /// The window here is one radius on each side, measured in alphamap texels (256×r/500).
        /// Each texel's weight for textureIndex is raised along a falloff: full strength out to
        /// half the radius, then falling linearly to zero at the edge. For example, a normalized
        /// distance of 0.75 becomes (0.75 − 0.5)×2 = 0.5, giving a value of 0.5.
        /// </summary>
        private void addTexture( Terrain terrain, Vector3 position, float radius, int textureIndex )
        {
            TerrainData     terrainData     = terrain.terrainData;
            position -= terrain.transform.position;
            
            float           halfPatchSize           = PatchAlphamapSize * radius / PatchSize;
            int             patchSize               = Mathf.RoundToInt( halfPatchSize * 2.0f );

            int             xAlphas                  = Mathf.RoundToInt( PatchAlphamapSize * position.x / PatchSize - halfPatchSize );
            int             yAlphas                 = Mathf.RoundToInt( PatchAlphamapSize * position.z / PatchSize - halfPatchSize );
            float           metersPerPointAlphas    = terrainData.size.x / ( PatchAlphamapSize - 1 );

            int             maxXa               = Mathf.Clamp( xAlphas + patchSize, 0, PatchAlphamapSize );
            int             maxZa               = Mathf.Clamp( yAlphas + patchSize, 0, PatchAlphamapSize );
            xAlphas = Mathf.Clamp( xAlphas, 0, PatchAlphamapSize - 1 );
            yAlphas = Mathf.Clamp( yAlphas, 0, PatchAlphamapSize - 1 );
            int             cellWidth           = maxXa - xAlphas;
            int             cellDepth           = maxZa - yAlphas;

            if ( cellWidth > 0 && cellDepth > 0 )
            {
                float[,,]   alphas  = terrainData.GetAlphamaps( xAlphas, yAlphas, cellWidth, cellDepth );

                Vector3     center              = new Vector3( position.x, 0, position.z );
                Vector3     adjustedWorldPos    = Vector3.zero;
                float       radiusFactor        = 1.0f / radius;

                for ( int i = 0; i < cellDepth; ++i )
                {
                    for ( int j = 0; j < cellWidth; ++j )
                    {
                        adjustedWorldPos.x = ( j + xAlphas ) * metersPerPointAlphas;
                        adjustedWorldPos.z = ( i + yAlphas ) * metersPerPointAlphas;
                        float   distance    = ( adjustedWorldPos - center ).magnitude * radiusFactor;
                        distance = Mathf.Max( distance - 0.5f, 0.0f ) * 2.0f;
                        float newValue = Mathf.Clamp01( 1.0f - distance );
                        increaseCellTexture( alphas, i, j, newValue, textureIndex );
                    }
                }

                terrainData.SetAlphamaps( xAlphas, yAlphas, alphas );
            }
        }

        /// <summary>
        /// Weights are only ever raised, never lowered. The three base layers are scaled by 1 −
        /// (new − old) before the target layer is set. For example, with old 0, new 0.5 and base
        /// weights summing to 1, the base layers drop to 0.5 and the total stays 1.
        /// </summary>
        private void increaseCellTexture( float[,,] alphas, int i, int j, float newValue, int textureIndex )
        {
            float   oldValue    = alphas[i,j,textureIndex];
            if ( newValue > oldValue )
            {
                float   factor  = 1.0f - ( newValue - oldValue );
                alphas[i,j,TextureFlat1] *= factor;
                alphas[i,j,TextureFlat2] *= factor;
                alphas[i,j,TextureSlope] *= factor;
                alphas[i,j,textureIndex] = newValue;
            }
        }

        /// <summary>
        /// Runs only when the offset is negative or the multiplier is not 1, so a positive offset
        /// with multiplier 1 leaves heights as they are. The offset is added before multiplying.
        /// For example, 0.1 with offset −0.05 and multiplier 2 gives (0.1 − 0.05)×2 = 0.1.
        /// </summary>
        private bool modifyHeights()
        {
            PlanetDefinition    definition  = PlanetManager.getCurrentPlanet().getDefinition();
            if ( definition.TerrainHeightOffset < 0.0f || definition.TerrainHeightMultiplier != 1.0f )
            {
                for ( int i = 0; i < HeightmapSize; ++i )
                {
                    for ( int j = 0; j < HeightmapSize; ++j )
                    {
                        mHeights[i,j] += definition.TerrainHeightOffset;
                        mHeights[i,j] *= definition.TerrainHeightMultiplier;
                    }
                }
            }
            return true;
        }

        private bool generateCraters()
        {
            PlanetDefinition    definition  = PlanetManager.getCurrentPlanet().getDefinition();
            if ( definition.CraterDensity > 0.0f )
            {
                // Density is truncated after scaling by 100, so 0.255 gives 25 craters. Radii are
                // 20–80 world units and rim heights 0.05–0.07, which is 7.5–10.5 units of the 150
                // height.
                int     craterCount     = (int)( definition.CraterDensity * 100 );
                for ( int i = 0; i < craterCount; ++i )
                {
                    generateCrater( new Vector2( UnityEngine.Random.Range( 0.0f, TotalSize ), UnityEngine.Random.Range( 0.0f, TotalSize ) ), UnityEngine.Random.Range( 20.0f, 80.0f ), UnityEngine.Random.Range( 0.05f, 0.07f ) );
                }
            }
            return true;
        }

        /// <summary>
        /// Draws a ring-shaped rim. The height is 0 inside outerRimTop (20–30% of the radius). It
        /// rises along a half sine to 1 at outerSize (70–80%), then falls back to 0 at the edge.
        /// Conversion to samples uses 1024/2000 = 0.512, so a 50-unit radius becomes round(25.6) +
        /// 1 = 27 samples.
        /// </summary>
        private void generateCrater( Vector2 position, float craterRadius, float craterHeight )
        {
            int     xCenter     = Mathf.RoundToInt( position.x * ( HeightmapSize - 1 ) / TotalSize );
            int     yCenter     = Mathf.RoundToInt( position.y * ( HeightmapSize - 1 ) / TotalSize );
            int     radius      = Mathf.RoundToInt( craterRadius * ( HeightmapSize - 1 ) / TotalSize ) + 1;

            float   outerRimTop = UnityEngine.Random.Range( 0.2f, 0.3f );
            float   outerSize   = UnityEngine.Random.Range( 0.7f, 0.8f );
            float   outerFactor = outerSize - outerRimTop;
            float   innerSize   = 1 - outerSize;

            for ( int j = -radius; j <= radius; ++j )
            {
                for ( int i = -radius; i <= radius; ++i )
                {
                    int     xHeightmap  = xCenter + j;
                    int     yHeightmap  = yCenter + i;
                    if ( xHeightmap >= 0 && xHeightmap < HeightmapSize && yHeightmap >= 0 && yHeightmap < HeightmapSize )
                    {
                        float       distance        = new Vector2( j, i ).magnitude / radius;
                        float       height          = 0;
                        if ( distance < outerRimTop )
                        {
                            height = 0;
                        }
                        else if ( distance < outerSize )
                        {
                            float   t       = ( distance - outerRimTop ) / outerFactor;
                            // t runs from 0 to 1, so the angle goes from −π/2 to π/2 and the
                            // height rises smoothly from 0 to 1.
                            height = ( Mathf.Sin( ( t - 0.5f ) * Mathf.PI ) + 1 ) * 0.5f;
                        }
                        else if ( distance < 1.0f )
                        {
                            float   t       = ( distance - outerSize ) / innerSize;
                            // Here the angle goes from π/2 to 3π/2, so the height falls from 1
                            // back to 0 at the crater edge.
                            height = ( Mathf.Sin( ( t + 0.5f ) * Mathf.PI ) + 1 ) * 0.5f;
                        }
                        else
                        {
                            height = 0;
                        }

                        height *= craterHeight;
                        if ( height > 0 )
                        {
                            height += UnityEngine.Random.Range( -0.01f, 0.01f );
                        }
                        // Positive terrain gets the rim added on top. Samples at zero or below are
                        // replaced instead. That includes corners of the bounding square outside
                        // the circle, where the height is 0, so those samples become 0 as well.
                        if ( mHeights[xHeightmap,yHeightmap] > 0.0f )
                        {
                            mHeights[xHeightmap,yHeightmap] += height;
                        }
                        else
                        {
                            mHeights[xHeightmap,yHeightmap] = height;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds four splat weights per texel from the unclamped heights, one heightmap sample per
        /// texel. Slope compares each sample with its +x and +z neighbours; the 1024-texel map
        /// against the 1025-sample grid keeps index + 1 in range. Only positive heights get a slope
        /// weight. The foundation layer starts at 0.
        /// </summary>
        private bool calculateTextures()
        {
            mAlphas = new float[AlphamapSize,AlphamapSize,AlphaLayers];
            int     horizontalFactor    = 1;
            int     verticalFactor      = 1;

            for ( int z = 0; z < AlphamapSize; ++z )
            {
                for ( int x = 0; x < AlphamapSize; ++x )
                {
                    int     xLocal  = x * horizontalFactor;
                    int     zLocal  = z * verticalFactor;
                    float   height  = mHeights[xLocal,zLocal];
                    float   height01 = Mathf.Clamp01( height );
                    float   slopy   = 0;
                    if ( height > 0.0f )
                    {
                        slopy = Mathf.Abs( height01 - Mathf.Clamp01( mHeights[xLocal + 1,zLocal] ) ) + Mathf.Abs( height01 - Mathf.Clamp01( mHeights[xLocal,zLocal + 1] ) );
                        // Height differences are converted to world units before the ramp. For
                        // example, a summed difference of 0.005 gives 0.75 units and a slope
                        // weight of (0.75 − 0.1)×0.4 = 0.26. A difference of 0.02 gives 3 units,
                        // which clamps to a full slope.
                        slopy *= Height;
                        slopy = Mathf.Clamp01( ( slopy - 0.1f ) * 0.4f );
                    }
                    // Second flat texture strength grows with absolute height, including negative
                    // heights. For example, h = 0.1 gives 0.75 − 0.25 = 0.5. flat2 is then scaled
                    // by flat1, and flat1's final weight takes the remainder.
                    float   height2     = Mathf.Clamp01( Mathf.Abs( height * 7.5f ) - 0.25f );
                    float   flat1       = Mathf.Clamp01( 1.0f - slopy );
                    float   flat2       = Mathf.Clamp01( flat1 * height2 );

                    mAlphas[x,z,TextureSlope] = slopy;
                    mAlphas[x,z,TextureFlat2] = flat2;
                    mAlphas[x,z,TextureFlat1] = Mathf.Clamp01( 1.0f - flat2 - slopy );

                    if ( Mathf.Abs( mAlphas[x,z,TextureSlope] + mAlphas[x,z,TextureFlat2] + mAlphas[x,z,TextureFlat1] - 1.0f ) > 0.01f )
                    {
                        Debug.LogWarning( "Cell has non 1 sun weights" );
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Detail cells sample every second height (indices 0..1022). Only near-ground heights
        /// between −0.015 and 0.005 get details. Each layer independently has a one-in-three chance
        /// (Range(0, 3) == 0) of a density from 1 to 4, since Unity's integer Range excludes its
        /// upper bound.
        /// </summary>
        private bool calculateDetails()
        {
            int     horizontalFactor    = 2;
            int     verticalFactor      = 2;

            mDetails = new int[DetailSize,DetailSize,DetailLayers];

            for ( int z = 0; z < DetailSize; ++z )
            {
                for ( int x = 0; x < DetailSize; ++x )
                {
                    int     xLocal  = x * horizontalFactor;
                    int     zLocal  = z * verticalFactor;
                    float   height  = mHeights[xLocal,zLocal];
                    if ( height > -0.015f && height < 0.005f )
                    {
                        for ( int i = 0; i < DetailLayers; ++i )
                        {
                            mDetails[x,z,i] = ( UnityEngine.Random.Range( 0, 3 ) == 0 ) ? UnityEngine.Random.Range( 1, 5 ) : 0;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Scans every second sample from 128 up to 896, leaving a 128-sample border (about 250
        /// units) free of rocks. Deep valleys get central rocks: 1 in 40 below −0.15, and 1 in 15
        /// below −0.2. Near-flat ground from 0 to 0.01 gets side rocks at 1 in 35. Side rocks are
        /// only considered when the planet has central rocks. Rocks sit at y 0 and are never on the
        /// Terrain objects themselves.
        /// </summary>
        private bool generateRocks()
        {
            mRocks = new GameObject();
            mRocks.name = "Rocks";
            int                 count               = 0;
            PlanetDefinition    planetDefinition    = PlanetManager.getCurrentPlanet().getDefinition();
            GameObject[]        rocks               = planetDefinition.CentralRocks;
            GameObject[]        sideRocks           = planetDefinition.SideRocks;
            int                 maxSize             = PatchDetailSize;
            for ( int z = maxSize; z < ( HeightmapSize - maxSize ); z += 2 )
            {
                for ( int x = maxSize; x < ( HeightmapSize - maxSize ); x += 2 )
                {
                    float           height      = mHeights[x,z];
                    GameObject      rock        = null;
                    if ( rocks.Length > 0 )
                    {
                        if ( height < -0.15f )
                        {
                            int         max         = ( height < -0.2f ) ? 15 : 40;
                            if ( UnityEngine.Random.Range( 0, max ) == 0 )
                            {
                                rock = UnityEngine.Object.Instantiate( rocks[UnityEngine.Random.Range( 0, rocks.Length )] );
                            }
                        }
                        else if ( sideRocks.Length > 0 && height >= 0.0f && height <= 0.01f && UnityEngine.Random.Range( 0, 35 ) == 0 )
                        {
                            rock = UnityEngine.Object.Instantiate( sideRocks[UnityEngine.Random.Range( 0, sideRocks.Length )] );
                        }
                    }

                    if ( rock != null )
                    {
                        // Sample index is converted to world position as 2000×index/1025.
                        float       xPos    = TotalSize * x / HeightmapSize;
                        float       zPos    = TotalSize * z / HeightmapSize;
                        rock.layer = Constants.LayerTerrainRocks;
                        rock.transform.position = new Vector3( xPos, 0, zPos );
                        rock.transform.parent = mRocks.transform;
                        rock.transform.rotation = Quaternion.Euler( 0, UnityEngine.Random.Range( 0.0f, 360.0f ), 0 );
                        rock.name = "Rock " + count;
                        GameObjectExtensions.setLayerRecursive( rock, Constants.LayerTerrainRocks );
                        float   scale   = UnityEngine.Random.Range( 0.75f, 1.5f );
                        rock.transform.localScale = new Vector3( scale, scale, scale );
                        mRockBounds.Add( getRockBounds( rock ) );
                        ++count;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Scales a cell's layer weights so they sum to 1. If the sum is 0, the division yields
        /// NaN.
        /// </summary>
        private static void normalizeCell( float[,,] alphas, int x, int y, int layers )
        {
            float   sum     = 0;
            for ( int i = 0; i < layers; ++i )
            {
                sum += alphas[x,y,i];
            }
            for ( int i = 0; i < layers; ++i )
            {
                alphas[x,y,i] /= sum;
            }
        }

        /// <summary>
        /// Only the seed is saved. Loading recreates the terrain by running the generation stages
        /// again from it.
        /// </summary>
        public void serialize( XmlNode parent, string name )
        {
            XmlNode     node    = Serialization.createNode( parent, name );
            Serialization.serializeInt( node, "seed", mSeed );
        }

        public void deserialize( XmlNode node )
        {
            mSeed = Serialization.deserializeInt( node["seed"] );
        }

        /// <summary>
        /// Indices past the end of the array return 0, so deeper recursion levels get no extra
        /// noise.
        /// </summary>
        public float getFactor( int index, float[] factors )
        {
            return ( index < factors.Length ) ? factors[index] : 0;
        }

        public bool hasTerrain()
        {
            return mTerrains != null;
        }

        /// <summary>
        /// Expects generateAssets to have built the grid. All patches share this one material
        /// instance.
        /// </summary>
        public Material getTerrainMaterial()
        {
            return mTerrainGrid[0,0].materialTemplate;
        }
        
        public Material getBackdropMaterial()
        {
            return mBackdropMaterial;
        }
        
        /// <summary>
        /// Static, so both timers are shared by every caller of flatten, the decal methods and
        /// clearDetails.
        /// </summary>
        private static PerformanceTimer mFlattenTimer   = new PerformanceTimer( "Terrain flattening" );
        private static PerformanceTimer mDecalTimer     = new PerformanceTimer( "Terrain adding decals" );

        /// <summary>
        /// Indexed by recursion depth in iterateGeneration. Depth 4 corresponds to squares of 65
        /// samples.
        /// </summary>
        private static readonly float[]     RandomFactors       = { 0.0f, 0.0f, 0.0f, 0.0f, 0.2f, 0.1f, 0.05f, 0.025f };
        /// <summary>
        /// Only depth 3 (129-sample squares) gets extra noise when far from the center.
        /// </summary>
        private static readonly float[]     DistantRandomFactors    = { 0.0f, 0.0f, 0.0f, 0.25f };
        /// <summary>
        /// 4×256 + 1, so the corner indices are 0 and 1024 and the patch seams share samples.
        /// </summary>
        private const int       HeightmapSize               = 1025;
        /// <summary>
        /// 4 patches × 256 texels, one texel per heightmap sample with the final sample row
        /// excluded.
        /// </summary>
        private const int       AlphamapSize                = 1024;
        private const int       AlphaLayers                 = 4;
        /// <summary>
        /// 4 patches × 128 cells, each cell sampling every second height.
        /// </summary>
        private const int       DetailSize                  = 512;
        private const int       DetailLayers                = 3;
        private const int       PatchCountX                 = 4;
        private const float     DetailDistance              = 250.0f;
        private const float     BaseMapDistance             = 4000.0f;
        /// <summary>
        /// 4 patches × 500 units along each axis.
        /// </summary>
        private const float     TotalSize                   = 2000.0f;
        /// <summary>
        /// World height that a normalized height of 1 maps to.
        /// </summary>
        private const float     Height                      = 150.0f;
        /// <summary>
        /// 256 + 1, which matches the 256-sample stride used when slicing mHeights.
        /// </summary>
        private const int       PatchHeightmapSize          = 257;
        private const int       PatchAlphamapSize           = 256;
        private const int       PatchDetailSize             = 128;
        private const float     PatchSize                   = 500;
        private const int       BackdropLayers              = 3;
        private const int       BackdropsPerLayer           = 7;
        private const float     BackdropMinScale            = 600.0f;
        private const float     BackdropMaxScale            = 1000.0f;
        private const float     BackdropCloseDistance       = 1420.0f;
        private const float     BackdropFarDistance         = 2500.0f;
        /// <summary>
        /// These constants double as splat layer indices and as the order of Planet.TerrainTexture
        /// values loaded in generateAssets.
        /// </summary>
        public const  int       TextureFlat1                = 0;
        public const  int       TextureFlat2                = 1;
        public const  int       TextureSlope                = 2;
        public const  int       TextureFoundations          = 3;
        /// <summary>
        /// Marks height samples that iterateGeneration has not yet filled.
        /// </summary>
        private const float     Invalid                     = float.MaxValue;

        private int                 mSeed                   = 0;
        /// <summary>
        /// Indexed [x, z] in heightmap samples. Set to null once generateAssets has copied it into
        /// the patches.
        /// </summary>
        private float[,]            mHeights                = null;
        private float[,,]           mAlphas                 = null;
        private int[,,]             mDetails                = null;
        private GameObject          mTerrains               = null;
        private GameObject          mRocks                  = null;

        /// <summary>
        /// Indexed [i, j], with i along world x and j along world z, each step 500 units.
        /// </summary>
        private Terrain[,]          mTerrainGrid            = null;
        private Vector3             mLastCameraPosition;
        private Vector3             mLastCameraDirection;
        private Material            mBackdropMaterial       = null;

        /// <summary>
        /// Collects the bounds of each rock that generateRocks places.
        /// </summary>
        List<Bounds>                mRockBounds             = new List<Bounds>();

        /// <summary>
        /// Holds the stage queue built by startGeneration and advanced by generate.
        /// </summary>
        private Loader              mLoader                 = null;
    }
}

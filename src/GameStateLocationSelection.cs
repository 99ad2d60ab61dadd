/*
 * Runs the new-game screen in two phases, and mSelectedPlanet chooses between them in both update
 * and onGui. At -1 the planets built by load sit side by side, the unlocked planet under the mouse
 * is enlarged and spun, and a click selects it. Once a planet is selected, the other planets are
 * hidden, and the chosen one slides and grows toward PlanetLocationSelectPos over mTransition.
 * Mouse drags then change latitude and longitude. Each GUI frame writes the name and the floored
 * coordinates into the Colony singleton. Start game sends a seed built from those coordinates,
 * plus the planet index, to GameManager, and destroy removes the scene and restores the field of
 * view saved in load.
 */
using UnityEngine;

namespace Planetbase
{
	public class GameStateLocationSelection : GameState
	{
		public GameStateLocationSelection()
		{
			// onPlanetSelected picks a new random longitude anyway when a planet is chosen.
			mLongitude = Random.Range(-180.0f, 180.0f);
		}

        public override bool load()
        {
            // Light
            GameObject lightGameObject = Singleton<MainLight>.getInstance().getGameObject();
            // The light pose is set before placePlanets runs at the end of load, because
            // placePlanets reads this light's position when it builds each planet's sun vector.
            lightGameObject.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
            lightGameObject.transform.position = new Vector3(5.0f, 5.0f, -10.0f);

            // Camera
            SimpleTransform cameraTransform = new SimpleTransform(Vector3.zero, Quaternion.Euler(0.0f, 0.0f, 0.0f));
            CameraManager.getInstance().transition(cameraTransform, 0.0f);
            Camera.main.backgroundColor = new Color(0.0f, 0.0f, 0.0f);
            // The current field of view is kept so destroy can restore it.
            mPreviousFov = Camera.main.fieldOfView;
            Camera.main.fieldOfView = 30.0f;

            // Scene
            mScene = new GameObject();
            // All planets and the background are parented to this root, so a single Destroy in
            // destroy removes them.
            mScene.name = "Scene";

            // Planets
            mPlanets = new GameObject[TypeList<Planet, PlanetList>.get().Count];
            // Each planet's index here matches its index in the planet list. mSelectedPlanet,
            // getPlanetPosition and the GUI loops all rely on that match.
            for (int i = 0; i < mPlanets.Length; ++i)
            {
                mPlanets[i] = createPlanet(TypeList<Planet, PlanetList>.get()[i], i);
            }
            GameObject backgroundObj = Object.Instantiate(ResourceList.getInstance().PrefabPlanetSelectionScene);
            backgroundObj.name = "background";
            backgroundObj.transform.SetParent(mScene.transform, false);
            placePlanets();

            return true;
        }

        public override void onGui()
        {
            // mSelectedPlanet is -1 while no planet has been chosen.
            if(mSelectedPlanet >= 0)
            {
                onLocationSelectGui();
            }
            else
            {
                onPlanetSelectGui();
            }
        }

        private void onPlanetSelectGui()
        {
            float centerX = Screen.width * 0.5f;
            float centerY = Screen.height * 0.5f;
            float menuHalfMargin = Screen.height * 0.1f;
            Vector2 buttonSize = GuiRenderer.getMenuButtonSize(FontSize.VeryLarge);

            // Title
            renderTitle(StringList.get("select_planet"));

            // Back
            Rect backButtonRect = new Rect(centerX - buttonSize.x * 0.5f, Screen.height - menuHalfMargin - buttonSize.y, buttonSize.x, buttonSize.y);
            if (mGuiRenderer.renderTitleButton(backButtonRect, StringList.get("back"), FontSize.VeryLarge, true))
            {
                GameManager.getInstance().setGameStateTitle();
            }

            GUIStyle planetNameStyle = new GUIStyle(mGuiRenderer.getLabelStyle(FontSize.VeryLarge, FontStyle.Bold, TextAnchor.MiddleCenter, FontType.Title));
            GUIStyle difficultyStyle = new GUIStyle(mGuiRenderer.getLabelStyle(FontSize.Large, FontStyle.Bold, TextAnchor.MiddleCenter, FontType.Title));
            float planetOffsetX = Screen.width * 0.200f;
            float planetOffsetY = Screen.height * 0.100f;

            // Planet name
            for (int i = 0; i < mPlanets.Length; ++i)
            {
                Planet planet = TypeList<Planet, PlanetList>.get()[i];
                // A planet is locked while it needs more milestones than the profile's total
                // completed count.
                bool locked = planet.getMilestonesToUnlock() > Singleton<Profile>.getInstance().getTotalMilestoneCount();

                // Planet 1 is centred and the others are spaced 30.5% of screen width apart. On a
                // 1920-wide screen, planet 0 is at 374.4 and planet 2 at 1545.6.
                float x = centerX + (i - 1) * Screen.width * 0.305f;
                GUI.Label(new Rect(x - planetOffsetX * 0.5f, centerY - Screen.height * 0.32f, planetOffsetX, planetOffsetY), planet.getName(), planetNameStyle);
                GUI.Label(new Rect(x - planetOffsetX * 0.5f, centerY - Screen.height * 0.28f, planetOffsetX, planetOffsetY), planet.getDifficultyString(), difficultyStyle);

                if (locked)
                {
                    // Locked planets show the milestones they need instead of a milestone gauge.
                    GUI.Label(new Rect(x - planetOffsetX * 0.5f, centerY + Screen.height * 0.175f, planetOffsetX, Screen.height * 0.100f), StringList.get("need_milestones", planet.getMilestonesToUnlock().ToString()), planetNameStyle);
                }
                else
                {
                    renderMilestoneGauge(i, x, centerY + Screen.height * 0.250f);
                }
            }

            // Tooltips
            mGuiRenderer.renderTooltip();
        }

        private void onLocationSelectGui()
        {
            float centerX = Screen.width * 0.5f;
            float centerY = Screen.height * 0.5f;
            float menuMargin = Screen.height * 0.1f;
            Vector2 buttonSize = GuiRenderer.getMenuButtonSize(FontSize.VeryLarge);

            // Nothing is drawn until the slide-in transition has finished.
            if (mTransition >= 1.0f)
            {
                Planet planet = TypeList<Planet, PlanetList>.get()[mSelectedPlanet];

                // Title
                renderTitle(StringList.get("select_location"));

                // Planet & Location
                float spacer = Screen.height * 0.05f;
                float boxWidth = spacer * 5.0f;
                float planetBoxX = Screen.width - menuMargin - boxWidth * 2.5f;
                GUIStyle fieldTitleStyle = new GUIStyle(mGuiRenderer.getLabelStyle(FontSize.Large, FontStyle.Bold, TextAnchor.UpperLeft, FontType.Title));
                GUIStyle textFieldStyle = new GUIStyle(mGuiRenderer.getTextFieldStyle(FontSize.Large, FontStyle.Bold));
                GUIStyle fieldValueStyle = new GUIStyle(mGuiRenderer.getLabelStyle(FontSize.Normal, FontStyle.Bold, TextAnchor.UpperLeft, FontType.Normal));

                float spacing = buttonSize.y * 0.75f;
                Rect textBox = new Rect(planetBoxX, centerY - Screen.height * 0.30f, buttonSize.x * 2.5f, buttonSize.y);
                GUI.Label(textBox, planet.getName(), fieldTitleStyle);
                textBox.y += spacing;
                GUI.Label(textBox, planet.getDescription(), fieldValueStyle);
                textBox.y += spacing * 2.0f;
                GUI.Label(textBox, StringList.get("characteristics"), fieldTitleStyle);
                textBox.y += spacing;
                GUI.Label(textBox, planet.getCharacteristicsString(), fieldValueStyle);
                textBox.y += spacing * 3.5f;
                GUI.Label(textBox, StringList.get("base_name"), fieldTitleStyle);
                textBox.y += spacing;
                Colony colony = Singleton<Colony>.getInstance();
                // TextField returns the edited text each frame, and it is written straight back,
                // so the colony name is the field's contents.
                colony.setName(GUI.TextField(new Rect(textBox.x, textBox.y, Screen.height * 0.25f, spacing * 0.75f), Singleton<Colony>.getInstance().getName(), textFieldStyle));
                // The coordinates are pushed every GUI frame, so Colony always matches the
                // planet's current rotation.
                colony.setLatitude(getLatitudeInt());
                colony.setLongitude(getLogitudeInt());
                textBox.y += spacing * 2.0f;
                GUI.Label(textBox, StringList.get("location"), fieldTitleStyle);
                textBox.y += spacing;
                GUI.Label(textBox, getLocationString(), fieldTitleStyle);

                // Back, Start game
                Rect backButtonRect = new Rect(centerX - buttonSize.x * 0.5f - menuMargin, Screen.height - menuMargin - spacer, buttonSize.x, buttonSize.y);
                if(mGuiRenderer.renderTitleButton(backButtonRect, StringList.get("back"), FontSize.VeryLarge, true))
                {
                    onLocationSelectCancelled();
                }
                // The start button reuses the back button's rectangle, shifted right.
                backButtonRect.x += buttonSize.x + menuMargin * 0.5f;
                if (planet.isAvailable())
                {
                    // The start button is disabled while the colony name is not valid.
                    GUI.enabled = Singleton<Colony>.getInstance().isValidName();
                    if (mGuiRenderer.renderTitleButton(backButtonRect, StringList.get("start_game"), FontSize.VeryLarge, true))
                    {
                        Debug.Log("Selected location: lat: " + getLatitudeInt()  + ", lon: " + getLogitudeInt());
                        GameManager.getInstance().setGameStateGameNew(getSeed(), mSelectedPlanet);
                    }
                }
                else
                {
                    // Planets that are not available get a disabled placeholder button instead of
                    // start.
                    GUI.enabled = false;
                    mGuiRenderer.renderTitleButton(backButtonRect, "Unimplemented", FontSize.VeryLarge, true);
                }

                // Crosshair
                GUI.enabled = true;
                Vector3 selectedPlanetPos = Camera.main.WorldToScreenPoint(PlanetLocationSelectPos);
                float crosshairSize = Screen.height * 0.25f;
                GUI.DrawTexture(new Rect(selectedPlanetPos.x - crosshairSize * 0.5f, selectedPlanetPos.y - crosshairSize * 0.5f, crosshairSize, crosshairSize), ResourceList.getInstance().TextureCrosshair);
            }
        }

        private string getLocationString()
        {
            return Util.getLocationString(getLatitudeInt(), getLogitudeInt());
        }

        private void renderTitle(string text)
        {
            float textWidth = Screen.width * 0.4f;
            float textHeight = Screen.height * 0.1f;
            float centerX = Screen.width * 0.5f;
            float centerY = Screen.height * 0.5f;

            GUIStyle titleStyle = new GUIStyle(mGuiRenderer.getLabelStyle(FontSize.Huge, FontStyle.Bold, TextAnchor.UpperCenter, FontType.Title));
            GUI.Label(new Rect(centerX - textWidth * 0.5f, centerY - Screen.height * 0.4f, textWidth, textHeight), text, titleStyle);
        }

        public void renderMilestoneGauge(int planetIndex, float x, float y)
        {
            GUIStyle planetNameStyle = mGuiRenderer.getLabelStyle(FontSize.VeryLarge, FontStyle.Bold, TextAnchor.UpperCenter, FontType.Normal);
            GUIStyle milestoneTitleStyle = mGuiRenderer.getLabelStyle(FontSize.VeryLarge, FontStyle.Bold, TextAnchor.UpperCenter, FontType.Title);
            float milestoneSize = GuiStyles.getIconSizeMedium();
            // The milestone count is used both to centre the icons and for the "done/total" label.
            int count = TypeList<Milestone, MilestoneList>.get().Count;
            for (int i = 0; i < count; ++i)
            {
                Milestone milestone = null;
                if(i < TypeList<Milestone, MilestoneList>.get().Count)
                {
                    milestone = TypeList<Milestone, MilestoneList>.get()[i];
                }

                bool completed = false;
                if(milestone != null)
                {
                    completed = Singleton<Profile>.getInstance().isMilestoneCompleted(planetIndex, milestone);
                }
                Texture2D texture = (completed ? ResourceList.getInstance().TextureMilestoneGaugeCompleted : ResourceList.getInstance().TextureMilestoneGauge);
                float margin = milestoneSize * 0.75f;
                // This offset centres the row of icons on x. For 4 milestones the offsets are
                // -1.5, -0.5, 0.5 and 1.5, stepped by 0.75 of an icon size.
                float offset = (float)(i) - count * 0.5f + 0.5f;
                Rect rect = new Rect(x + offset * margin - milestoneSize * 0.5f, y - milestoneSize, milestoneSize, milestoneSize);

                GUIContent content = new GUIContent();
                // The label has no text, only a tooltip carrying the milestone name over the icon.
                content.tooltip = milestone.getName();

                GUI.DrawTexture(rect, texture);                
                GUI.Label(rect, content, planetNameStyle);
            }

            float width = Screen.width * 0.1f;
            // Shows completed milestones for this planet out of the total count, for example
            // "2/4".
            string countString = Singleton<Profile>.getInstance().getMilestoneCount(planetIndex) + "/" + count;
            GUI.Label(new Rect(x - width * 0.5f, y + milestoneSize * 0.5f, width, Screen.height * 0.1f), countString, milestoneTitleStyle);
        }

        public override void update(float timeStep)
		{
            if(mSelectedPlanet >= 0)
            {
                updateLocationSelect(timeStep);
            }
            else
            {
                updatePlanetSelect(timeStep);
            }
        }

        private void updateLocationSelect(float timeStep)
        {
            if (mTransition < 1.0f)
            {
                // At a rate of 2 per second, the transition finishes in half a second. With a
                // timeStep of 0.1 it takes five updates.
                mTransition = Mathf.Clamp01(mTransition + timeStep * 2.0f);
                GameObject selectedPlanet = mPlanets[mSelectedPlanet];
                selectedPlanet.transform.position = Vector3.Lerp(getPlanetPosition(mSelectedPlanet), PlanetLocationSelectPos, mTransition);
                float scale = Mathf.Lerp(PlanetSelectScale, PlanetLocationSelectScale, mTransition);
                selectedPlanet.transform.localScale = new Vector3(scale, scale, scale);

                Transform selectedPlanetTransform = mPlanets[mSelectedPlanet].transform;
                // Latitude is applied about X, then longitude about Y, both scaled by the
                // transition, so the planet turns into place as it moves.
                selectedPlanetTransform.rotation = Quaternion.Euler(mLatitude * mTransition, 0.0f, 0.0f);
                selectedPlanetTransform.rotation *= Quaternion.Euler(0.0f, mLongitude * mTransition, 0.0f);
            }
            else
            {
                Transform selectedPlanetTransform = mPlanets[mSelectedPlanet].transform;
                selectedPlanetTransform.rotation = Quaternion.Euler(mLatitude, 0.0f, 0.0f);
                selectedPlanetTransform.rotation *= Quaternion.Euler(0.0f, mLongitude, 0.0f);
            }

            float longitudeAdd = 0.0f;
            float latitudeAdd = 0.0f;
            // Sensitivity is divided by screen height, so a drag of the same screen fraction turns
            // the planet by a similar amount. Latitude is twice as sensitive: at 1080, 4.63 versus
            // 9.26.
            float longitudeSensitivity = 5000.0f / Screen.height;
            float latitudeSensitivity = 10000.0f / Screen.height;
            if (Input.GetMouseButton(0))
            {
                // mLastMousePos is updated every frame, pressed or not, so the delta covers one
                // frame only. This uses Time.deltaTime, not timeStep.
                longitudeAdd = (mLastMousePos.x - Input.mousePosition.x) * Time.deltaTime * longitudeSensitivity;
                latitudeAdd = (Input.mousePosition.y - mLastMousePos.y) * Time.deltaTime * latitudeSensitivity;
            }

            // Grab the axis that has been moved the most, and discard the other one
            if (Mathf.Abs(longitudeAdd) > Mathf.Abs(latitudeAdd))
            {
                mLongitude += longitudeAdd;
            }
            else
            {
                // On a tie, including no drag at all, latitude takes the zero or equal change.
                mLatitude += latitudeAdd;
            }

            // Latitude stops at ±60. Longitude wraps by a single 360 step, so 185 becomes -175.
            mLatitude = Mathf.Clamp(mLatitude, -60.0f, 60.0f);
            if (mLongitude > 180.0f) mLongitude -= 360.0f;
            if (mLongitude < -180.0f) mLongitude += 360.0f;
            mLastMousePos = Input.mousePosition;
        }

        private void updatePlanetSelect(float timeStep)
        {
            // Positions and sun vectors are reset every frame of this phase, which also restores
            // the layout after a cancel.
            placePlanets();
            mHighlightedPlanet = -1;

            for (int i = 0; i < mPlanets.Length; ++i)
            {
                Vector3 screenPos = Camera.main.WorldToScreenPoint(mPlanets[i].transform.position);
                Vector2 screenPos2d = new Vector2(screenPos.x, Screen.height - screenPos.y);
                float distance = (screenPos2d - new Vector2(Input.mousePosition.x, Input.mousePosition.y)).magnitude;
                // Only unlocked planets within 10% of screen width of the mouse are highlighted.
                // If two qualify, the later index wins.
                if (distance < (Screen.width * 0.1f) && TypeList<Planet, PlanetList>.get()[i].getMilestonesToUnlock() <= Singleton<Profile>.getInstance().getTotalMilestoneCount())
                {
                    mHighlightedPlanet = i;
                }

                float scale = (mHighlightedPlanet != i ? PlanetSelectScale : PlanetSelectHighlightedScale);
                mPlanets[i].transform.localScale = new Vector3(scale, scale, scale);
            }

            if(mHighlightedPlanet != -1f)
            {
                // The highlighted planet spins about Y at 20 degrees per second, and any X or Z
                // rotation is dropped.
                Vector3 highlightedAngles = mPlanets[mHighlightedPlanet].transform.rotation.eulerAngles;
                mPlanets[mHighlightedPlanet].transform.rotation = Quaternion.Euler(0.0f, highlightedAngles.y + timeStep * 20.0f, 0.0f);
            }

            // Selection happens on mouse release over a highlighted planet.
            if (Input.GetMouseButtonUp(0) && mHighlightedPlanet != -1)
            {
                onPlanetSelected(mHighlightedPlanet);
            }
        }

        private void onPlanetSelected(int index)
        {
            // This must run before the colony name below, which reads the letter of the current
            // planet.
            Singleton<PlanetManager>.getInstance().setCurrentPlanetIndex(index);
            mSelectedPlanet = index;
            mHighlightedPlanet = -1;

            mTransition = 0.0f;
            mLatitude = 0.0f;
            mLongitude = Random.Range(-180.0f, 180.0f);

            for(int i=0; i<mPlanets.Length; ++i)
            {
                GameObject planet = mPlanets[i];
                // The other planets are hidden. onLocationSelectCancelled shows them again.
                if(i != index)
                {
                    planet.SetActive(false);
                }
            }

            Colony colony = Singleton<Colony>.getInstance();
            // Random.Range with ints excludes its upper bound, so the number appended is 1 to 99.
            colony.setName(StringList.get("base") + " " + PlanetManager.getCurrentPlanet().getLetter() + Random.Range(1, 100));
            colony.setLatitude(getLatitudeInt());
            colony.setLongitude(getLogitudeInt());
        }

        private void onLocationSelectCancelled()
        {
            mTransition = 0.0f;
            // Rotation, scale and transition are reset so the next selection animates from the
            // start. Positions are restored by placePlanets on the next update.
            mPlanets[mSelectedPlanet].transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
            mSelectedPlanet = -1;
            mHighlightedPlanet = -1;

            foreach (GameObject planet in mPlanets)
            {
                planet.SetActive(true);
                planet.transform.localScale = new Vector3(PlanetSelectScale, PlanetSelectScale, PlanetSelectScale);
            }
        }

        public override void destroy()
		{
			// Destroying the root also removes the planets and background parented to it in load.
			Object.Destroy(mScene);
            mScene = null;
            Camera.main.fieldOfView = mPreviousFov;
        }

        public override bool isCameraFixed()
        {
            return true;
        }

        private int getSeed()
        {
            // For longitude 45 and latitude -12, the seed is 45000 - 12 = 44988.
            return getLogitudeInt() * 1000 + getLatitudeInt();
        }

		public override bool shouldFadeIn()
		{
			return true;
		}

        private int getLatitudeInt()
        {
            // FloorToInt rounds toward negative infinity, so -12.3 becomes -13.
            return Mathf.FloorToInt(mLatitude);
        }

        private int getLogitudeInt()
        {
            return Mathf.FloorToInt(mLongitude);
        }

        private static readonly Vector3 PlanetPos = new Vector3(0.0f, 0.0f, 5.0f);
        /// <summary>
        /// This is where the selected planet ends up, and where the crosshair is drawn.
        /// </summary>
        private static readonly Vector3 PlanetLocationSelectPos = new Vector3(-0.55f, 0.0f, 5.0f);
        private static readonly float PlanetSelectScale = 0.9f;
        /// <summary>
        /// The highlighted scale is only slightly larger than the normal selection scale.
        /// </summary>
        private static readonly float PlanetSelectHighlightedScale = 0.91f;
        private static readonly float PlanetLocationSelectScale = 1.5f;

        private float mLongitude;
        private float mLatitude;
        /// <summary>
        /// This Vector3 is initialised from Vector2.zero through Unity's implicit conversion.
        /// </summary>
        private Vector3 mLastMousePos = Vector2.zero;
        private GuiRenderer mGuiRenderer = new GuiRenderer();
        private GameObject[] mPlanets;
        /// <summary>
        /// -1 means the planet-choice phase, and any other value is an index into mPlanets.
        /// </summary>
        private int mSelectedPlanet = -1;
        private int mHighlightedPlanet = -1;
        private GameObject mScene;
		private float mPreviousFov;
        /// <summary>
        /// The selected planet's slide-in progresses from 0 to 1.
        /// </summary>
        private float mTransition;

        private void placePlanets()
        {
            for (int i = 0; i < mPlanets.Length; ++i)
            {
                mPlanets[i].transform.position = getPlanetPosition(i);

                Planet planet = TypeList<Planet, PlanetList>.get()[i];
                Renderer[] renderers = mPlanets[i].GetComponentsInChildren<Renderer>();
                foreach (Renderer renderer in renderers)
                {
                    // Locked planets get a fixed sun offset instead of the main light's position.
                    bool locked = planet.getMilestonesToUnlock() > Singleton<Profile>.getInstance().getTotalMilestoneCount();
                    Vector3 sunPos = mPlanets[i].transform.position + Singleton<MainLight>.getInstance().getGameObject().transform.position;
                    if (locked)
                    {
                        sunPos = mPlanets[i].transform.position + new Vector3(25.0f, 25.0f, 50.0f);
                    }
                    // sharedMaterial is the material asset itself, so the value reaches every
                    // renderer that uses it.
                    renderer.sharedMaterial.SetVector(ShaderProperty.SunPos, sunPos);
                }
            }
        }

        private Vector3 getPlanetPosition(int i)
        {
            // This takes the world x at 20% of screen width, at planet depth. With the camera set
            // at the origin in load, it is negative, so planet 1 sits at PlanetPos and planets 0
            // and 2 are mirrored to its left and right.
            Vector3 rightScreenPos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * 0.2f, 0.0f, PlanetPos.z));
            return PlanetPos - (i - 1) * new Vector3(rightScreenPos.x, 0.0f, 0.0f);
        }

        private GameObject createPlanet(Planet planet, int index)
        {
            // The object is named after the planet's runtime type and starts at the normal
            // selection scale and position.
            GameObject result = Object.Instantiate(planet.getPrefab());
            result.name = "Planet (" + planet.GetType().Name + ")";
            result.transform.localScale = new Vector3(PlanetSelectScale, PlanetSelectScale, PlanetSelectScale);
            result.transform.SetParent(mScene.transform, false);
            result.transform.position = getPlanetPosition(index);
            return result;
        }
    }
}

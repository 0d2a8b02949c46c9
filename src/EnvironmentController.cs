/*
 * Recolours and lights a level as the player progresses, and plays its ending. At Awake it walks
 * the configured parents to collect renderers and lights, caches per-object materials, and applies
 * the initial palette entry to block tints, light colours, light-mesh materials, fog and the
 * tower. Checkpoint, respawn and reload events then drive it. Checkpoints either cycle the colour
 * and pulse emission, fade each colour to white in turn (drain mode), or speed up a
 * self-restarting glow loop (repeating mode). Once the ending flag is set, rapid pulses, an
 * over-glow and a fade to black run in order before EndGame loads the next level. Many coroutines
 * write the same material properties, so respawn and reload stop them all before restarting what
 * is needed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class EnvironmentController : MonoBehaviour 
{
		/// <summary>
		/// Applied at Awake and again on every reload through SwitchToInitialColor.
		/// </summary>
		public EnvironmentColor initColor;

        public enum EnvironmentColor {blue, red, yellow, black, white};

	    /// <summary>
	    /// Assigned in Awake with no check, so the most recently awakened controller is the one
	    /// other code reaches.
	    /// </summary>
	    public static EnvironmentController Instance;

	    /// <summary>
	    /// Both parents are walked at Awake. Blocks are collected recursively and only through
	    /// active children. Light meshes are expected to hold their Light on their first child.
	    /// </summary>
	    public Transform blocksParent, lightsParent;
	    public Transform additionalBlocksParent;

	    /// <summary>
	    /// When set, Start switches to white and raises the ending flag after five seconds.
	    /// </summary>
	    public bool testEndingSequence;

	    [Header("Ending Sequence")]
	    public bool cameraShake;

	    /// <summary>
	    /// Captured at the end of Awake and written back on destroy and on quit, because
	    /// SkyBoxFadeToBlack changes the tint on the scene's skybox material directly.
	    /// </summary>
	    private Color skyBoxStartColor;
	    /// <summary>
	    /// Emission peak used by the final glow-in and the rapid pulses. It is twice the 3 returned
	    /// by GetHighGlowValue.
	    /// </summary>
	    private const float overGlowValue = 6f;
	
        [Header("Repeating Glow")]
        public bool repeatingGlow;

	    [Header("Drain On Checkpoint")]
	    public bool checkpointDrain;
	    /// <summary>
	    /// True while the drain pulse loop should keep repeating. TurnPulsingGlowOff clears it
	    /// after colorDrainDuration.
	    /// </summary>
	    private bool currentlyPulsing;
	    /// <summary>
	    /// Set when a drain starts and cleared when ColorLerp completes. A respawn while it is set
	    /// snaps the draining colour to white.
	    /// </summary>
	    private bool changingToWhite;
	    /// <summary>
	    /// Counts drained colours. At 3, SetNextColor stops cycling and checkpoints turn the tower
	    /// particles green.
	    /// </summary>
	    private int colorsDrained;

    	[Header("Colours")]
		public Color blueTint, redTint, yellowTint;        
		public Color blueLight, redLight, yellowLight;
		public Color blueFog, redFog, yellowFog, whiteFog, blackFog;	

		/// <summary>
		/// Live copies of the inspector palette. SetCurrentColorToWhite overwrites one colour's
		/// entries, so a drained colour stays white whenever the cycle returns to it, until
		/// InitCurrentColors restores them on reload.
		/// </summary>
		private Color currentBlueTint, currentRedTint, currentYellowTint;        
		private Color currentBlueLight, currentRedLight, currentYellowLight;
		private Color currentBlueFog, currentRedFog, currentYellowFog;	
		
		private EnvironmentColor currentColor;
		private List<GameObject> environmentObjects;
		private List<Light> lights;
		private List<GameObject> lightMeshes;
	
		/// <summary>
		/// Index-aligned with environmentObjects and lightMeshes. Renderer.material gives each
		/// object its own material instance, so writes here do not touch shared assets.
		/// </summary>
		private Material[] environmentMaterials, lightParentMaterials;
		/// <summary>
		/// blackTint is built by InitColor in Awake with an alpha argument of 255. whiteTint is
		/// Color.white.
		/// </summary>
		private Color blackTint, whiteTint;
		
		[HideInInspector]
		public bool endingSequenceActived;
		/// <summary>
		/// After SwitchToInitialColor this is false, so the first SetNextColor call only arms it
		/// and the initial colour survives the first checkpoint.
		/// </summary>
		private bool allowColorSwitch;
		
		/// <summary>
		/// In drain mode, the first checkpoint only glows and sets this. Draining begins from the
		/// next checkpoint.
		/// </summary>
		private bool allowColorDrain;

		/// <summary>
		/// The very first ActivateGlow call only sets this and returns. Nothing in this class
		/// clears it again.
		/// </summary>
		private bool allowGlow;

		public bool showDistanceFog = true;
		public bool showHeightFog = true;
	
		private TowerController towerController;

    	public LayerMask lightLayerMask;

	    /// <summary>
	    /// Length of the final fade of lights, fog, skybox and tints to black, and of
	    /// ReduceGlowToZero.
	    /// </summary>
	    private float endingDrainDuration = 5f;
        public bool changeColorOnRepeat = true;
	    public float colorDrainDuration = 5f;
	    public bool pulseDuringDrain = true;
	
	    /// <summary>
	    /// In and out durations of each pulse repeated while a colour drains. The last pulse uses
	    /// the separate, slower pair below.
	    /// </summary>
	    public float pulseInTime = 0.1f;
	    public float pulseOutTime = 0.5f;
	
	    public float lastPulseInTime = 1f;
	    public float lastPulseOutTime = 1f;
	
		/// <summary>
		/// Durations of a normal glow pulse. IncreaseGlowRate shortens both on each checkpoint in
		/// repeating mode, and OnReload puts back 0.5 and 1.
		/// </summary>
		private float glowInDuration = 0.5f;
		private float glowOutDuration = 1f;
		
	    /// <summary>
	    /// Seconds the repeating-glow loop holds full glow before starting the ending.
	    /// </summary>
	    private float endingSequenceColorHoldTime = 2f;

		private void Awake()
    	{
			// The order below matters. The arrays and tower reference must exist before any colour
			// is applied, and the palette copies and blackTint must be set before
			// SwitchToInitialColor reads them.
			Instance = this;

			towerController = GetComponent<TowerController>();

			InitEnvironmentController();
			
			InitCurrentColors();

            InitColor(out blackTint, 0, 0, 0, 255);

			whiteTint = Color.white;
						
			SwitchToInitialColor();

			if (repeatingGlow)
			{
                ActivateRepeatingGlow();
			}

			// Read last, after the initial colour is applied. Nothing before this point touches
			// the skybox.
			skyBoxStartColor = RenderSettings.skybox.GetColor("_Tint");
		}

		private void Start()
		{
			// Subscriptions happen in Start rather than Awake so that each manager's Instance,
			// assigned in its own Awake, already exists. Missing managers are skipped.
			if (RespawnManager.Instance != null)
			{
				RespawnManager.Instance.OnRespawn += OnRespawn;
			}
			
			if (ReloadManager.Instance != null)
			{
				ReloadManager.Instance.OnReload += OnReload;
			}
			
			if (ObjectStateManager.Instance != null)
			{
				ObjectStateManager.Instance.OnUpdateState += UpdateNewCheckpoint;
			}

			// Runs after subscribing, so a test ending still reacts to respawns.
			if (testEndingSequence)
			{
				TestEndingSequence();
			}
	}

	    private void TestEndingSequence()
	    {
	        // White makes SetNextColor fall through to blue if it is called later.
	        SwitchColor(EnvironmentColor.white);

	        StartCoroutine(InitEndingSequence(5));
	    }

        public void ActivateEndingSequence()
        {
            StartCoroutine(InitEndingSequence());
        }
	
	    /// <summary>
	    /// In repeating mode this only raises the flag. The running RepeatingGlow loop notices it
	    /// on its next pass and starts the ending after glowing to full and holding.
	    /// </summary>
	    private IEnumerator InitEndingSequence(float delay = 0)
	    {
	        yield return new WaitForSeconds(delay);

            Debug.Log("Ending sequence activated");

            endingSequenceActived = true;

            if (!repeatingGlow)
            {
                StartCoroutine(StartEndingSequence());
            }
	    }

		private void OnDestroy()
		{
			// Unsubscribes from the same three events that Start hooked, so destroyed controllers
			// are not called back.
			if (RespawnManager.Instance != null)
			{
				RespawnManager.Instance.OnRespawn -= OnRespawn;
			}

			if (ReloadManager.Instance != null)
			{
				ReloadManager.Instance.OnReload -= OnReload;
			}

			if (ObjectStateManager.Instance != null)
			{
				ObjectStateManager.Instance.OnUpdateState -= UpdateNewCheckpoint;
			}

            RenderSettings.skybox.SetColor("_Tint", skyBoxStartColor);
		}

        private void OnApplicationQuit()
        {
            RenderSettings.skybox.SetColor("_Tint", skyBoxStartColor);
        }

		private void OnRespawn()
		{
			// Kills any half-finished drain, glow or ending coroutine so they stop fighting over
			// the same materials.
			StopAllCoroutines();

			// A drain cut off mid-fade would leave colours partly tinted. Marking the colour white
			// for good and reapplying it finishes the drain instantly. colorsDrained was already
			// counted when the drain began.
			if (changingToWhite)
			{
                changingToWhite = false;
				
				SetCurrentColorToWhite(currentColor);
				SwitchColor(currentColor);
			}
					
			// Passing true bypasses the drain-mode check in ActivateGlow, so a respawn always
			// pulses unless the ending is active.
			ActivateGlow(true);

			// Starts again what was stopped above: the repeating glow (which runs the ending in that
			// mode) or the ending sequence.
			if (repeatingGlow)
			{
				ActivateRepeatingGlow();
			}
			else if (endingSequenceActived)
			{
				StartCoroutine(StartEndingSequence());
			}
		}

		private void OnReload()
		{
			// Unlike a respawn, a reload undoes all progress: drain counters, the arm flags,
			// drained palette entries and the shortened glow timing.
			StopAllCoroutines();

			allowColorDrain = false;
            allowColorSwitch = false;

			colorsDrained = 0;
			changingToWhite = false;

			// Drained colours and the glow rate that checkpoints shortened go back to their start.
			InitCurrentColors();
			glowInDuration = 0.5f;
			glowOutDuration = 1f;

		    // Tower particles only change colour in drain mode, so only that mode resets them.
		    if (checkpointDrain)
		    {
		        towerController.ChangeParticleColorToDefault();
		    }

            SwitchToInitialColor();

			if (repeatingGlow)
			{
				ActivateRepeatingGlow();
			}
		}
	
		private void UpdateNewCheckpoint()
		{
		    // Worked example in drain mode, starting blue. The first checkpoint only arms
		    // switching and draining; its glow is also swallowed if ActivateGlow was never called
		    // before. The second checkpoint switches to red and drains it (count 1), the third
		    // yellow (2), the fourth blue (3). From the fifth on, SetNextColor does nothing, the
		    // particles turn green, and a glow plays because the count is at 3.
		    if (repeatingGlow)
		    {
		        IncreaseGlowRate();
		    }
		    else
		    {
                SetNextColor();

		        if (!checkpointDrain)
		        {
		            ActivateGlow();
		        }
		        else
		        {
                    if (allowColorDrain)
                    {
                        if (colorsDrained < 3)
                        {
                            DrainCurrentColor();
                        }
                        else
                        {
                            towerController.ChangeParticleColorGreen();
                            ActivateGlow();
                        }
                    }
                    else
                    {
                        ActivateGlow();
                        allowColorDrain = true;
                    }
		        }
		    }
		}
		
		private void InitialiseEnvironmentArrays()
		{
			// Blocks and lights must be collected before their materials can be cached by index.
			InitBlockArray();
			InitLightArrays();

			PopulateMaterialArray();
		}

	    private void InitBlockArray()
	    {
	        environmentObjects = new List<GameObject>();

	        // The additional parent is optional and appended after the main one.
	        SortBlockData(blocksParent);

	        if (additionalBlocksParent != null)
	        {
	            SortBlockData(additionalBlocksParent);
	        }
	    }

	    private void SortBlockData(Transform envParent)
	    {
	        // Depth-first: a block is added before its children. An inactive child is skipped
	        // together with its whole subtree, even if its descendants are active.
	        for (int i = 0; i < envParent.childCount; i++)
	        {
	            GameObject child = envParent.GetChild(i).gameObject;

	            if (child.activeSelf)
	            {
	                AddBlockData(child);

                    if (child.transform.childCount > 0)
                    {
                        SortBlockData(child.transform);
                    }
	            }
	        }
	    }

	    private void AddBlockData(GameObject block)
	    {
	        // Objects without a Renderer are not stored, though SortBlockData still searches their
	        // children.
	        if (block.GetComponent<Renderer>() != null)
	        {
                environmentObjects.Add(block);
            }
	    }		
		
		private void InitLightArrays()
		{
			lights = new List<Light>();
			lightMeshes = new List<GameObject>();

            SortLights(lightsParent);
		}

        private void SortLights(Transform parent)
        {
            // A child with a Renderer counts as a light mesh and its own children are not
            // searched. Only renderer-less children are descended into. Active state is not
            // checked here.
            for (int i = 0; i < parent.childCount; i++)
            {
                GameObject lightObject = parent.GetChild(i).gameObject;

                if (lightObject.GetComponent<Renderer>() != null)
                {
                    AddLightData(lightObject);
                }
                else if (lightObject.transform.childCount > 0)
                {
                    SortLights(lightObject.transform);
                }
            }
        }

        private void AddLightData(GameObject lightMesh)
        {
            // Precondition: the first child of each light mesh carries the Light. The mesh and its
            // Light are added together, so lights and lightMeshes always stay the same length and
            // share indices.
            lightMeshes.Add(lightMesh);
            Light newLight = lightMesh.transform.GetChild(0).GetComponent<Light>();
            lights.Add(newLight);
        }

		private void PopulateMaterialArray()
		{
			// Arrays are sized from the lists, so index i in each array matches element i in its
			// list.
			environmentMaterials = new Material[environmentObjects.Count];
			lightParentMaterials = new Material[lightMeshes.Count];

			for (int i = 0; i < environmentObjects.Count; i++)
			{
				environmentMaterials[i] = environmentObjects[i].GetComponent<Renderer>().material;
			}
			
			for (int i = 0; i < lightMeshes.Count; i++)
			{
				lightParentMaterials[i] = lightMeshes[i].GetComponent<Renderer>().material;
			}
		}

        private void InitEnvironmentController()
        {
            // The lists must be built first, because the light and layer setup below loop over
            // them.
            InitialiseEnvironmentArrays();

            InitLights();
            InitEnvironmentLayer();

            InitFog();
        }



		private void InitFog()
		{
		    // In ExponentialSquared mode Unity uses the density. The start and end distances only
		    // matter for linear fog.
		    if (showDistanceFog)
		    {
                RenderSettings.fog = true;
                RenderSettings.fogMode = FogMode.ExponentialSquared;
                RenderSettings.fogDensity = 0.00005f;
                RenderSettings.fogStartDistance = 0f;
                RenderSettings.fogEndDistance = 20000f;
            }
            else
		    {
                RenderSettings.fog = false;
            }
			
			
		}

        private void InitCurrentColors()
        {
			// Resets every palette copy to its inspector value, undoing any drain to white.
			currentBlueTint = blueTint;
			currentRedTint = redTint;
			currentYellowTint = yellowTint;

			currentBlueLight = blueLight;
			currentRedLight = redLight;
			currentYellowLight = yellowLight;

			currentBlueFog = blueFog;
			currentRedFog = redFog;
			currentYellowFog = yellowFog;
        }

        private void InitLights()
        {
            for (int i = 0; i < lights.Count; i++)
            {
                // Restricts which layers every collected light affects.
                lights[i].cullingMask = lightLayerMask;
            }
        }

        private void InitEnvironmentLayer()
        {
            for (int i = 0; i < environmentObjects.Count; i++)
            {
                // Blocks and light meshes are put on layer 15.
                environmentObjects[i].layer = 15;
            }
			
			for (int i = 0; i < lightMeshes.Count; i++)
			{
				lightMeshes[i].layer = 15;
			}
        }

		/// <summary>
		/// The out parameter must have every field assigned before returning, which these four
		/// lines do.
		/// </summary>
		private void InitColor(out Color colorBase, float r, float g, float b, float a = 1)
		{
			colorBase.r = r;
			colorBase.g = g;
			colorBase.b = b;
			colorBase.a = a;
		}
		
        private Color GetCurrentBlockColor(EnvironmentColor color)
        {
            // Black and white have no case, so both return whiteTint.
            Color returnColor = whiteTint;

            switch (color)
            {
                case EnvironmentColor.blue:
                    returnColor = currentBlueTint;
                    break;
                case EnvironmentColor.red:
                    returnColor = currentRedTint;
                    break;
                case EnvironmentColor.yellow:
                    returnColor = currentYellowTint;
                    break;
            }

            return returnColor;
        }

        private Color GetCurrentFogColor(EnvironmentColor color)
        {
            // Black and white have no case, so both return whiteFog. DrainCurrentColor uses this
            // value as its fog fade start.
            Color returnColor = whiteFog;

            switch (color)
            {
                case EnvironmentColor.blue:
                    returnColor = currentBlueFog;
                    break;
                case EnvironmentColor.red:
                    returnColor = currentRedFog;
                    break;
                case EnvironmentColor.yellow:
                    returnColor = currentYellowFog;
                    break;
            }

            return returnColor;
        }

		private void SwitchToInitialColor()
		{
		    SwitchColor(initColor);
            // Disarmed after switching, so the next SetNextColor call is swallowed.
            allowColorSwitch = false;
		}		
		
        private void SetCurrentColorToWhite(EnvironmentColor color)
        {
            // Tint and light both become white, and fog becomes whiteFog. Black and white have no
            // case, so they are left as they are.
            switch (color)
            {
                case EnvironmentColor.blue:
                    currentBlueTint = whiteTint;
                    currentBlueLight = whiteTint;
                    currentBlueFog = whiteFog;
                    break;
                case EnvironmentColor.red:
                    currentRedTint = whiteTint;
                    currentRedLight = whiteTint;
                    currentRedFog = whiteFog;
                    break;
                case EnvironmentColor.yellow:
                    currentYellowTint = whiteTint;
                    currentYellowLight = whiteTint;
                    currentYellowFog = whiteFog;
                    break;
            }
        }

	    public void SwitchColor(EnvironmentColor color)
		{
			// Recorded first, so the glow lookups and later cycling see the new colour even while
			// a coroutine is running.
			currentColor = color;

			for (int i = 0; i < environmentObjects.Count; i++)
			{
				// SwitchEnvironmentColor also updates the tower on every iteration, so with no
				// blocks the tower colour is not changed here.
				SwitchEnvironmentColor(environmentMaterials[i], color);
			}

			for (int i = 0; i < lights.Count; i++)
			{
				SwitchLightColor(lights[i], color);
			}

			for (int i = 0; i < lightMeshes.Count; i++)
			{
				SwitchLightParentColor(lightParentMaterials[i], color);
			}

			// Fog is set even when both lists are empty.
			SwitchFogColor(color);

		}

		public void SetNextColor()
		{
			// The first call after SwitchToInitialColor or a reload only arms switching. Every
			// later call advances the colour.
			if (!allowColorSwitch)
			{
				allowColorSwitch = true;
				return;
			}
			
		    // All three colours are drained, so the colour is held where it is.
		    if (colorsDrained >= 3) return;

			EnvironmentColor newColor = EnvironmentColor.blue;

			// Cycles blue to red to yellow to blue. Black or white has no case and falls back to
			// blue.
			switch (currentColor)
			{
				case EnvironmentColor.blue:
					newColor = EnvironmentColor.red;
					break;

				case EnvironmentColor.red:
					newColor = EnvironmentColor.yellow;
					break;

				case EnvironmentColor.yellow:
					newColor = EnvironmentColor.blue;
					break;
				default:
					break;
			}

			SwitchColor(newColor);
		}

	    public void SetMenuNextColor()
	    {
	        // Forces arming so a menu press always advances, though it still stops once three
	        // colours are drained.
	        allowColorSwitch = true;
            SetNextColor();
	    }

	    public void SetMenuPreviousColor()
	    {
	        EnvironmentColor newColor = EnvironmentColor.blue;

	        // The reverse cycle: blue to yellow to red to blue. Black or white falls back to blue.
	        switch (currentColor)
	        {
	            case EnvironmentColor.blue:
	                newColor = EnvironmentColor.yellow;
	                break;

	            case EnvironmentColor.red:
	                newColor = EnvironmentColor.blue;
	                break;

	            case EnvironmentColor.yellow:
	                newColor = EnvironmentColor.red;
	                break;
	            default:
	                break;
	        }

            SwitchColor(newColor);
	    }

	    private EnvironmentColor GetRandomColor()
		{
			// The integer overload excludes the maximum, so pick is 1, 2 or 3 and the result is
			// never black or white.
			int pick = Random.Range(1, 4);
			
			EnvironmentColor newColor = EnvironmentColor.blue;
			
			switch (pick)
			{
				case 1:
					newColor = EnvironmentColor.blue;
					break;
				
				case 2:
					newColor = EnvironmentColor.red;
					break;
				
				case 3:
					newColor = EnvironmentColor.yellow;
					break;
			}
								
			return newColor;
		}

		private void SetRandomColours()
		{


			// Each block gets its own independent pick.
			for (int i = 0; i < environmentObjects.Count; i++)
			{				
				EnvironmentColor newColor = GetRandomColor();
				
				SwitchEnvironmentColor(environmentMaterials[i], newColor);
			}

			// Each light and its mesh share one pick. Index i is valid in lightParentMaterials
			// because lights and lightMeshes are filled together.
			for (int i = 0; i < lights.Count; i++)
			{
				EnvironmentColor newColor = GetRandomColor();
				
				SwitchLightColor(lights[i], newColor);
				SwitchLightParentColor(lightParentMaterials[i], newColor);
			}
		}

		private void SwitchEnvironmentColor(Material mat, EnvironmentColor color)
		{
			// The tower follows the block tint for every case except black, which leaves the tower
			// as it was.
			switch (color)
			{
				case EnvironmentColor.blue:
			        mat.SetColor("_Tint", currentBlueTint);
                    towerController.UpdateTowerColor(currentBlueTint);
					break;
				
				case EnvironmentColor.red:
				    mat.SetColor("_Tint", currentRedTint);
                    towerController.UpdateTowerColor(currentRedTint);
					break;
				
				case EnvironmentColor.yellow:
			        mat.SetColor("_Tint", currentYellowTint);
                    towerController.UpdateTowerColor(currentYellowTint);
					break;
				
				case EnvironmentColor.black:
					mat.SetColor("_Tint", blackTint);
				    break;
				
				case EnvironmentColor.white:
					mat.SetColor("_Tint", whiteTint);
				    towerController.UpdateTowerColor(whiteTint);
					break;
			}
			
		}

		private void SwitchLightColor(Light light, EnvironmentColor color)
		{
			// The tower receives Unity's plain colour constants, not the palette light colour.
			// Black has no case, so both the light and the tower are left unchanged.
			switch (color)
			{
				case EnvironmentColor.blue:
					light.color = currentBlueLight;
                    towerController.ChangeLightColor(Color.blue);
					break;
				
				case EnvironmentColor.red:
					light.color = currentRedLight;
                    towerController.ChangeLightColor(Color.red);
					break;
				
				case EnvironmentColor.yellow:
					light.color = currentYellowLight;
                    towerController.ChangeLightColor(Color.yellow);
					break;
				
				case EnvironmentColor.white:
					light.color = Color.white;
                    towerController.ChangeLightColor(Color.white);
					break;
			}
		}
		
		private void SwitchLightParentColor(Material mat, EnvironmentColor color)
		{
			// Light-mesh materials use the "_Color" property, while block materials use "_Tint".
			string name = "_Color";
			switch (color)
			{
				case EnvironmentColor.blue:
					mat.SetColor(name, currentBlueTint);
					break;
				
				case EnvironmentColor.red:
					mat.SetColor(name, currentRedTint);
					break;
				
				case EnvironmentColor.yellow:
					mat.SetColor(name, currentYellowTint);
					break;
				
				case EnvironmentColor.black:
					mat.SetColor(name, blackTint);
				    break;
				
				case EnvironmentColor.white:
					mat.SetColor(name, whiteTint);
					break;
			}
		}
		
		private void SwitchFogColor(EnvironmentColor color)
		{
			// Black has no case, so the fog keeps its previous colour.
			switch (color)
			{
				case EnvironmentColor.blue:
					RenderSettings.fogColor = currentBlueFog;
					break;
                
				case EnvironmentColor.red:
					RenderSettings.fogColor = currentRedFog;
					break;
                
				case EnvironmentColor.yellow:
					RenderSettings.fogColor = currentYellowFog;
					break;
				
				case EnvironmentColor.white:
					RenderSettings.fogColor = whiteFog;
					break;
			}
		}
		
		private IEnumerator ColorLerp(Color finalColor, float duration)
		{
			float t = 0; 
			// The start colour is read from the first block material and then written to all of
			// them, so at least one block is needed.
			Color startColor = environmentMaterials[0].GetColor("_Tint");

            Color lerpedColor = startColor;

			while (t < duration)
			{
				lerpedColor = Color.Lerp(startColor, finalColor, t / duration);
				
                for (int i = 0; i < environmentObjects.Count; i++)
				{
					environmentMaterials[i].SetColor("_Tint", lerpedColor);
				}
				
                for (int i = 0; i < lightParentMaterials.Length; i++)
				{
					lightParentMaterials[i].SetColor("_Color", lerpedColor);
				}

			    for (int i = 0; i < lights.Count; i++)
			    {
			        // Lights take the same lerped value as the tints, not the light palette.
			        lights[i].color = lerpedColor;
			        towerController.ChangeLightColor(lerpedColor);
			    }
                
				// The loop exits once t reaches duration, so the last written value is from the
				// frame just before and stops slightly short of finalColor.
				t += Time.deltaTime;
				yield return null;
			}

			startColor = lerpedColor;
            // Clearing the flag only after a full fade means a later respawn does not reapply
            // white.
            towerController.UpdateTowerColor(lerpedColor);
		    changingToWhite = false;
		}		
		
		private IEnumerator FogColorLerp(Color startColor, Color finalColor, float duration)
		{
			
			// Fades only RenderSettings.fogColor, from the caller's start value. Like ColorLerp,
			// it stops a frame short of finalColor.
			float t = 0;
		    Color lerpedColor = startColor;

			while (t < duration)
			{
			    lerpedColor = Color.Lerp(startColor, finalColor, t / duration);
			    
				RenderSettings.fogColor = lerpedColor;

                t += Time.deltaTime;
				yield return null;
			}
		}

	    public EnvironmentColor GetCurrentEnvironmentColor()
	    {
	        return currentColor;
	    }
	
        private void SetGlow(Material mat, float value)
        {
            // Sets emission on one block material. All glow coroutines write through this.
            mat.SetFloat("_EmissionStrength", value);
        }
	
		private float GetHighGlowValue()
		{
            float glowValue = 0;
				
			// 3 for every colour except black, which gets 0.
			switch (currentColor)
		    {
		        case EnvironmentColor.blue:
		            glowValue = 3f;
		            break;

                case EnvironmentColor.red:
                    glowValue = 3f;
		            break;

                case EnvironmentColor.yellow:
                    glowValue = 3f;
		            break;

                case EnvironmentColor.black:
                    glowValue = 0;
		            break;

                case EnvironmentColor.white:
                    glowValue = 3f;
		            break;
		    }

			return glowValue;
		}
		
		private float GetLowGlowValue()
		{
			float glowValue = 0;
				
			// The resting emission between pulses. Black has no case and stays 0.
			switch (currentColor)
		    {
		        case EnvironmentColor.blue:
		            glowValue = 0.65f;
		            break;

                case EnvironmentColor.red:
                    glowValue = 0.316f;
		            break;

                case EnvironmentColor.yellow:
                    glowValue = 0.65f;
		            break;

                case EnvironmentColor.white:
                    glowValue = 0.316f;
		            break;
		    }

			return glowValue;
		}
		
		private IEnumerator ChangeGlowOverTime(float duration, float startStrength, float endStrength,  float tailCut = 0)
		{
			float t = 0;

			float currentGlowStrength = startStrength;
			float targetGlowStrength = endStrength;
			
			// The loop stops tailCut seconds early. Example: duration 6 with tailCut 4.4 runs
			// about 1.6 s.
			while (t < duration - tailCut)
			{
				// Each frame moves the running value toward the target by the fraction t/duration
				// of the remaining gap, so the steps compound. The value is never set to
				// endStrength exactly.
				currentGlowStrength = Mathf.Lerp(currentGlowStrength, targetGlowStrength, t / duration);
				    
				for (int i = 0; i < environmentObjects.Count; i++)
				{                    
					SetGlow(environmentMaterials[i], currentGlowStrength);
				}
				    
				t += Time.deltaTime;
				yield return null;
			}
		}		

		private Coroutine GlowEnvironmentIn(float duration, bool overGlow = false)
		{
			// The glow always starts from the low value, not from the current emission, so a pulse
			// begun mid-fade jumps down first.
			float glowValue = overGlow ? overGlowValue : GetHighGlowValue();
			return StartCoroutine(ChangeGlowOverTime(duration, GetLowGlowValue(), glowValue, 0));
		}

		private Coroutine GlowEnvironmentOut(float duration)
		{
			// Fades out from the first material's current emission, so it continues smoothly from
			// wherever the glow-in stopped.
			float startStrength = environmentMaterials[0].GetFloat("_EmissionStrength");
			
			return StartCoroutine(ChangeGlowOverTime(duration, startStrength, GetLowGlowValue()));
		}		
		
		private IEnumerator GlowEnvironment(float pulseInModifier = 1, float pulseOutModifier = 1)
		{
			// Yielding each returned Coroutine makes the fade-out wait for the glow-in. Both
			// arguments are durations in seconds.
			yield return GlowEnvironmentIn(pulseInModifier);
			yield return GlowEnvironmentOut(pulseOutModifier);			
		}
		
		private IEnumerator GlowEnvironmentToMax()
		{
			float t = 0;

			// Starts from the first material's current emission and uses glowInDuration as its
			// length.
			float currentGlowStrength = environmentMaterials[0].GetFloat("_EmissionStrength");
			float targetGlowStrength = GetHighGlowValue();
			
			while (t < glowInDuration)
			{
				currentGlowStrength = Mathf.Lerp(currentGlowStrength, targetGlowStrength, t / glowInDuration);
				    
				for (int i = 0; i < environmentObjects.Count; i++)
				{                    
					SetGlow(environmentMaterials[i], currentGlowStrength);
				}
				    
				t += Time.deltaTime;
				yield return null;
			}
						
		}

		private IEnumerator ReduceGlowToZero()
		{
			// Waits half a second, then fades from the high value, not the current one, down to
			// zero over endingDrainDuration.
			yield return new WaitForSeconds(0.5f);
			float t = 0;

			float currentGlowStrength = GetHighGlowValue();
			float targetGlowStrength = 0;
			
			while (t < endingDrainDuration)
			{
				currentGlowStrength = Mathf.Lerp(currentGlowStrength, targetGlowStrength, t / endingDrainDuration);
				    
				for (int i = 0; i < environmentObjects.Count; i++)
				{                    
					SetGlow(environmentMaterials[i], currentGlowStrength);
				}
				    
				t += Time.deltaTime;
				yield return null;
			}	
		}

	    public void ActivateGlow(bool respawn = false)
		{
		    // No glow plays during the ending. The first call ever is swallowed by the allowGlow
		    // arming.
		    if (endingSequenceActived) return;
            
			if (!allowGlow)
			{
				allowGlow = true;
				return;
			}
			
            // In repeating mode the RepeatingGlow loop owns pulsing. Otherwise, in drain mode, a
            // pulse plays only before draining is armed, on respawn, or after all three colours
            // are drained, since DrainCurrentColor pulses on its own.
            if (!repeatingGlow)
		    {
                if (!allowColorDrain || respawn || colorsDrained >= 3)
                {
                    StartCoroutine(GlowEnvironment(glowInDuration, glowOutDuration));
                }
            }
		}
		
		private Coroutine DrainEnvironment()
		{
			// Lights, fog, skybox and tints fade in parallel over the same duration. Only the tint
			// fade's handle is returned, and the caller waits on that one.
			StartCoroutine(DrainLights());
			StartCoroutine(FogColorLerp(RenderSettings.fogColor, blackFog, endingDrainDuration));
		    StartCoroutine(SkyBoxFadeToBlack(endingDrainDuration));
			return StartCoroutine(ColorLerp(blackTint, endingDrainDuration));
		}

	    private IEnumerator SkyBoxFadeToBlack(float duration)
	    {
	        float t = 0; 

            Material skyBoxMat = RenderSettings.skybox;

            // Starts from the skybox's live tint and writes back into the same material. OnDestroy
            // and OnApplicationQuit restore the saved tint.
            Color startColor = skyBoxMat.GetColor("_Tint");

            Color lerpedColor = startColor;
            Color endColor = Color.black;

	        while (t < duration)
	        {
	            lerpedColor = Color.Lerp(startColor, endColor, t / duration);
                skyBoxMat.SetColor("_Tint", lerpedColor);

                t += Time.deltaTime;
	            yield return null;
	        }
	    }
		
		private IEnumerator DrainLights()
		{
		    float t = 0;

		    // The first light's intensity is the start value for every light, so at least one
		    // light is needed. Lights with other intensities jump to it on the first frame.
		    float currentIntensity = lights[0].intensity;
            float startIntensity = currentIntensity;

		    while (t < endingDrainDuration)
		    {
                currentIntensity = Mathf.Lerp(startIntensity, 0, t / endingDrainDuration);

		        for (int i = 0; i < lights.Count; i++)
		        {
		            lights[i].intensity = currentIntensity;
		        }

		        t += Time.deltaTime;
		        yield return null;
		    }
		}
		
		
		//this needs to trigger on new chekpoint
		private void DrainCurrentColor()
		{
		    // The counter rises before the fade, so a respawn that interrupts the fade still
		    // counts the colour as drained.
		    colorsDrained++;
            changingToWhite = true;
				
            // The fade starts from the palette fog of the current colour rather than the live fog
            // value.
            Color currentFogColor = GetCurrentFogColor(currentColor);

            StartCoroutine(ColorLerp(whiteTint, colorDrainDuration));
			StartCoroutine(FogColorLerp(currentFogColor, whiteFog, colorDrainDuration));
		    
			if (pulseDuringDrain)
		    {
                currentlyPulsing = true;
                StartCoroutine(TurnPulsingGlowOff(colorDrainDuration));
                // The off timer and the pulse loop run side by side. The loop sees the flag
                // cleared only between whole pulses.
                StartCoroutine(TimedRepeatingGlowEnvironment());		        
		    }
		}

		private IEnumerator TimedRepeatingGlowEnvironment()
		{
		    // Example: with colorDrainDuration 5 and 0.1 s in plus 0.5 s out, about nine quick
		    // pulses fit before the flag clears. Then one final 1 s in, 1 s out pulse follows.
		    while (currentlyPulsing)
		    {
                yield return GlowEnvironment(pulseInTime, pulseOutTime);
		    }
		    
		    yield return GlowEnvironment(lastPulseInTime, lastPulseOutTime);
		}

        private IEnumerator TurnPulsingGlowOff(float duration)
        {
            yield return new WaitForSeconds(duration);

            currentlyPulsing = false;
        }

        private void ActivateRepeatingGlow()
        {
            StartCoroutine(RepeatingGlow());
        }

        private IEnumerator RepeatingGlow()
        {
            if (!endingSequenceActived)
            {
                // The pulse is started without waiting, so the wait below controls spacing.
                StartCoroutine(GlowEnvironment(glowInDuration, glowOutDuration));

                // Example with 0.5 and 1: 0.5 + (1 − 0.25) = 1.25 s, while the pulse lasts 1.5 s,
                // so each new pulse starts 0.25 s before the previous fade-out ends.
                float waitTime = glowInDuration + (glowOutDuration - (glowInDuration / 2));

                yield return new WaitForSeconds(waitTime);

                if (changeColorOnRepeat)
                {
                    SetNextColor();
                }

                // The loop continues by starting a fresh coroutine rather than looping, and it
                // ends only when the ending flag is seen or coroutines are stopped.
                StartCoroutine(RepeatingGlow());
            }
            else
            {
                yield return StartCoroutine(GlowEnvironmentToMax());
                yield return new WaitForSeconds(endingSequenceColorHoldTime);
                StartCoroutine(StartEndingSequence());
            }
        }

        private void IncreaseGlowRate()
        {
            // Each call scales both durations by 7/8. Example: glowIn goes 0.5, then 0.4375, then
            // about 0.383 over two checkpoints. Only a reload restores them.
            glowInDuration -= glowInDuration / 8;
            glowOutDuration -= glowOutDuration / 8;
        }

		private IEnumerator StartEndingSequence()
		{
            // Each step waits for the previous one: rapid pulses, then the over-glow, a 2 s hold,
            // and the fade to black. Only after all of them does the level end as complete.
            yield return EndSequenceRapidPulsing();

            yield return FinalGlowIn();

            float stillTime = 2;
            yield return new WaitForSeconds(stillTime);

            yield return DrainEnvironment();

            EndGame(true);
        }

        private Coroutine EndSequenceRapidPulsing()
        {
            return StartCoroutine(IncreasingRapidPulsing());
        }
		
		private Coroutine FinalGlowIn()
		{
            float startStrength = environmentMaterials[0].GetFloat("_EmissionStrength");

		    // Duration 3 with a tail cut of 1 runs for 2 s toward overGlowValue.
		    return StartCoroutine(ChangeGlowOverTime(3, startStrength, overGlowValue, 1));
		}

        private IEnumerator IncreasingRapidPulsing()
        {
            int maxPulses = 15;
            int pulseMaxSpeed = 9; 
            int pulseCount = 0;

            float maxGlow = overGlowValue;
            float lowGlow = 1;

            float glowIn = overGlowValue;
            float glowOut = overGlowValue;

            float tailCut = 4.4f;

            // Worked example: each half-pulse first runs 6 − 4.4 = 1.6 s. After each of the first
            // eight pulses, all three values are divided by 1.2. Pulses 9 to 15 use 6/1.2^8 ≈
            // 1.395 and 4.4/1.2^8 ≈ 1.023, so each half runs about 0.37 s.
            while (pulseCount < maxPulses)
            {
                yield return StartCoroutine(ChangeGlowOverTime(glowIn, lowGlow, maxGlow, tailCut));
                yield return StartCoroutine(ChangeGlowOverTime(glowOut, maxGlow, lowGlow, tailCut));

                pulseCount++;

                if (pulseCount < pulseMaxSpeed)
                {
                    float adjust = 1.2f;

                    glowIn /= adjust;
                    glowOut /= adjust;
                    tailCut /= adjust;
                }
                
                yield return null;
            }
        }

        private IEnumerator LerpToMaxGlow(float duration)
		{
			float t = 0;

			// Always starts from zero emission, not the current value, and rises toward the high
			// value.
			float currentGlowStrength = 0;
			float targetGlowStrength = GetHighGlowValue();

			while (t < duration)
			{
				currentGlowStrength = Mathf.Lerp(currentGlowStrength, targetGlowStrength, t / duration);

				for (int i = 0; i < environmentObjects.Count; i++)
				{
					SetGlow(environmentMaterials[i], currentGlowStrength);
				}

				t += Time.deltaTime;
				yield return null;
			}
		}
        
		private IEnumerator SetOverGlow(float duration, float tailCut = 0)
		{
            float t = 0;

            float currentGlowStrength = environmentMaterials[0].GetFloat("_EmissionStrength");
            // Three above the colour's high value: 6 for every colour except black, which gets 3.
            float targetGlowStrength = GetHighGlowValue() + 3;

            while (t < duration - tailCut)
            {
                currentGlowStrength = Mathf.Lerp(currentGlowStrength, targetGlowStrength, t / duration);

                for (int i = 0; i < environmentObjects.Count; i++)
                {
                    SetGlow(environmentMaterials[i], currentGlowStrength);
                }

                t += Time.deltaTime;
                yield return null;
            }	
		}
		
		private void ActivateCameraShake()
		{
			if (!cameraShake)
				return;

			
			// Does nothing unless cameraShake is set. Otherwise it requires a main camera carrying
			// a FilterController.
			FilterController filters =  Camera.main.GetComponent<FilterController>();
			
			filters.ActivateEndingSequenceShake();
		}
		
		public void EndGame(bool levelComplete)
		{
		    // Every lookup is optional. A missing fade, instantiator or speedrun object is simply
		    // skipped.
		    Fade fadeController = FindObjectOfType<Fade>();
		    if (fadeController != null)
		    {
                fadeController.SetFadeWhite(false);
            }

            LoadingManager loader = LoadingManager.instance;

			GameInstantiator gameInstantiator = FindObjectOfType<GameInstantiator>();
			if (gameInstantiator != null)
				gameInstantiator.RecordLevelComplete(true, levelComplete);

			SpeedrunLevelOrderGenerator speedrun = FindObjectOfType<SpeedrunLevelOrderGenerator>();
			if (speedrun != null)
				speedrun.FinishLevel(levelComplete);

		    // Score validation and, on completion, split-time saving and progress updates happen
		    // only when a LoadingManager exists. Otherwise the level falls back to a LevelManager,
		    // or only logs a warning if that is missing too.
		    if (loader != null)
		    {
				GameObject scoreSystem = GameObject.Find("ScoreSystem");
				
				if (scoreSystem != null)
					scoreSystem.GetComponent<EndLevelScoring>().ValidateScore(levelComplete);
				
				if (levelComplete)
				{
					SaveSplitTimes();
					UpdateProgress();
				}
				
				loader.LoadNextLevel();
			}
			else
			{
			    LevelManager levelManager = FindObjectOfType<LevelManager>();

			    if (levelManager != null)
			    {
			        levelManager.LoadNextLevel();
			    }
			    else
			    {
			        Debug.LogWarning("Can't find level manager!");
			    }
		    }
		}

		private void SaveSplitTimes()
		{
			// Asks the scoring component, if any, to save split times.
			EndLevelScoring scoreSys = FindObjectOfType<EndLevelScoring>();
			if (scoreSys != null)
				scoreSys.RequestSaveSplitTimes();
		}

	    private void UpdateProgress()
	    {
            PlayerProgressManager progressManager = PlayerProgressManager.Instance;

	        if (progressManager != null)
	        {
	            // Progress is keyed by the active scene's name.
	            progressManager.UpdateLevelProgress(SceneManager.GetActiveScene().name);
	        }
	    }
}

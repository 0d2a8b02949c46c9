using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SpeedrunCreatorUI : MonoBehaviour {

	[SerializeField] private GameObject SpeedrunGeneratorPrefab = null;

    [SerializeField] private int seedCharacterLimit = 10;

    [SerializeField] private TMP_InputField seedTextMeshProText = null;
    [SerializeField] private Text SeedText = null;
    [SerializeField] private GameObject AutoFinishTimeTextObject = null;

    private void Start()
    {
        if(seedTextMeshProText != null)
        {
            seedTextMeshProText.characterLimit = seedCharacterLimit;
        }
    }

    private SpeedrunLevelOrderGenerator CreateSpeedrunObject()
    {
        GameObject go = Instantiate(SpeedrunGeneratorPrefab);
        return go.GetComponent<SpeedrunLevelOrderGenerator>();
    }

    public void CreateStandardSpeedrun()
    {
        SpeedrunLevelOrderGenerator slog = CreateSpeedrunObject();
        slog.BeginStandardSpeedrun();
    }

	public void CreateUnseededSpeedrun()
	{
		SpeedrunLevelOrderGenerator slog = CreateSpeedrunObject();
		slog.BeginUnseededRandomSpeedrun();
	}

	public void CreateSeededSpeedrun()
    {
        string seed = string.Empty;
        if(seedTextMeshProText != null)
        {
            seed = seedTextMeshProText.text;
        }
        else if(SeedText != null)
        {
            seed = SeedText.text;
        }
        else
        {
            Debug.LogError("SpeedrunCreatorUI.cs - Neither seed text object is available.");
            return;
        }

        if (!seed.Equals(string.Empty))
		    CreateSpeedrunObject().BeginSeededRandomSpeedrun(seed);
    }

    public void AutoFinishStandardSpeedrun()
    {
#if AUTO_FINISH_SPEEDRUN
        SpeedrunLevelOrderGenerator slog = CreateSpeedrunObject();
        slog.BeginQuickStandardSpeedrun(AutoFinishTimeTextObject);
#else
        Debug.Log("This does nothing without the QUICK_SPEEDRUN symbol.");
#endif
    }
}

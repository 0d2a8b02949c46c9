/*
 * At Start, decides whether the scene is in story mode, then shows storyModeObjects and hides
 * nonStoryModeObjects, or the reverse. A GameModeOverride in the scene takes priority over the
 * GameInstantiator's LevelGameMode. With neither present, it falls back to story mode.
 */
using UnityEngine;

public class StoryModeObjectManager : MonoBehaviour
{
    public GameObject[] storyModeObjects;
    public GameObject[] nonStoryModeObjects;
    private bool enableStoryModeObjects;

    private void Start()
    {
        GameModeOverride gameModeOverride = UnityEngine.Object.FindObjectOfType<GameModeOverride>();
        if (gameModeOverride != null)
        {
            enableStoryModeObjects = gameModeOverride.GameMode == GameInstantiator.GameMode.Story;
        }
        else
        {
            GameInstantiator instantiator = UnityEngine.Object.FindObjectOfType<GameInstantiator>();
            if (instantiator != null)
            {
                enableStoryModeObjects = instantiator.LevelGameMode == GameInstantiator.GameMode.Story;
            }
            else
            {
                enableStoryModeObjects = true;
                Debug.Log("couldn't find gamemode defaulting to no hints");

            }
        }
        if (enableStoryModeObjects)
        {
            ActivateStoryModeObjects();
        }
        else
        {
            DeactivateStoryModeObjects();
        }
    }

    void ActivateStoryModeObjects()
    {
        EnableStoryObjects(true);
    }

    void DeactivateStoryModeObjects()
    {
        EnableStoryObjects(false);
    }

    /// <summary>
    /// The two arrays always get opposite states, so enable set to false activates every non-story
    /// object and deactivates every story object.
    /// </summary>
    void EnableStoryObjects(bool enable)
    {
        for (int i = 0; i < storyModeObjects.Length; i++)
        {
            storyModeObjects[i].SetActive(enable);
        }

        for (int i = 0; i < nonStoryModeObjects.Length; i++)
        {
            nonStoryModeObjects[i].SetActive(!enable);
        }
    }
}

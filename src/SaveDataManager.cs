using UnityEngine;
using UnityEngine.UI;

public class SaveDataManager : MonoBehaviour
{
    /// <summary>
    /// One PlayerPrefs key holds the story level id; GetSavedGameLevelId returns -1 when it is
    /// absent.
    /// </summary>
    private const string saveGameID = "SavedGameLevelId";
    public static bool levelSelectChosen = false;

    private InControlMenuActions menuActions;
    private void OnEnable()
    {
        menuActions = InControlMenuActions.DeleteSaveBindingsOnly();    //could use options bindings, but when the game is initialised
                                                                        //there would be two instances of options bindings and may be less efficient
    }


    private void OnDisable()
    {
        // Destroys the bindings created in OnEnable, so each enable and disable cycle makes one
        // set.
        menuActions.Destroy();
    }

    public void DeleteSaveData()
    {
        // Drops the score and sector tables before refreshing the best time display, so the
        // display reads empty data.
        SQLInterface.DropTable<HighScoreType>();
        SQLInterface.DropTable<SectorSaveType>();

        TopScoreForLevel scoreObject = FindObjectOfType<TopScoreForLevel>();
        if (scoreObject != null)
        {
            //Reset data as there still might be previous data.
            scoreObject.SetBestTime();
        }

        // Closes the database connection after dropping the tables.
        SQLInterface.Close();

        //Delete the previous save game key
        PlayerPrefs.DeleteKey(saveGameID);

        //Disable the continue button. Assuming save data is also deleted on main menu scene.
        MenuChanger menu = FindObjectOfType<MenuChanger>();
        if (menu != null)
        {
            menu.ShouldContinueButtonExist();
        }
    }

    [ContextMenu("Delete story game data")]
    public void DeleteSaveGameKey()
    {
        //Delete the previous save game key
        PlayerPrefs.DeleteKey(saveGameID);
        Debug.Log("Story save data deleted");
    }

    public void DeleteCurrentStoryProgress() 
    {
        PlayerPrefs.DeleteKey(saveGameID);
        //Disable the continue button. Assuming save data is also deleted on main menu scene.
        MenuChanger menu = FindObjectOfType<MenuChanger>();
        // Deletes the key and then sets it to 1, so story progress restarts at level 1 instead of
        // having no save.
        PlayerPrefs.SetInt(saveGameID, 1);
        if (menu != null)
        {
            menu.ShouldContinueButtonExist();
        }
    }

    //Debug shortcut for deleting save data
    void Update()
    {
        // Works only in debug builds, and also resets player progress.
        if (menuActions.DeleteSaves.WasPressed && GameDebug.isDebug)
        {
            // Delete all high scores
            DeleteSaveData();
            PlayerProgressManager.Instance.ResetPlayerProgress();
        }
    }

    public static int GetSavedGameLevelId()
    {
        if (PlayerPrefs.HasKey(saveGameID))
        {
            return PlayerPrefs.GetInt(saveGameID);
        }
        else
        {
            return -1;
        }
    }

    
    public static void SaveGameLevelId(int levelId)
    {
        // Once a level is chosen from level select, story progress is not overwritten.
        if (levelSelectChosen) //This is to address saving when choosing a level
                               //Do not save Level after that is entered
        {
            return;
        }

        // Story levels stand at ids 1 to 20; ids past the story leave the stored value as it was.
        if (levelId <= 20)
        {
            PlayerPrefs.SetInt(saveGameID, levelId);
        }
    }

    
}

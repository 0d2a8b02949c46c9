/*
 * Fills an InputField on a configured object with the stored player name each time this component
 * is enabled, and caches the InputField lookup after the first time it is found.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowPreviousName : MonoBehaviour
{
    [SerializeField]
    private GameObject NameTextBoxObject;

    private InputField NameInputField;

    private void OnEnable()
    {
        Init();
    }

    public void Init()
    {
        if(NameTextBoxObject != null)
        {
            if (NameInputField == null)
            {
                NameInputField = NameTextBoxObject.GetComponent<InputField>();
            }
            ShowCurrentName();
        }
    }

    private void ShowCurrentName()
    {
        if (NameInputField != null)
        {
            NameInputField.text = PlayerInfo.GetPlayerName();
        }
    }
}

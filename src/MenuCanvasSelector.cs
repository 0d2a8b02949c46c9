/*
 * Activates the release canvas instead of the demo canvas and focuses its event system's first
 * selected object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MenuCanvasSelector : MonoBehaviour
{
    public GameObject DemoCanvas;
    public GameObject ReleaseCanvas;

    private EventSystem es;

    // Start is called before the first frame update
    void Start()
    {
        ReleaseCanvas.SetActive(true);
        DemoCanvas.SetActive(false);

        es = ReleaseCanvas.GetComponentInChildren<EventSystem>();
        // Clearing the selection first makes the selection take effect afresh, even if that object
        // was already selected.
        es.SetSelectedGameObject(null);
        es.SetSelectedGameObject(es.firstSelectedGameObject);
        es.SetSelectedGameObject(es.firstSelectedGameObject);
    }

    public GameObject GetCurrentCanvas()
    {
        return ReleaseCanvas;
    }
}

/*
 * Slides a hint transform between an off-centre point and a centre point with the Go tweening
 * library. TransitionIn moves it to the centre, and TransitionOut moves it back and then
 * deactivates it. InitHintsPosition just places it at the off-centre point without animating.
 */
using UnityEngine;

public class GameHintCanvas : MonoBehaviour
{
    public static GameHintCanvas Instance;
    public Transform transitionInPoint;
    public Transform centrePoint;
    private float transitionDuration = 0.5f;

    void Awake()
    {
        // Only the first instance becomes Instance; later ones stay alive but aren't referenced by
        // it.
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public void InitHintsPosition(Transform keyboardHint)
    {
        InitPosition(keyboardHint, transitionInPoint);
    }

    public void TransitionIn(Transform keyboardHint)
    {
        TransitionHints(keyboardHint, transitionInPoint, centrePoint, false);
    }

    public void TransitionOut(Transform keyboardHint)
    {
        TransitionHints(keyboardHint, centrePoint, transitionInPoint, true);
    }

    private void InitPosition(Transform keyboardHint, Transform startPoint)
    {
        keyboardHint.position = startPoint.position;
    }

    private void TransitionHints(Transform keyboardHint, Transform startPoint, Transform endPoint, bool setInactive)
    {
        // Snaps to the start point first, so each transition begins from the same place regardless
        // of where the hint sits.
        InitPosition(keyboardHint, startPoint);
        var goConfig = new GoTweenConfig()
            .position(endPoint.position)
            .onComplete(element => OnTransitionComplete(keyboardHint, setInactive));

        var keyboardHintTween = new GoTween(keyboardHint, transitionDuration, goConfig);
        var controllerHintTween = new GoTween(keyboardHint, transitionDuration, goConfig);

        Go.addTween(keyboardHintTween);
        Go.addTween(controllerHintTween);
    }

    private void OnTransitionComplete(Transform keyboardHint, bool disable)
    {
        // Only TransitionOut passes true, so the hint is hidden after leaving, not after arriving.
        if (disable) keyboardHint.gameObject.SetActive(false);
    }
}

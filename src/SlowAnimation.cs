using UnityEngine;

public class SlowAnimation : MonoBehaviour
{
    private float slowSpeed = 0.15f;
    public bool titleScreenGem = false;

    void Start()
    {
        // Throws when the object has no Animation component.
        Animation anim = gameObject.GetComponent<Animation>();
        //Used on other gems
        if (!titleScreenGem)
        {
            // For each state of the animation
            foreach (AnimationState state in anim)
            {
                //Slow it by the specified amount
                state.speed = slowSpeed;
            }
        }
    }
}

/*
 * Sets InControl listen options: controllers excluded, mouse buttons and modifier keys accepted,
 * one binding per type, duplicates unset.
 */
using InControl;

public class PlayerBindingListenOptions : BindingListenOptions
{
    public PlayerBindingListenOptions()
    {
        IncludeControllers = false;
        IncludeMouseButtons = true;
        IncludeModifiersAsFirstClassKeys = true;
        UnsetDuplicateBindingsOnSet = true;
        MaxAllowedBindingsPerType = 1;
    }
}

/*
 * Hides the mouse cursor while the component is enabled and shows it again when it is disabled.
 */
using UnityEngine;


public class DisableMouseCursor : RTComponent
{
    protected override void Enable() {
        base.Enable();
        Screen.showCursor = false;
    }

    protected override void Disable() {
        base.Disable();
        Screen.showCursor = true;
    }
}

/*
 * Links a BoolControl to this trigger in both directions. A press stores its value in the control,
 * flipped when invert is set, and runs Execute when that value is true. An outside change to the
 * control is sent back through OnPress.
 */
using UnityEngine;

public class ButtonController : RTTrigger {
  public BoolControl control;
  public bool invert;
  private bool changingValue;

  protected override void Enable() {
    base.Enable();
    if (this.control) {
      this.control.ValueChangedEvent +=
          new Control.ValueChangedEventHandler(this.ControlValueChanged);
    }
  }

  protected override void Disable() {
    base.Disable();
    if (this.control) {
      this.control.ValueChangedEvent -=
          new Control.ValueChangedEventHandler(this.ControlValueChanged);
    }
  }

  private void ControlValueChanged(Control control, object oldValue,
                                   object newValue) {
    if (this.changingValue) {
      return;
    }

    // An outside change to the control is replayed as the press that gives its new value.
    base.SendMessage("OnPress", this.control.Value ^ this.invert, SendMessageOptions.DontRequireReceiver);
  }

  private void OnPress(bool isPressed) {
    bool value = isPressed ^ this.invert;
    if (this.control) {
      // This flag is set only for this write, so ControlValueChanged skips the change event that
      // the write raises instead of sending OnPress again.
      this.changingValue = true;
      this.control.Value = value;
      this.changingValue = false;
    }

    if (value) {
      this.Execute();
    }
  }
}

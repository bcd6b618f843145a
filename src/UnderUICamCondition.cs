/*
 * Reports whether the object under the UI camera's current mouse or touch is none of the
 * notOnThese objects. Each check stores that object in thisWasUnder.
 */
using UnityEngine;

public class UnderUICamCondition : Condition {
  public GameObject[] notOnThese;
  public UICamera cam;
  public GameObject thisWasUnder;
  private bool fulfilled;

  protected override void Enable() {
    base.Enable();
    this.fulfilled = false;
  }

  public override bool CheckFulfilled(Context context = null) {
    if (base.CheckFulfilled(context)) {
      return true;
    }

    UICamera.MouseOrTouch currentMouse = this.cam.getCurrentMouse();
    this.thisWasUnder = currentMouse.current;
    for (int i = 0; i < this.notOnThese.Length; i++) {
      GameObject notOnThis = this.notOnThese[i];
      // GameObjects are compared by reference. An empty notOnThese array makes this check return
      // true.
      if (currentMouse.current == notOnThis) {
        return false;
      }
    }

    return true;
  }

  public override void NameGameobject() {
    base.NameGameobject();
    this.namingBase.fullName =
        (((this.namingBase.order + "_") + this.namingBase.prefix) + "UnderCam") + this.namingBase.uniqueEnding;
    base.gameObject.name = this.namingBase.fullName;
  }
}

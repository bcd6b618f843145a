/*
 * Hides the UI camera's tooltip on any key press and when this component is disabled.
 */
using UnityEngine;

public class DestroyTooltip : MonoBehaviour {
  public UICamera camera;

  private void Update() {
    if (Input.anyKeyDown) {
      this.camera.ShowTooltip(false);
    }
  }

  private void OnDisable() {
    this.camera.ShowTooltip(false);
  }
}

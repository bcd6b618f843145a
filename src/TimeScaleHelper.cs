/*
 * Forwards each UpdateGUI call to the assigned controller's UpdateLabelText.
 */
using UnityEngine;



public class TimeScaleHelper : MonoBehaviour {

    public TimeScaleController controller; 

    public void UpdateGUI() {
        controller.UpdateLabelText();
    }
}

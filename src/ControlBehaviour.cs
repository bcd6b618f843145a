using UnityEngine;

/** Built-in Behaviour types for the control system. */
[ExecuteInEditMode]
public class ControlBehaviour : RTBehaviour
{
}

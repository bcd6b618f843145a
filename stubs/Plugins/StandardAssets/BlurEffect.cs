// Stand-in for the Pro Standard Assets BlurEffect image effect. Not a renderer: a plain component
// that is only switched on and off; nothing is drawn.
using UnityEngine;

/// <summary>
/// Blur image effect on a camera (draws nothing here).
/// </summary>
public class BlurEffect : MonoBehaviour
{
}

// Stand-in for the UniSky sky renderer's UniSkyAPI. Not a renderer: the type only, a plain
// component (the project only declares a field of it).
using UnityEngine;

/// <summary>
/// Entry point of the UniSky sky system (nothing is drawn).
/// </summary>
public class UniSkyAPI : MonoBehaviour
{
}

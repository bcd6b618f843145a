using UnityEngine;


public class ColorHexConverter : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    
    }
    
    // Update is called once per frame
    void Update()
    {
    
    }
}

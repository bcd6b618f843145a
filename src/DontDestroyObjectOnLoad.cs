/*
 * Keeps its object alive across level loads. With destroyAfterLoad set, it destroys the object on
 * the first frame whose loaded level differs from the one at Awake.
 */
using UnityEngine;

public class DontDestroyObjectOnLoad : MonoBehaviour
{   
    public bool destroyAfterLoad;

    private int startLevel;

    void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
        startLevel = Application.loadedLevel;
    }

    void Update()
    {
        if (destroyAfterLoad && Application.loadedLevel != startLevel)
        {
            Debug.Log("Level loaded " + Time.time );
            Destroy(transform.gameObject);
        }
    }
}

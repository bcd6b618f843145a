/*
 * Reads four key bindings each frame into a local move direction, rotates it by this object's
 * rotation and passes it, with the Jump button, to the required CharacterMotor that Awake looks up
 * once.
 */
using UnityEngine;


[RequireComponent(typeof(CharacterMotor))]
[AddComponentMenu("Character/FPS Input Controller")]
public class FPSInputController : MonoBehaviour
{
    private CharacterMotor motor;
	
    void Awake()
    {
        motor = GetComponent<CharacterMotor>();
    }
    
    void Update()
    {
        float v = 0;
        float h = 0;
        if(KeyManager.Key("EgoForward",0f))
        {
            v = 1;
        }
        // Backward is checked after forward, so holding both gives -1; in the same way right wins
        // over left.
        if(KeyManager.Key("EgoBackward",0f))
        {
            v = -1;
        }
        if(KeyManager.Key("EgoLeft",0f))
        {
            h = -1;
        }
        if(KeyManager.Key("EgoRight",0f))
        {
            h = 1;
        }
        
        
        Vector3 dir = new Vector3(h, 0, v);
        if (dir != Vector3.zero)
        {
            // Normalize movement vector and adjust magnitude to account for input speed
            float dirLength = dir.magnitude;
            dir = dir / dirLength;
            // Key input here has length 1 or about 1.41, so the clamp makes the squared factor 1
            // and every nonzero move direction unit length.
            dirLength = Mathf.Min(1.0f, dirLength);
            dirLength = dirLength * dirLength;
            dir = dir * dirLength;
        }
        
        motor.inputMoveDirection = transform.rotation * dir;
        motor.inputJump = Input.GetButton("Jump");
    }
}

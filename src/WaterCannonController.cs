/*
 * Steers two water cannons by writing the same aim values to the left and right horizontal and
 * vertical controls, and sets both force controls from the scroll wheel. Aiming is active while
 * the move key is held or the joystick's J5/J6 axes are deflected, or while the cannon camera is
 * active and the look-around key is not held. The first active frame only records start values;
 * later frames call ChangeValues. ChangeValues uses the joystick axes when a stick is connected
 * and deflected, and otherwise falls back to ChangeMouseValues, which adds mouse deltas to the
 * current aim.
 */
using UnityEngine;

public class WaterCannonController : RTTrigger
{
    public Camera waterCannonCamera;
    public WaterCannonControl leftHorizontal;
    public WaterCannonControl leftVertical;
    public WaterCannonControl rightHorizontal;
    public WaterCannonControl rightVertical;
    public WaterCannonForceControl leftForce;
    public WaterCannonForceControl rightForce;
    public float timeLimit = 1.0f;
    public float forceFactor = 1.0f;
    public float velocity = 2.0f;
    public float sensitivityX = 15f;
    public float sensitivityY = 15f;
    private float currentTime;
    private float startHorizontal;
    private float startVertical;
    private Vector3 startPosition;
    /// <summary>
    /// Makes the first active frame skip input; it is cleared when the camera is inactive and there
    /// is no move input.
    /// </summary>
    private bool moveStarted;
    /// <summary>
    /// Set after joystick aiming so the next mouse update starts from centre rather than from the
    /// stick's last absolute position.
    /// </summary>
    private bool joystickMoved;
    /// <summary>
    /// Scroll-wheel force, kept between frames and clamped to 0..1.
    /// </summary>
    private float force;

    private void ChangeMouseValues()
    {
        FloatControl hLeft = Ref.get(leftHorizontal);
        FloatControl hRight = Ref.get(rightHorizontal);
        FloatControl vLeft = Ref.get(leftVertical);
        FloatControl vRight = Ref.get(rightVertical);

        // The stick writes absolute positions, so after joystick use the aim is reset to 0 and
        // mouse deltas start from centre.
        if (joystickMoved)
        {
            joystickMoved = false;
            if (hLeft)
                hLeft.Value = 0;
            if (hRight)
                hRight.Value = 0;
            if (vLeft)
                vLeft.Value = 0;
            if (vRight)
                vRight.Value = 0;
        }

        Vector3 diff = Input.mousePosition;
        float curHLeft = 0;
        float curVLeft = 0;
        
        if (hLeft)
            curHLeft = hLeft.Value;

        if (vLeft)
            curVLeft = vLeft.Value;

        // Mouse deltas add to the left control's current value, so the aim accumulates; a value of
        // 0.2 plus a delta of 0.01*15 gives 0.35, which is then clamped to -1..1.
        float x = curHLeft + Input.GetAxis("Mouse X") * sensitivityX;
        float y = curVLeft + Input.GetAxis("Mouse Y") * sensitivityY;
            
        if (x > 1)
            x = 1;
            
        if (x < -1)
            x = -1;
            
        if (y > 1)
            y = 1;
            
        if (y < -1)
            y = -1;

        // The right controls copy the left result, keeping both cannons aimed alike; a missing
        // left control makes the sum start from 0.
        if (hLeft)
            hLeft.Value = x;

        if (hRight)
            hRight.Value = x;

        if (vLeft)
            vLeft.Value = y;

        if (vRight)
            vRight.Value = y;
    }

    private void ChangeValues()
    {
        if (Input.GetJoystickNames().Length > 0)
        {
            if (Input.GetAxis("J5Axis") != 0 || Input.GetAxis("J6Axis") != 0)
            {
                joystickMoved = true;

                FloatControl hLeft = Ref.get(leftHorizontal);
                FloatControl hRight = Ref.get(rightHorizontal);
                FloatControl vLeft = Ref.get(leftVertical);
                FloatControl vRight = Ref.get(rightVertical);

                float tmpFloat = Input.GetAxis("J5Axis");
                // Deadzone of 0.05: a smaller deflection leaves that axis at its previous value
                // rather than zeroing it.
                if (Mathf.Abs(tmpFloat) > 0.05f)
                {
                    if (hLeft)
                        hLeft.Value = tmpFloat;
                    if (hRight)
                        hRight.Value = tmpFloat;
                }

                tmpFloat = Input.GetAxis("J6Axis");
                if (Mathf.Abs(tmpFloat) > 0.05f)
                {
                    if (vLeft)
                        vLeft.Value = tmpFloat;
                    if (vRight)
                        vRight.Value = tmpFloat;
                }
                joystickMoved = true;
            } else
            {
                ChangeMouseValues();
            }
        } else
        {
            ChangeMouseValues();
        }
    }

    private void ChangeForce()
    {
        FloatControl fLeft = Ref.get(leftForce);
        FloatControl fRight = Ref.get(rightForce);
            // Each scroll unit adds forceFactor; force 0.9 plus 0.1*1 gives 1.0, and further
            // scrolling stays clamped at 1.
            force = Mathf.Clamp(force + Input.GetAxis("Mouse ScrollWheel") * forceFactor,0,1);

        if (fLeft)
            fLeft.Value = force;

        if (fRight)
            fRight.Value = force;

    }

    void Update ()
    {
        if (KeyManager.Key("MoveWaterCannon", 1f) ||
            (Input.GetJoystickNames().Length > 0 && (Input.GetAxis("J5Axis") != 0 || Input.GetAxis("J6Axis") != 0)))
        {
            // The first active frame only records the start values; aim changes begin on the next
            // frame.
            if (!moveStarted)
            {

                startPosition = Input.mousePosition;

                // Unlike ChangeValues, this reads the left controls without a null check, so they
                // must be assigned.
                startVertical = leftVertical.Value;
                startHorizontal = leftHorizontal.Value;
                moveStarted = true;
            }
            else
            {
                ChangeValues();        
            }
        }
        else
        {
            if (waterCannonCamera.gameObject.active)
            {
                if (!moveStarted)
                {

                    // In camera mode the start position is the screen centre rather than the mouse
                    // position.
                    startPosition = new Vector3(Screen.width / 2, Screen.height / 2, Input.mousePosition.z);

                    startVertical = leftVertical.Value;
                    startHorizontal = leftHorizontal.Value;
                    moveStarted = true;
                } else
                {
                    // Holding the look-around key freezes the aim while the cannon camera is
                    // active.
                    if (!KeyManager.Key("LookAround", 0))
                        ChangeValues();
                }
            } else
            {
                moveStarted = false;
            }
        }

        // Force follows the scroll wheel every frame, whether or not aiming is active.
        ChangeForce();

    }
}

/*
 * Scales this component's own transform with the controlled object's distance from a 3D camera, so
 * it keeps a roughly steady size on screen. The camera falls back to Camera.main. With
 * clipDistance non-zero, an assigned UIPanel is also enabled only while within that distance.
 * Disable resets the scale to one and Enable refreshes the panel.
 */
using UnityEngine;

public class ScaleToPixelSizeBehaviour : RTBehaviour {
    public Camera camera3d;
    public UIPanel panel;
    public float clipDistance;
    public float distance;

    protected override void Disable()
    {
        base.Disable();

        transform.localScale = Vector3.one;
    }

    protected override void Enable()
    {
        base.Enable();

        if (panel)
            panel.Refresh();
    }

	public override void Behave (GameObject controlledObject) {
        base.Behave(controlledObject);

        DependsOnParentTransform(controlledObject);

		Camera camera3d = Ref.get<Camera>(this.camera3d);
        
		
	    if (!camera3d)
		    camera3d = Camera.main;
	
	    if (!camera3d)
		    return;
	
	    DependsOn(camera3d);
	
        distance = Vector3.Distance(controlledObject.transform.position, camera3d.transform.position);
        if (this.clipDistance == 0)
        {
            // Scale is the half-height of the view frustum at that distance, e.g. fov 60 and
            // distance 10 give tan(30°) * 10 ≈ 5.77.
            float tanA = Mathf.Abs(Mathf.Tan(camera3d.fov * Mathf.Deg2Rad * 0.5f));
            float adjSide = tanA * distance;

            // Keeps the sign of the controlled object's x scale so a mirrored object stays
            // mirrored, though the result goes on this component's transform.
            float sign = Mathf.Sign(controlledObject.transform.localScale.x);

            float scaleFactor = sign * adjSide;

            Vector3 scale = new Vector3(scaleFactor, scaleFactor, scaleFactor);

            transform.localScale = scale;
        }
        else
        {
            if (panel)
                panel.enabled = distance <= this.clipDistance;

            float tanA = Mathf.Abs(Mathf.Tan(camera3d.fov * Mathf.Deg2Rad * 0.5f));
            float adjSide = tanA * distance;

            float sign = Mathf.Sign(controlledObject.transform.localScale.x);

            float scaleFactor = sign * adjSide;

            Vector3 scale = new Vector3(scaleFactor, scaleFactor, scaleFactor);

            transform.localScale = scale;
        }
	}
}

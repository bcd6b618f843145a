/*
 * Triggers a hotspot when the "Hotspot" key is pressed and released over the same one. On key down
 * it raycasts from the screen centre, or from the mouse when fixedOnMiddle is off, and remembers
 * the nearest collider that carries a HotspotTrigger. On key up it raycasts again from the same
 * kind of point. It executes the remembered hotspot only if that hotspot is hit again and the GUI
 * camera reports no current mouse target.
 */
using UnityEngine;
using System;

public class HotspotCamera : RTCamera{
	
	private UICamera guiCam;
	private Camera cam;
	private HotspotTrigger currentHotspot = null;
	public bool fixedOnMiddle = true;
	
	void Start(){
		if(guiCam == null)
			guiCam = FindObjectOfType(typeof (UICamera)) as UICamera;
		cam = transform.GetComponent<Camera>() ? transform.GetComponent<Camera>() : Camera.main;
	}
	
	HotspotTrigger GetHotspot(Vector3 pos){
		Ray ray = cam.ScreenPointToRay(pos);
        RaycastHit[] hits = Physics.RaycastAll(ray);
        // RaycastAll returns hits in no set order, so they are sorted nearest first.
        Array.Sort(hits, delegate ( RaycastHit hit1, RaycastHit hit2 ){
			return hit1.distance.CompareTo(hit2.distance);
		});
		
        for (int i = 0; i < hits.Length; i++) {
            if (hits[i].collider) {
				if(hits[i].collider.GetComponent<HotspotTrigger>()){
					return hits[i].collider.GetComponent<HotspotTrigger>();
				}
            }
        }
		
		return null;
	}
	
	void FixedUpdate () {
		if(KeyManager.KeyDown("Hotspot")){
			Vector3 pos = fixedOnMiddle ? new Vector3(cam.GetScreenWidth()/2f, cam.GetScreenHeight()/2f, 0f) : Input.mousePosition;
			currentHotspot = GetHotspot(pos);
		}
		
		if(KeyManager.KeyUp("Hotspot")){
			Vector3 pos = fixedOnMiddle ? new Vector3(cam.GetScreenWidth()/2f, cam.GetScreenHeight()/2f, 0f) : Input.mousePosition;
			if(currentHotspot != null && currentHotspot == GetHotspot(pos) && guiCam.getCurrentMouse().current == null){
				currentHotspot.Execute();
				currentHotspot = null;
			}
		}
	}
}

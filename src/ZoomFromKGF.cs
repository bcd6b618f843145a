/*
 * Scales this object in x and z by the map's zoom divided by 500 in fullscreen or 250 otherwise;
 * for example, zoom 250 in the small view gives scale 1.
 */
using UnityEngine;

public class ZoomFromKGF : RTComponent {
	public KGFMapSystem mapsystem = null;
	public float startValue = 250f;

	protected override void Act() {
		base.Act();
		if (mapsystem && mapsystem.gameObject.active) {
			if (mapsystem.GetFullscreen()) {
				// Act overwrites startValue, so any value set for it beforehand is replaced
				// whenever the map object is active.
				startValue = 500;
			} else {
				startValue = 250;
			}
			float zoom = mapsystem.GetZoomCorrect();
			transform.localScale = new Vector3(zoom / startValue, transform.localScale.y, zoom / startValue); 
		}
	}
}

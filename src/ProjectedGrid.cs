/*
 * Each time a camera is about to render the object, the component works out where the water slab
 * between the planes at ±amplitude around the object's height can be seen, and passes that area to
 * the object's material as eight corner positions plus camera vectors. OnWillRenderObject picks a
 * camera and calls update. update calls getMinMax, which intersects the frustum edges with the two
 * planes, flattens the hits onto the water plane and takes their bounding box in a projector's
 * clip space, as a matrix on the unit square. updateGrid(Matrix4x4, …) then unprojects that
 * square's corners at near and far depth. The frustum, frustume and proj_points arrays are shared
 * scratch space between these calls. OnEnable must run first, because it fills cube and
 * meshFilter.
 */
using System;
using UnityEngine;

[RequireComponent(typeof (MeshFilter))]
/// 
///A simple water grid that is projected towards the camera. It is assumed that the 
///water surface lives on the XZ plane and that the center of the grid
///is at y=0. 
///
/// * The mesh is flat in the XZ plane with a resolution defined in the MeshFilter.
/// * The vertex shader moves the points to create waves
/// * The fragment shader can do reflection, refraction...
/// 
[ExecuteInEditMode]
public class ProjectedGrid : RTBase {
	
	/// <summary>
	/// Written only by updateGridFlex when autoAdjustDepth is set: it holds the largest per-corner
	/// depth found there, and the ray origin is placed that far behind the camera.
	/// </summary>
	public float projDepth = 0;
	
	/// <summary>
	/// Added to the clip-space depth of -1 that updateGrid(Matrix4x4, …) unprojects for the near
	/// corners; for example, 0.1 samples at -0.9 instead.
	/// </summary>
	public float nearPlaneOffset = 0;
	/// <summary>
	/// Added to the far clip-space depth of 1 in the same way.
	/// </summary>
	public float farPlaneOffset = 0;
	
	// Amplitude
	public float amplitude=10;
	/// <summary>
	/// In getMinMax, each plane hit is pushed outward by amplitudeSideways·√2, which widens the
	/// covered area. This value is also sent as the x and z of the Amplitude vector.
	/// </summary>
	public float amplitudeSideways=10;
	/// <summary>
	/// Read only by updateGridFlex, where it turns on the search for projDepth.
	/// </summary>
	public bool autoAdjustDepth = true;
	
	/// <summary>
	/// Twelve frustum edges stored as 24 index pairs. The index bits are bit 0 = x, bit 1 = y and
	/// bit 2 = far, so 0-1 joins the two bottom near corners and 0-4 joins near to far.
	/// </summary>
	int[] cube;
	MeshFilter meshFilter;
	
	/// <summary>
	/// Frustum corners at ±1.01 in clip x and y, so they lie slightly outside the visible view.
	/// </summary>
	Vector4[] frustum = new Vector4[8];
	/// <summary>
	/// A slightly wider frustum (±1.02, near depth -1.01); it gives the outward direction for the
	/// sideways push in getMinMax.
	/// </summary>
	Vector4[] frustume = new Vector4[8];
	/// <summary>
	/// To get a full view of what is going on behind the camera as well.
	/// The camera matrix could just have been flipped upside down instead.
	/// </summary>
	public bool flip;
	/// <summary>
	/// In updateGrid(Camera, …) and calcCorner, the corners go around the rectangle: 0 (-1,-1), 1
	/// (1,-1), 2 (1,1), 3 (-1,1). A neighbor is therefore index ±1 mod 4.
	/// </summary>
	Vector4[] cornerNear = new Vector4[4]; // intersection with the near plane
	Vector4[] cornerFar = new Vector4[4]; // intersection with the far plane
	Vector4[] cornerRes = new Vector4[4];
	/// <summary>
	/// Marks a corner already written by a neighbor's calcCorner, so that its own near-to-far hit
	/// does not replace it.
	/// </summary>
	bool[] cornerResSet = new bool[4];
	/// <summary>
	/// Marks a corner that found no plane hit and will copy its paired neighbor.
	/// </summary>
	bool[] cornerResUseNeighbor = new bool[4];
	/// <summary>
	/// Capacity 32 is the most points a pass can add: 12 edges × 2 planes, plus 8 corners.
	/// </summary>
	Vector3[] proj_points = new Vector3[32];
	Bounds INFINITE_BOUNDS = new Bounds(Vector3.zero, new Vector3(float.MaxValue, float.MaxValue, float.MaxValue));
	/// <summary>
	/// √2 is the length of an equal shift on both x and z; it scales the sideways push.
	/// </summary>
	float SQRT_2 = Mathf.Sqrt(2);
	
	void OnEnable () {
		cube = new int[]{ 
				0,1,  0,2,  2,3,  1,3,
				0,4,  2,6,  3,7,  1,5,
				4,6,  4,5,  5,7,  6,7
		};
		// Cached here because Update reads it every frame.
		meshFilter=GetComponent<MeshFilter>();
	}
	
	//// Update is called once per frame
	void Update () {
		// Infinite bounds make bounds-based culling keep the mesh, since the shader moves its
		// vertices away from the flat grid.
		if (meshFilter.sharedMesh) meshFilter.sharedMesh.bounds = INFINITE_BOUNDS;
	}
	
	/// OnWillRenderObject is called once for each camera
    void OnWillRenderObject() {
		// Camera.current is kept only when it carries an RTCamera component; otherwise the main
		// camera drives the grid.
		Camera cam = Camera.current;
		if (!cam.GetComponent<RTCamera>()) cam = Camera.main;
		// When debugCamera is set, it overrides both choices, so the grid follows it while the
		// view is drawn from another camera.
		if (debugCamera) cam = debugCamera;
		// The shared material is used, so every object using it receives these values.
		Material material = renderer.sharedMaterial;
		update(cam,material);
		material.SetFloat("ProjectedGridInitialized",1 );
    }
	
	public float camDirMinY;
	public bool useProjector;
	public float projectorElevation;

	public Camera debugCamera;
	/// <summary>
	/// Updates the grid so that the camera is in the center of the grid!
	/// The projection lines come from the edges of the mesh.
	/// </summary>
	/// <param name='cam'>
	/// Camera you are looking through
	/// </param>
	/// <param name='material'>
	/// The material of the gameobject
	/// </param>
	public void update(Camera cam,Material material){
		// With no camera, nothing is sent and the material keeps its last values.
		if (!cam) return;
		Vector3 camPos = cam.transform.position;
		Vector3 camDir = cam.transform.forward;
		Matrix4x4 range;
		float min_y;
		// getMinMax replaces camPos and camDir in both of its branches, so the values sent below
		// are the projector's pose. When it returns false (no slab point in view), the corner
		// uniforms are left as they were, but the camera uniforms below are still refreshed.
		if (getMinMax(cam,out range,out min_y,out camPos,out camDir)) {
			Matrix4x4 viewMat = cam.worldToCameraMatrix;
			updateGrid(range,viewMat, material,cam);
		}
		// Set as a global, so every shader can read the current camera's view-projection matrix.
		Shader.SetGlobalMatrix("MATRIX_VP",cam.projectionMatrix * cam.worldToCameraMatrix);
		material.SetVector("CameraPos",camPos);
		material.SetVector("CameraForward",camDir);
		material.SetVector("CameraUp",cam.transform.up);
		material.SetVector("CameraRight",cam.transform.right);
		// Packed as (sideways, vertical, sideways, 0) to match the x/y/z axes of the displacement.
		material.SetVector("Amplitude",new Vector4(amplitudeSideways,amplitude,amplitudeSideways,0));
	}
	
	/// <summary>
	/// Builds the world frustum from the inverse view-projection and collects every edge crossing
	/// of planes at ±amplitude along transform.up, plus every frustum corner between them. It
	/// reduces these points in XZ to a convex quad with ConvexQuadBuilder and hides the renderer if
	/// no quad results. The quad and the per-corner rays from a point behind the camera become the
	/// shader corners.
	/// </summary>
	void updateGridFlex(Camera cam, Material material) {
		Matrix4x4 m = cam.projectionMatrix * cam.worldToCameraMatrix;
		Matrix4x4 inv = m.inverse;
		frustum[0] = mulNonAffine(inv,new Vector4(-1f, -1f, -1f, 1f));
		frustum[1] = mulNonAffine(inv,new Vector4(1f, -1f, -1f, 1f));
		frustum[2] = mulNonAffine(inv,new Vector4(-1f, 1f, -1f, 1f));
		frustum[3] = mulNonAffine(inv,new Vector4(1f, 1f, -1f, 1f));
		frustum[4] = mulNonAffine(inv,new Vector4(-1f, -1f, 1f, 1f));
		frustum[5] = mulNonAffine(inv,new Vector4(1f, -1f, 1f, 1f));
		frustum[6] = mulNonAffine(inv,new Vector4(-1f, 1f, 1f, 1f));
		frustum[7] = mulNonAffine(inv,new Vector4(1f, 1f, 1f, 1f));
		Plane fp = new Plane(frustum[5],frustum[6],frustum[7]);
		Plane np = new Plane(frustum[0],frustum[1],frustum[2]);
		// The normal of np is negated when the camera lies on its positive side; buildConvexQuad
		// receives np with that orientation.
		if (np.GetSide(cam.transform.position) == true) {
			np.normal *= -1;
		}
		
		Vector3 normal = transform.up;
		Plane ceil = new Plane(normal,transform.position + normal * amplitude);
		Plane floor = new Plane(normal,transform.position - normal * amplitude);
		int i = 0;
		for (int idx=0;idx<12;idx++)
        {
			int a = cube[idx*2+0];
			int b = cube[idx*2+1];
			
			float distance;
			Vector3 line = frustum[b]- frustum[a];
			Ray d = new Ray(frustum[a],line.normalized);
			if (ceil.Raycast(d,out distance) && distance >= 0 && 
				distance <= line.magnitude) {
				proj_points[i++] = d.GetPoint(distance);
			}
			if (floor.Raycast(d,out distance) && distance >= 0 && 
				distance <= line.magnitude) {
				proj_points[i++] = d.GetPoint(distance);
			}
		}
		// check verticis at top and bottom:
		for (int j=0;j<8;j++) {
			// The signed distances to ceil and floor have opposite signs only between them. For
			// example, with amplitude 10, a point at the water height gives -10 / 10 = -1, so the
			// point is kept.
			if (ceil.GetDistanceToPoint(frustum[j]) / floor.GetDistanceToPoint(frustum[j]) < 0) {
				proj_points[i++] = frustum[j];
			}
		}
		// Build convex quad - must be done in 2d
		Vector2[] vertices = new Vector2[i];
		for (int idx=0;idx<i;idx++) {
			vertices[idx] = new Vector2(proj_points[idx].x,proj_points[idx].z);
		}
		// Generate the convex quad
		Vector2[] convexHull =  ConvexQuadBuilder.buildConvexQuad(vertices, np);
		// The renderer is turned off when no quad can be formed, and back on as soon as one is.
		renderer.enabled = (convexHull != null);
		if (convexHull == null) return;
		for (int idx=0;idx<convexHull.Length;idx++) {
			Debug.DrawLine(ConvexQuadBuilder.toVec3(convexHull[idx]),ConvexQuadBuilder.toVec3(convexHull[(idx+1)%convexHull.Length]));
		}
		// And send it to the shader
		material.SetVector("Corner00",ConvexQuadBuilder.toVec3(convexHull[0]));
		material.SetVector("Corner10",ConvexQuadBuilder.toVec3(convexHull[1]));
		material.SetVector("Corner11",ConvexQuadBuilder.toVec3(convexHull[2]));
		material.SetVector("Corner01",ConvexQuadBuilder.toVec3(convexHull[3]));
		
		/// depthStart: changes the depth at which the ray casting starts.
		/// This means closer to the near camera plane we get more accuracy
		/// meaning more detail will be rendered. This is necessary sometimes
		/// because objects in the far distance will not be affected by lighting
		/// without change to this value. Like if we were looking towards 
		/// the horizon, we could calculate where all of the corners converge
		/// to get the correct value to start raycasting from
		float disForProj = (frustum[0] - frustum[1]).magnitude * 0.5f  * 1.0f;
		int cornerWithMaxError = -1;
		if (autoAdjustDepth) {
			projDepth = 0.0f;
			// Iterate over the four corners of the mesh
			for (int j=0;j<4;j++) {
				// For each corner, check the error it results in to find the 
				// best projection depth.
				Vector3 camPoint = Math3d.ProjectPointOnLine(cam.transform.position,cam.transform.forward,ConvexQuadBuilder.toVec3(convexHull[j]));
				float dis = (camPoint - ConvexQuadBuilder.toVec3(convexHull[j])).magnitude;
				float camDis = Vector3.Dot(ConvexQuadBuilder.toVec3(convexHull[j])-cam.transform.position,cam.transform.forward);
				// For example, with near 0.3, disForProj 0.2, a corner 20 off-axis and 10 ahead,
				// depth is 0.3·20/0.2 − 10 = 20. A corner 10 off-axis and 20 ahead gives −5, which
				// never beats the starting value of 0.
				float depth = cam.near * dis / disForProj - camDis;
				if (depth > projDepth) {
					projDepth = depth;
					cornerWithMaxError = j;
				}
			}
		}		
		
        // The ray origin is moved projDepth behind the camera along its forward axis; with
        // projDepth 0 it is the camera itself.
        Vector3 debugCenter = cam.transform.position + cam.transform.forward * -projDepth;		
		
		if (cornerWithMaxError != -1) Debug.DrawLine(ConvexQuadBuilder.toVec3(convexHull[cornerWithMaxError]),debugCenter,Color.magenta);
		
        //// 0
		Ray ray = new Ray(debugCenter, (ConvexQuadBuilder.toVec3(convexHull[0])-debugCenter).normalized);
		float newDis;
		// The return value is ignored. Unity still reports a negative distance for a plane behind
		// the ray, so a point is produced either way; a parallel ray gives distance 0, which is
		// the origin.
		np.Raycast(ray,out newDis);
        material.SetVector("Corner00N", ray.GetPoint(newDis));
		Debug.DrawLine(ConvexQuadBuilder.toVec3(convexHull[0]),ray.GetPoint(newDis),Color.yellow);
		fp.Raycast(ray,out newDis);
		material.SetVector("Corner00F", ray.GetPoint(newDis));
		
		//// 1
		
		ray = new Ray(debugCenter, (ConvexQuadBuilder.toVec3(convexHull[1])-debugCenter).normalized);
		np.Raycast(ray,out newDis);
        material.SetVector("Corner10N", ray.GetPoint(newDis));
		Debug.DrawLine(ConvexQuadBuilder.toVec3(convexHull[1]),ray.GetPoint(newDis),Color.yellow);
		fp.Raycast(ray,out newDis);
		material.SetVector("Corner10F", ray.GetPoint(newDis));

		//// 2
		ray = new Ray(debugCenter, (ConvexQuadBuilder.toVec3(convexHull[2])-debugCenter).normalized);
		np.Raycast(ray,out newDis);
        material.SetVector("Corner11N", ray.GetPoint(newDis));
		Debug.DrawLine(ConvexQuadBuilder.toVec3(convexHull[2]),ray.GetPoint(newDis),Color.yellow);
		fp.Raycast(ray,out newDis);
		material.SetVector("Corner11F", ray.GetPoint(newDis));
		
		//// 3
		ray = new Ray(debugCenter, (ConvexQuadBuilder.toVec3(convexHull[3])-debugCenter).normalized);
		np.Raycast(ray,out newDis);
        material.SetVector("Corner01N", ray.GetPoint(newDis));
		Debug.DrawLine(ConvexQuadBuilder.toVec3(convexHull[3]),ray.GetPoint(newDis),Color.yellow);
		fp.Raycast(ray,out newDis);
		material.SetVector("Corner01F", ray.GetPoint(newDis));
	}
	
	/// <summary>
	/// Tests the segment from→to against the plane through transform.position with normal
	/// transform.up. The hit must lie within the segment's length and not behind 'from'. On a miss,
	/// intersection is left untouched.
	/// </summary>
	bool planeIntersect(Vector4 from, Vector4 to,ref Vector4 intersection) {
		Vector3 planeNormal = transform.up;
		Plane plane = new Plane(planeNormal,transform.position);
		Vector3 dir = to - from;
		Ray ray = new Ray(from,dir.normalized);
		float hitDis;
		if (plane.Raycast(ray,out hitDis) && hitDis >= 0 && 
				hitDis <= dir.magnitude) {
			intersection = ray.GetPoint(hitDis);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Finds where corner cornerNr of the view meets the water plane. It first tries the corner's
	/// own near-to-far edge. If that misses, it tries the two far-face edges that leave the far
	/// corner. If both of those hit, it also places a neighbor corner. If nothing hits, the corner
	/// is flagged to copy a neighbor.
	/// </summary>
	void calcCorner(int cornerNr) {
		int cornerNrLeft = (cornerNr + 1) % 4;
		int cornerNrRight = (cornerNr + 3) % 4;
		Vector4 nCorner = cornerNear[cornerNr];
		Vector4 fCorner = cornerFar[cornerNr];
		Vector4 fCornerLeft = cornerFar[cornerNrLeft];
		Vector4 fCornerRight = cornerFar[cornerNrRight];
		Vector4 intersection = Vector4.zero;
		Vector4 intersection2 = Vector4.zero;
		if (planeIntersect(nCorner,fCorner,ref intersection)) {
			// A neighbor's earlier call may already have placed this corner, and that value wins.
			if (!cornerResSet[cornerNr]) {
				cornerRes[cornerNr] = intersection;
			}
			return;
		}
		bool intLeft = planeIntersect(fCorner,fCornerLeft,ref intersection);
		bool intRight = planeIntersect(fCorner,fCornerRight,ref intersection2);
		// Exactly one far edge hits, so that hit is taken directly.
		if (intLeft ^ intRight) { // exclusive or, one of intLeft intRight has to be true
			cornerRes[cornerNr] = intLeft ? intersection : intersection2;
			return;
		}
		// Both far edges hit. The line through the two hits is cut by the side planes of the left
		// and right neighbors, and the nearer cut becomes that neighbor's corner.
		if (intLeft && intRight) {
			Ray ray = new Ray(intersection,intersection2-intersection);
			
			Plane leftPlane = new Plane(cornerNear[cornerNrLeft],
				cornerFar[cornerNrLeft],
				cornerNear[(cornerNr + 2) % 4]);
			
			Plane rightPlane = new Plane(cornerNear[cornerNrRight],
				cornerFar[cornerNrRight],
				cornerNear[(cornerNr + 2) % 4]);
			float distLeft;
			leftPlane.Raycast(ray,out distLeft);
			float distRight;
			rightPlane.Raycast(ray,out distRight);
			// For example, distLeft −3 and distRight 5 give 3 < 5, so the left neighbor takes the
			// cut at −3 and this corner takes intersection2.
			if (-distLeft < distRight)  {
				cornerRes[cornerNrLeft] = ray.GetPoint(distLeft);
				cornerResSet[cornerNrLeft]=true;
				cornerRes[cornerNr]= intersection2;
			} else {
				cornerRes[cornerNrRight] = ray.GetPoint(distRight);
				cornerResSet[cornerNrRight]=true;
				cornerRes[cornerNr]= intersection;
			}
			return;
		}
		cornerResUseNeighbor[cornerNr] = true;
		
	}
	/// <summary>
	/// Fresh arrays are allocated on each call, so nothing from an earlier frame survives. The
	/// corners are then resolved in order 0 to 3; the order matters because cornerResSet, written
	/// by earlier corners, guards later ones.
	/// </summary>
	void updateGrid(Camera cam,Material material) {
		cornerNear = new Vector4[4];
		cornerFar = new Vector4[4];
		cornerRes = new Vector4[4];
		cornerResSet = new bool[4];
		cornerResUseNeighbor = new bool[4];
		Matrix4x4 m = cam.projectionMatrix * cam.worldToCameraMatrix;
		Matrix4x4 inv = m.inverse;
		cornerNear[0] = mulNonAffine(inv,new Vector4(-1f, -1f, -1f, 1f));
		cornerNear[1] = mulNonAffine(inv,new Vector4(1f, -1f, -1f, 1f));
		cornerNear[2] = mulNonAffine(inv,new Vector4(1f, 1f, -1f, 1f));
		cornerNear[3] = mulNonAffine(inv,new Vector4(-1f, 1f, -1f, 1f));
		cornerFar[0] = mulNonAffine(inv,new Vector4(-1f, -1f, 1f, 1f));
		cornerFar[1] = mulNonAffine(inv,new Vector4(1f, -1f, 1f, 1f));
		cornerFar[2] = mulNonAffine(inv,new Vector4(1f, 1f, 1f, 1f));
		cornerFar[3] = mulNonAffine(inv,new Vector4(-1f, 1f, 1f, 1f));
		for (int i=0;i<4;i++) {
			cornerRes[i] = Vector4.zero;
			cornerResSet[i] = false;
			cornerResUseNeighbor[i] = false;
		}
		
		calcCorner(0);
		calcCorner(1);
		calcCorner(2);
		calcCorner(3);
		
		// With no corner on the plane, the material keeps its previous corners.
		if (cornerResUseNeighbor[0]&&cornerResUseNeighbor[1]&&
			cornerResUseNeighbor[2]&&cornerResUseNeighbor[3]) {
			return;
		}
		// Corners copy within the pairs 0↔1 and 2↔3. If both members of a pair are flagged, they
		// keep Vector4.zero.
		if (cornerResUseNeighbor[0]) cornerRes[0] = cornerRes[1];
		if (cornerResUseNeighbor[1]) cornerRes[1] = cornerRes[0];
		if (cornerResUseNeighbor[2]) cornerRes[2] = cornerRes[3];
		if (cornerResUseNeighbor[3]) cornerRes[3] = cornerRes[2];
		material.SetVector("Corner00",cornerRes[0]);
		material.SetVector("Corner10",cornerRes[1]);
		material.SetVector("Corner11",cornerRes[2]);
		material.SetVector("Corner01",cornerRes[3]);
		// The near and far planes are rebuilt from three frustum corners each. Rays from the
		// camera through each resolved corner are then cut by them to give the N and F shader
		// corners.
		Plane np = new Plane(cornerNear[0],cornerNear[1],cornerNear[2]);
		Plane fp = new Plane(cornerFar[0],cornerFar[1],cornerFar[2]);
		float dist;
		//// 0
		Ray ray = new Ray(cam.transform.position, ((Vector3)cornerRes[0]-cam.transform.position).normalized);
		np.Raycast(ray,out dist);
        material.SetVector("Corner00N", ray.GetPoint(dist));
		fp.Raycast(ray,out dist);
		material.SetVector("Corner00F", ray.GetPoint(dist));
		
		//// 1
		ray = new Ray(cam.transform.position, ((Vector3)cornerRes[1]-cam.transform.position).normalized);
		np.Raycast(ray,out dist);
        material.SetVector("Corner01N", ray.GetPoint(dist));
		fp.Raycast(ray,out dist);
		material.SetVector("Corner01F", ray.GetPoint(dist));
		
		//// 2
		ray = new Ray(cam.transform.position, ((Vector3)cornerRes[2]-cam.transform.position).normalized);
		np.Raycast(ray,out dist);
        material.SetVector("Corner11N", ray.GetPoint(dist));
		fp.Raycast(ray,out dist);
		material.SetVector("Corner11F", ray.GetPoint(dist));
		
		//// 3
		ray = new Ray(cam.transform.position, ((Vector3)cornerRes[3]-cam.transform.position).normalized);
		np.Raycast(ray,out dist);
        material.SetVector("Corner10N", ray.GetPoint(dist));
		fp.Raycast(ray,out dist);
		material.SetVector("Corner10F", ray.GetPoint(dist));
	}
	/// <summary>
	/// Sends the unclipped frustum corners at clip depths -1 and 1 directly, without any plane
	/// intersection.
	/// </summary>
	void updateGridSimple(Camera cam,Material material) {
		cornerNear = new Vector4[4];
		cornerFar = new Vector4[4];
		Matrix4x4 m = cam.projectionMatrix * cam.worldToCameraMatrix;
		Matrix4x4 inv = m.inverse;
		cornerNear[0] = mulNonAffine(inv,new Vector4(-1f, -1f, -1f, 1f));
		cornerNear[1] = mulNonAffine(inv,new Vector4(1f, -1f, -1f, 1f));
		cornerNear[2] = mulNonAffine(inv,new Vector4(1f, 1f, -1f, 1f));
		cornerNear[3] = mulNonAffine(inv,new Vector4(-1f, 1f, -1f, 1f));
		cornerFar[0] = mulNonAffine(inv,new Vector4(-1f, -1f, 1f, 1f));
		cornerFar[1] = mulNonAffine(inv,new Vector4(1f, -1f, 1f, 1f));
		cornerFar[2] = mulNonAffine(inv,new Vector4(1f, 1f, 1f, 1f));
		cornerFar[3] = mulNonAffine(inv,new Vector4(-1f, 1f, 1f, 1f));
		material.SetVector("Corner00N",cornerNear[0]);
		material.SetVector("Corner10N",cornerNear[1]);
		material.SetVector("Corner11N",cornerNear[2]);
		material.SetVector("Corner01N",cornerNear[3]);
		material.SetVector("Corner00F",cornerFar[0]);
		material.SetVector("Corner10F",cornerFar[1]);
		material.SetVector("Corner11F",cornerFar[2]);
		material.SetVector("Corner01F",cornerFar[3]);
	}
	
	
	/// <summary>
	/// A segment that misses the plane returns infinity, so comparisons treat it as farther than
	/// any hit.
	/// </summary>
	float distToPlaneIntersection(Vector3 from, Vector3 to) {
		Vector4 intersection=Vector4.zero;
		if (planeIntersect(from,to,ref intersection)) {
			return Vector3.Distance(intersection, from);
		}
		return float.PositiveInfinity;
	}
	/// <summary>
	/// update the corners of the grid mesh in order 
	/// to create the under water projection
	/// </summary>
	/// <param name='m'>
	/// range
	/// </param>
	/// <param name='viewMat'>
	/// cam.worldToCameraMatrix
	/// </param>
	/// <param name='material'>
	/// the material of the grid
	/// </param>
	void updateGrid(Matrix4x4 m, Matrix4x4 viewMat, Material material,Camera cam) {
		Vector4 c00n = mulNonAffine(m,new Vector4(0, 0, -1f+nearPlaneOffset, 1f));
		Vector4 c10n = mulNonAffine(m,new Vector4(1, 0, -1f+nearPlaneOffset, 1f));
		Vector4 c01n = mulNonAffine(m,new Vector4(0, 1, -1f+nearPlaneOffset, 1f));
		Vector4 c11n = mulNonAffine(m,new Vector4(1, 1, -1f+nearPlaneOffset, 1f));

		Vector4 c00f = mulNonAffine(m,new Vector4(0, 0, 1f+farPlaneOffset, 1f));
		Vector4 c10f = mulNonAffine(m,new Vector4(1, 0, 1f+farPlaneOffset, 1f));
		Vector4 c01f = mulNonAffine(m,new Vector4(0, 1, 1f+farPlaneOffset, 1f));
		Vector4 c11f = mulNonAffine(m,new Vector4(1, 1, 1f+farPlaneOffset, 1f));
		
		// Only the height is kept, which matches the projector matrix whose translation was
		// reduced to (0, y, 0).
		Vector3 camPos = new Vector4(0,cam.transform.position.y,0,1);
		// If the far edge of row v=1 meets the plane closer than that of row v=0, the two rows'
		// far corners are swapped. When both rows miss, infinity < infinity is false and nothing
		// changes.
		if (distToPlaneIntersection(camPos, (c01f+c11f)/2.0f) < 
			distToPlaneIntersection(camPos, (c00f+c10f)/2.0f)) {
			Vector3 tmp = c00f;
			c00f = c01f;
			c01f = tmp;
			tmp = c10f;
			c10f = c11f;
			c11f = tmp;
		}
		
			material.SetVector("Corner00N",c00n);
			material.SetVector("Corner10N",c10n);
			material.SetVector("Corner01N",c01n);
			material.SetVector("Corner11N",c11n);
			material.SetVector("Corner00F",c00f);
			material.SetVector("Corner10F",c10f);
			material.SetVector("Corner01F",c01f);
			material.SetVector("Corner11F",c11f);
	}

	Vector4 mulNonAffine(Matrix4x4 m,Vector4 v) {
		 // Applies m, then divides by w. For example, (2,4,6,2) becomes (1,2,3,1).
		 return makeCartesian(m*v);
	}
	
	Vector4 makeCartesian(Vector4 v){
		// A w of 0 would divide by zero, so the vector is returned unchanged as a direction.
		if (v.w == 0) return v;
		return new Vector4(v.x/v.w,v.y/v.w,v.z/v.w,1);
	}
	
	/// <summary>
	/// Inverts by cofactors. v0–v5 are 2×2 minors of rows 2 and 3, and the t terms are row 0's
	/// cofactors, whose dot product with row 0 is the determinant. The minors are then recomputed
	/// from rows 1 and 3, and from rows 1 and 2, for the remaining columns. A singular matrix makes
	/// invDet infinite, and the result becomes non-finite.
	/// </summary>
	Matrix4x4 invertMatrix(Matrix4x4 m) {
		float m00 = m[0,0];
		float m01 = m[0,1];
		float m02 = m[0,2];
		float m03 = m[0,3];
		float m10 = m[1,0];
		float m11 = m[1,1];
		float m12 = m[1,2];
		float m13 = m[1,3];
		float m20 = m[2,0];
		float m21 = m[2,1];
		float m22 = m[2,2];
		float m23 = m[2,3];
		float m30 = m[3,0];
		float m31 = m[3,1];
		float m32 = m[3,2];
		float m33 = m[3,3];

		float v0 = m20 * m31 - m21 * m30;
		float v1 = m20 * m32 - m22 * m30;
		float v2 = m20 * m33 - m23 * m30;
		float v3 = m21 * m32 - m22 * m31;
		float v4 = m21 * m33 - m23 * m31;
		float v5 = m22 * m33 - m23 * m32;

		float t00 = +(v5 * m11 - v4 * m12 + v3 * m13);
		float t10 = -(v5 * m10 - v2 * m12 + v1 * m13);
		float t20 = +(v4 * m10 - v2 * m11 + v0 * m13);
		float t30 = -(v3 * m10 - v1 * m11 + v0 * m12);

		float invDet = 1.0f / (t00 * m00 + t10 * m01 + t20 * m02 + t30 * m03);

		float d00 = t00 * invDet;
		float d10 = t10 * invDet;
		float d20 = t20 * invDet;
		float d30 = t30 * invDet;

		float d01 = -(v5 * m01 - v4 * m02 + v3 * m03) * invDet;
		float d11 = +(v5 * m00 - v2 * m02 + v1 * m03) * invDet;
		float d21 = -(v4 * m00 - v2 * m01 + v0 * m03) * invDet;
		float d31 = +(v3 * m00 - v1 * m01 + v0 * m02) * invDet;

		v0 = m10 * m31 - m11 * m30;
		v1 = m10 * m32 - m12 * m30;
		v2 = m10 * m33 - m13 * m30;
		v3 = m11 * m32 - m12 * m31;
		v4 = m11 * m33 - m13 * m31;
		v5 = m12 * m33 - m13 * m32;

		float d02 = +(v5 * m01 - v4 * m02 + v3 * m03) * invDet;
		float d12 = -(v5 * m00 - v2 * m02 + v1 * m03) * invDet;
		float d22 = +(v4 * m00 - v2 * m01 + v0 * m03) * invDet;
		float d32 = -(v3 * m00 - v1 * m01 + v0 * m02) * invDet;

		v0 = m21 * m10 - m20 * m11;
		v1 = m22 * m10 - m20 * m12;
		v2 = m23 * m10 - m20 * m13;
		v3 = m22 * m11 - m21 * m12;
		v4 = m23 * m11 - m21 * m13;
		v5 = m23 * m12 - m22 * m13;

		float d03 = -(v5 * m01 - v4 * m02 + v3 * m03) * invDet;
		float d13 = +(v5 * m00 - v2 * m02 + v1 * m03) * invDet;
		float d23 = -(v4 * m00 - v2 * m01 + v0 * m03) * invDet;
		float d33 = +(v3 * m00 - v1 * m01 + v0 * m02) * invDet;

	
		return new Matrix4x4() {
			m00 = d00, m01 = d01, m02 = d02, m03 = d03,
			m10 = d10, m11 = d11, m12 = d12, m13 = d13,
			m20 = d20, m21 = d21, m22 = d22, m23 = d23,
			m30 = d30, m31 = d31, m32 = d32, m33 = d33
		};
	}
		
	/// <summary>
	/// Unprojects uv at clip depths −1 and 1 and interpolates to y = 0. After mulNonAffine, w is 1,
	/// so lamdb reduces to −p0.y/(p1.y−p0.y). For example, p0.y 2 and p1.y −6 give 0.25. Equal
	/// heights divide by zero.
	/// </summary>
	Vector4 calculeWorldPosition(Vector3 uv, Matrix4x4 m,Matrix4x4 viewMat) {
		Vector4 p0 = new Vector4(uv.x,uv.y,-1.0f,1.0f);
		Vector4 p1 = new Vector4(uv.x,uv.y,1.0f,1.0f);
		p0 = mulNonAffine(m,p0);
		p1 = mulNonAffine(m,p1);
		float y=0;
		float lamdb = (p0.w * y - p0.y)/(p1.y-p0.y-(p1.w-p0.w)*y);
		Vector4 pos = new Vector4(p0.x+(p1.x-p0.x)*lamdb,p0.y+(p1.y-p0.y)*lamdb,p0.z+(p1.z-p0.z)*lamdb,p0.w+(p1.w-p0.w)*lamdb);
		return pos;
		
	}
	/// <summary>
	/// Gets the positioning for and proper size of grid.
	/// This will be stored inside range as a Matrix4x4
	/// </summary>
	/// <param name='cam'>
	/// The camera the player is looking through
	/// </param>
	/// <param name='range'>
	/// The range
	/// </param>
	
	bool getMinMax(Camera cam, out Matrix4x4 range,out float min_y,out Vector3 camPos,out Vector3 camDir) {
		// Counts how many points we have.
		int proj_point_count = 0;
		// Create a transformation matrix that doesn't depend on where the
		// player looks.
		Matrix4x4 trans2;
		// The camera pose is taken with its translation reduced to (0, y, 0), so the frustum is
		// built around a camera at the world origin's x and z. Negating row 2 turns +z forward
		// into Unity's view-space convention, where the camera looks down −z.
		trans2 = new Matrix4x4();
		trans2 = Matrix4x4.TRS(cam.transform.position, cam.transform.rotation, cam.transform.lossyScale);
		trans2.SetColumn(3, new Vector4(0,cam.transform.position.y,0,1));
		trans2 = trans2.inverse;
		trans2.SetRow(2,-trans2.GetRow(2));
				
		Matrix4x4 m = cam.projectionMatrix *  trans2;
		Matrix4x4 inv = m.inverse;
		frustum[0] = mulNonAffine(inv,new Vector4(-1.01f, -1.01f, -1f, 1.0f));
		frustum[1] = mulNonAffine(inv,new Vector4(1.01f, -1.01f, -1f, 1.0f));
		frustum[2] = mulNonAffine(inv,new Vector4(-1.01f, 1.01f, -1f, 1.0f));
		frustum[3] = mulNonAffine(inv,new Vector4(1.01f, 1.01f, -1f, 1.0f));
		frustum[4] = mulNonAffine(inv,new Vector4(-1.01f, -1.01f, 1f, 1.0f));
		frustum[5] = mulNonAffine(inv,new Vector4(1.01f, -1.01f, 1f, 1.0f));
		frustum[6] = mulNonAffine(inv,new Vector4(-1.01f, 1.01f, 1f, 1.0f));
		frustum[7] = mulNonAffine(inv,new Vector4(1.01f, 1.01f, 1f, 1.0f));
		
		frustume[0] = mulNonAffine(inv,new Vector4(-1.02f, -1.02f, -1.01f, 1.0f));
		frustume[1] = mulNonAffine(inv,new Vector4(1.02f, -1.02f, -1.01f, 1.0f));
		frustume[2] = mulNonAffine(inv,new Vector4(-1.02f, 1.02f, -1.01f, 1.0f));
		frustume[3] = mulNonAffine(inv,new Vector4(1.02f, 1.02f, -1.01f, 1.0f));
		frustume[4] = mulNonAffine(inv,new Vector4(-1.02f, -1.02f, 1.0f, 1.0f));
		frustume[5] = mulNonAffine(inv,new Vector4(1.02f, -1.02f, 1.0f, 1.0f));
		frustume[6] = mulNonAffine(inv,new Vector4(-1.02f, 1.02f, 1.0f, 1.0f));
		frustume[7] = mulNonAffine(inv,new Vector4(1.02f, 1.02f, 1.0f, 1.0f));
		
		// Unlike updateGridFlex, these planes use world up instead of the object's up.
		Vector3 normal = Vector3.up;
		Plane ceil = new Plane(normal,transform.position + normal * amplitude);
		Plane floor = new Plane(normal,transform.position - normal * amplitude);
		Plane summit = new Plane(normal,transform.position);
		Matrix4x4 trans;
		Matrix4x4 prejectorMat = cam.projectionMatrix;
		if (!useProjector) {
			Vector3 camDirX = cam.transform.forward;
			print ("ROT DIR "+camDirX);
			// A view flatter than camDirMinY is forced downward; for example, camDirMinY 0.2 turns
			// y 0.05 into −0.2 before normalizing. Even a slightly upward view therefore becomes a
			// downward one.
			if (Mathf.Abs(camDirX.y)  < camDirMinY) camDirX.y = -camDirMinY;
			camDirX.Normalize();
			// Using world up keeps the camera's roll out of the projector.
			Quaternion rot = Quaternion.LookRotation(camDirX.normalized, Vector3.up); // Already norally aligned
			trans = Matrix4x4.TRS(cam.transform.position, rot, cam.transform.lossyScale);
			
			trans.SetColumn(3, new Vector4(0,cam.transform.position.y,0,1));
			trans = trans.inverse;
			trans.SetRow(2,-trans.GetRow(2));
			m = prejectorMat *  trans;
			
			inv = m.inverse;
			camPos = cam.transform.position;
			camDir = camDirX;
		} else {
			Vector3 pos = cam.transform.position;
			float distanceToCenter = summit.GetDistanceToPoint(pos);
			// The height is nudged off exactly 0. distanceToCenter has already been taken, so this
			// only affects the elevation blend.
			if (Mathf.Abs(pos.y) < 0.001f) pos.y = 0.001f;
			Vector3 projPos = pos;
			// The minimum height blends from 0.1 at the water plane to projectorElevation at 0.3
			// or more. For example, at height 0.15 with projectorElevation 1, elev is 0.55.
			float elev = Mathf.Lerp(0.1f, projectorElevation, Mathf.Clamp01(Mathf.Abs(pos.y)/0.3f));
			// The projector is moved to at least elev from the plane, on the camera's own side:
			// above the plane when above it, below when below.
			if (Mathf.Abs(distanceToCenter) < elev) {
					projPos.y = elev*(distanceToCenter > 0 ? 1 : -1);
			}
			Vector3 projDir = cam.transform.forward;
			// Unlike the non-projector branch, the clamp keeps the sign of y.
			if (Mathf.Abs(projDir.y)  < camDirMinY) projDir.y = camDirMinY * Mathf.Sign(projDir.y);
			projDir.Normalize();
			Vector3 projCenter; // On plane
			// If the direction heads toward the plane, it is intersected directly. Otherwise it is
			// mirrored across the plane so the ray still lands on it.
			if (Vector3.Dot(summit.normal,projDir)*Vector3.Dot(summit.normal,pos) < 0) { 
				projCenter = Math3d.RayPlaneIntersect(new Ray(pos,projDir),summit);
			} else {
				Vector3 refl = projDir - summit.normal * Vector3.Dot(projDir,summit.normal) * 2;
				refl.Normalize();
				projCenter = Math3d.RayPlaneIntersect(new Ray(pos,refl),summit);
			}
			
			
			Vector3 projForward = (projCenter - projPos);
			Vector3 up = Vector3.up;
			Quaternion rot = Quaternion.LookRotation(projForward.normalized,up); // Already norally aligned
			trans = Matrix4x4.TRS(projPos, rot, cam.transform.lossyScale);
			
			trans.SetColumn(3, new Vector4(0,projPos.y,0,1));
			trans = trans.inverse;
			trans.SetRow(2,-trans.GetRow(2));
			// m now maps points, with the horizontal offset removed, into projector clip space,
			// and inv maps back; the bounds below are measured in that space.
			m = prejectorMat *  trans;
			inv = m.inverse;
			camPos = projPos;
			camDir = projForward.normalized;
		}
		
		
		
		// For each edge, every crossing of ceil or floor is pushed sideways, dropped onto the
		// water plane and projected, so the bounding box covers displaced waves.
		for (int idx=0;idx<12;idx++)
        {
			int a = cube[idx*2+0];
			int b = cube[idx*2+1];
			
			float distance;
			Vector3 line = frustum[b]- frustum[a];
			Vector3 line2 = frustume[b]- frustume[a];
			Ray d = new Ray(frustum[a],line.normalized);
			Ray d2 = new Ray(frustume[a],line2.normalized);
			if (ceil.Raycast(d,out distance) && distance >= 0 && 
				distance <= line.magnitude) {
				Vector3 pos = d.GetPoint(distance);
				if (amplitudeSideways>0 && ceil.Raycast(d2,out distance) && distance >= 0 && 
				distance <= line2.magnitude) {
					Vector3 point = d2.GetPoint(distance);
					// The push runs from the hit toward the same edge's hit on the wider frustume,
					// which points outward.
					pos +=((point-pos)).normalized * amplitudeSideways*SQRT_2;
				}
				pos = Math3d.ProjectPointOnPlane(summit.normal,transform.position,pos);
				pos = mulNonAffine(m,ConvexQuadBuilder.toVec4(pos));
				proj_points[proj_point_count++] = pos;
			}
			if (floor.Raycast(d,out distance) && distance >= 0 && 
				distance <= line.magnitude) {
				Vector3 pos = d.GetPoint(distance);
				if (amplitudeSideways>0 && floor.Raycast(d2,out distance) && distance >= 0 && 
				distance <= line2.magnitude) {
					Vector3 point = d2.GetPoint(distance);
					pos +=((point-pos)).normalized * amplitudeSideways*SQRT_2;
				}
				pos = Math3d.ProjectPointOnPlane(summit.normal,transform.position,pos);
				pos = mulNonAffine(m,ConvexQuadBuilder.toVec4(pos));
				proj_points[proj_point_count++] = pos;
			}
		}
		// Frustum corners lying between ceil and floor are visible water as well, so they are
		// flattened and projected too.
		for (int j=0;j<8;j++) {
			if (ceil.GetDistanceToPoint(frustum[j]) / floor.GetDistanceToPoint(frustum[j]) < 0) {
				Vector3 proj_point = Math3d.ProjectPointOnPlane(summit.normal,transform.position,frustum[j]);
				proj_point = mulNonAffine(m,ConvexQuadBuilder.toVec4(proj_point));
				proj_points[proj_point_count++] = proj_point;
			}
		}
		if (proj_point_count > 0) {
			float min_x = proj_points[0].x;
			float max_x =proj_points[0].x;
			float max_y=proj_points[0].y;
			min_y = proj_points[0].y;
			for (int i = 1; i < proj_point_count; i++)
			{
				if (proj_points[i].x > max_x)
					max_x = proj_points[i].x;

				if (proj_points[i].x < min_x)
					min_x = proj_points[i].x;

				if (proj_points[i].y > max_y)
					max_y = proj_points[i].y;
	
				if (proj_points[i].y < min_y)
					min_y = proj_points[i].y;
			}
			
			// obj maps the unit square onto the box: (u,v) becomes (min_x + u·(max_x−min_x), min_y
			// + v·(max_y−min_y)). For example, min_x −0.5, max_x 1.5 and u 1 give 1.5. Multiplying
			// by inv then returns to world space.
			Matrix4x4 obj = new Matrix4x4();
			obj.SetRow(0,new Vector4(max_x-min_x,0,0,min_x));
			obj.SetRow(1,new Vector4(0,max_y-min_y,0,min_y));
			obj.SetRow(2,new Vector4(0,0,1,0));
			obj.SetRow(3,new Vector4(0,0,0,1));
				
			obj = inv * obj;
			range = obj;
			return true;
		} else {
			// No point of the slab is in view, so update skips updateGrid.
			min_y=-1;
			range = Matrix4x4.identity;
			return false;
		}
	}
}

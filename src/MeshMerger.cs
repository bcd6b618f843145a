/*
 * At Start, merges the assigned MeshFilters, or all MeshFilters under this object if none are
 * assigned, into one skinned mesh. Vertices, normals, UVs and triangles are joined in order, and
 * each source transform becomes a bone that drives only its own vertices. The source MeshRenderers
 * are disabled, and this object's renderer is replaced with a SkinnedMeshRenderer.
 */
using UnityEngine;

public class MeshMerger : MonoBehaviour
{
    public MeshFilter[] meshFilters;
    public Material material;
    void Start ()
    {
        if(meshFilters.Length == 0)
        {
            var comps = GetComponentsInChildren(typeof(MeshFilter));
            meshFilters = new MeshFilter[comps.Length];
            var fi = 0;
            foreach(var comp in comps)
            {
                meshFilters[fi++] = (MeshFilter)comp;
            }
        }
        int verts = 0;
        int normals = 0;
        int tris = 0;
        int uvs = 0;
        foreach (MeshFilter mf in meshFilters)
        {
            verts += mf.mesh.vertices.Length;
            normals += mf.mesh.normals.Length;
            tris += mf.mesh.triangles.Length;
            uvs += mf.mesh.uv.Length;
            // With no material assigned, the first source's material is used for the whole merged
            // mesh.
            if(material == null)
                material = mf.gameObject.renderer.material;
        }

        Vector3[] finalVerts = new Vector3[verts];
        Vector3[] finalNormals = new Vector3[normals];
        Transform[] bones = new Transform[meshFilters.Length];
        Matrix4x4[] bindPoses = new Matrix4x4[meshFilters.Length];
        BoneWeight[] weights = new BoneWeight[verts];
        int[] finalTriangles = new int[tris];
        Vector2[] uv = new Vector2[uvs];
        int vertOffset = 0;
        int normalOffset = 0;
        int triOffset = 0;
        int uvOffset = 0;
        int meshId = 0;
        foreach (MeshFilter mf in meshFilters)
        {
            foreach (int tri in mf.mesh.triangles)
            {
                // Indices are shifted by the vertices already merged; if the first mesh has 24
                // vertices, index 0 of the second becomes 24.
                finalTriangles[triOffset++] = tri + vertOffset;
            }
            bones[meshId] = mf.transform;
            // With an identity bind pose, each vertex keeps its source's local coordinates and is
            // placed by that bone's transform.
            bindPoses[meshId] = Matrix4x4.identity;

            foreach (Vector3 vert in mf.mesh.vertices)
            {
                // Every vertex is fully weighted to the single bone of its source mesh.
                weights[vertOffset].weight0 = 1f;
                weights[vertOffset].boneIndex0 = meshId;
                finalVerts[vertOffset++] = vert;
            }
            foreach (Vector3 normal in mf.mesh.normals)
            {
                finalNormals[normalOffset++] = normal;
            }
            foreach (Vector2 v in mf.mesh.uv)
            {
                uv[uvOffset++] = v;
            }
            meshId++;
            MeshRenderer meshRenderer = mf.gameObject.GetComponent(typeof(MeshRenderer)) as MeshRenderer;
            if (meshRenderer)
                meshRenderer.enabled = false;
        }
        // An object holds one renderer, so this object's own one gives way to the skinned one.
        if (renderer)
            DestroyImmediate(renderer);
        Mesh m = new Mesh();
        m.name = gameObject.name;
        m.vertices = finalVerts;
        m.normals = finalNormals;
        m.boneWeights = weights;
        m.uv = uv;
        m.triangles = finalTriangles;
        m.bindposes = bindPoses;
        var skinnedMeshRenderer = gameObject.AddComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
        skinnedMeshRenderer.sharedMesh = m;
        skinnedMeshRenderer.bones = bones;

        // After the destroy and AddComponent above, renderer resolves to the new
        // SkinnedMeshRenderer.
        renderer.material = material;
    }
}

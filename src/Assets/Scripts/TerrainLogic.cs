/*
 * Holds the terrain mesh and dents it. Awake caches the mesh and reports its x and y bounds to
 * Game.inst. DeformMesh shifts vertices near a point along a falloff-weighted average normal, then
 * rebuilds normals, bounds and the collider.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class TerrainLogic : MonoBehaviour
{
	public float holeDepth;
	public float holeDiameter;
	private Mesh myMesh;
	private Bounds meshBounds;

	public void Awake()
	{
		myMesh = ((MeshFilter)GetComponent(typeof(MeshFilter))).mesh;
		meshBounds = myMesh.bounds;
		Game.inst.TerrainBoundsY = meshBounds.size.y;
		Game.inst.TerrainBoundsX = meshBounds.size.x;
	}

	public void DeformMesh (Mesh mesh, Vector3 position, float power, float inRadius)
	{
		var vertices = mesh.vertices;
		var normals = mesh.normals;
		// This holds the squared radius, compared against sqrMagnitude so distant vertices skip
		// the square root. The position is compared with raw vertices, so it must be given in
		// mesh-local space.
		var radius = inRadius * inRadius;

        var avgAlignNormal = Vector3.zero;

        // The first pass sums normals weighted by falloff, so every affected vertex moves in one
        // shared direction. If no vertex is in range, the zero vector stays zero and nothing
        // moves.
        for (var i = 0; i < vertices.Length; i++)
        {
            var distanceSqr = (vertices[i] - position).sqrMagnitude;
            if (distanceSqr > radius) continue;
			var distance = Mathf.Sqrt(distanceSqr);
			var falloff = NiceFalloff(distance, inRadius);

            avgAlignNormal += falloff * normals[i];
        }
        avgAlignNormal = avgAlignNormal.normalized;

        for (var i = 0; i < vertices.Length; i++)
        {
            var distanceSqr = (vertices[i] - position).sqrMagnitude;
            if (distanceSqr > radius) continue;
            var distance = Mathf.Sqrt(distanceSqr);
            var falloff = NiceFalloff(distance, inRadius);
            // The offset scales with power, so a negative power moves vertices against the
            // averaged normal.
            vertices[i] += avgAlignNormal * falloff * power;
        }
		mesh.vertices = vertices;
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		((MeshCollider)GetComponent(typeof(MeshCollider))).sharedMesh = null;	// the same mesh again would not rebuild it
		((MeshCollider)GetComponent(typeof(MeshCollider))).sharedMesh = mesh;
	}

	// a smooth falloff
	public static float NiceFalloff (float distance, float inRadius)
	{
		// At the centre this gives about 0.943. At the radius it gives about 0.0026.
		return Mathf.Clamp01(Mathf.Pow(360.0f, Mathf.Pow(distance / inRadius, 2.5f) * -1.0f - 0.01f));
	}

    public void ApplyDamage (Vector3 pos)
	{
	}

	public void Main()
	{
	}
}

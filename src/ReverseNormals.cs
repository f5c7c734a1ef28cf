/*
 * Turns the mesh inside out at start. It negates every normal and reverses the winding of every
 * triangle so faces show from the other side. It then gives the MeshCollider the flipped mesh.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class ReverseNormals : MonoBehaviour
{
	void Start()
	{
		var filter = GetComponent(typeof(MeshFilter)) as MeshFilter;
		if (filter != null)
		{
			var mesh = filter.mesh;
			var normals = mesh.normals;
			
			for(var i=0;i<normals.Length;i++)
				normals[i] = -normals[i];
			
			mesh.normals = normals;
			
			for(var m=0;m<mesh.subMeshCount;m++)
			{
				var triangles = mesh.GetTriangles(m);
				
				for(var i=0;i<triangles.Length;i+=3)
				{
					// Swapping the first two indices reverses the winding: triangle (0,1,2)
					// becomes (1,0,2).
					var temp = triangles[i + 0];
					triangles[i + 0] = triangles[i + 1];
					triangles[i + 1] = temp;
				}
				
				mesh.SetTriangles(triangles, m);
			}
		}
		GetComponent<MeshCollider>().sharedMesh = filter.mesh;
	}
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Builds a hidden GRID_SIZE by GRID_SIZE height mesh over the map bounds, used only as a
/// collider.
/// </summary>
public class VolumeTerrain {
	private MeshFilter filter;
	
	public VolumeTerrain() {
		GameObject gameVolumeObject = new GameObject();
		MeshRenderer volumeRenderer = gameVolumeObject.AddComponent<MeshRenderer>();
		volumeRenderer.material = GameController.defaultMaterial;
		volumeRenderer.enabled = false;
		filter = gameVolumeObject.AddComponent<MeshFilter>();
		
		List<Vector3> verts = new List<Vector3>();
		List<int> tris  = new List<int>();
		
		for (int x = 0; x < Constants.GRID_SIZE; x++)
		{
			for (int y = 0; y < Constants.GRID_SIZE; y++)
			{
				// The first row and column sit on minX and minY, the last ones on maxX and maxY.
				float pseudoX = GameController.minX + x * (GameController.maxX - GameController.minX) / (Constants.GRID_SIZE - 1);
				float pseudoY = GameController.minY + y * (GameController.maxY - GameController.minY) / (Constants.GRID_SIZE - 1);
				float alt = GameController.altitudeAt(new GameVertex(pseudoX, pseudoY));
				// Altitude is negated into z, so higher ground has a smaller z.
				verts.Add(new Vector3(pseudoX, pseudoY, -alt));
			}
		}
		
		// We then create the triangles
		for (int x = 0; x < Constants.GRID_SIZE - 1; x++)
		{
			for (int y = 0; y < Constants.GRID_SIZE - 1; y++)
			{
				// Vertex index is x * GRID_SIZE + y, matching the order of the fill loops; each
				// cell becomes two triangles with the same winding.
				tris.Add(x * Constants.GRID_SIZE + y);
				tris.Add(x * Constants.GRID_SIZE + y + 1);
				tris.Add((x + 1) * Constants.GRID_SIZE + y);
				
				tris.Add((x + 1) * Constants.GRID_SIZE + y + 1);
				tris.Add((x + 1) * Constants.GRID_SIZE + y);
				tris.Add(x * Constants.GRID_SIZE + y + 1);
			}
		}
		
		Mesh mesh = new Mesh();
		mesh.vertices = verts.ToArray();
		mesh.triangles = tris.ToArray();
		mesh.RecalculateNormals();
		filter.mesh = mesh;
		
		MeshCollider collider = gameVolumeObject.AddComponent<MeshCollider>();
		collider.sharedMesh = mesh;
		// Layer 2 keeps this collider out of raycasts such as unit mouse picking.
		gameVolumeObject.layer = 2; // Ignore Raycast
	}
}

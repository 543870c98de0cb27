/*
 * Draws a circle of radius OrbitRadius with a LineRenderer in local space. Awake copies the radius
 * and finds the renderer. Initialize, called later, moves the object to the world origin and
 * writes segments + 1 points, so the last repeats the first and closes the loop.
 */
using UnityEngine;

public class OrbitRenderer : MonoBehaviour {
	
	public int OrbitRadius;
	public int segments;

	private int xradius = 0;
	private int yradius = 0;
	private LineRenderer line;

	void Awake () {
		// The radius is read only here, so later changes to OrbitRadius have no effect.
		xradius = OrbitRadius; 
		yradius = OrbitRadius;

		line = gameObject.GetComponent<LineRenderer>();
		if(line == null) {
			Debug.LogError("Line Renderer not found!");
			return;
		}
	}

	public void Initialize() {
		transform.position = new Vector3(0, 0, 0);
		line.SetVertexCount(0);
		line.SetVertexCount (segments + 1);
		line.useWorldSpace=false;
		CreatePoints ();
	}

	void CreatePoints () {
		float x;
		float y;
		float z = 0f;
		// Example: 4 segments at radius 10 use angles 20, 110, 200, 290 and 380 degrees, and 380
		// lands on the same point as 20. Sine gives x and cosine gives y, so points run clockwise
		// from near the top.
		float angle = 20f;

		for (int i = 0; i < (segments + 1); i++)
		{
			x = Mathf.Sin (Mathf.Deg2Rad * angle) * xradius;
			y = Mathf.Cos (Mathf.Deg2Rad * angle) * yradius;
			
			line.SetPosition (i, new Vector3(x, y, z) );
			
			angle += (360f / segments);
		}
	}
}

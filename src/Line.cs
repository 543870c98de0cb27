/*
 * Renders a flat ribbon mesh between an origin and a target point. The mesh is built along this
 * object's local Y axis, centred on zero. The parent object is moved to the midpoint and turned so
 * its up axis points from origin to target, so Initialize needs a parent. linePositions holds the
 * centre points, and UpdateVertices turns each into two vertices. On a timer, ControlledUpdate
 * re-places the points, may jitter them and uploads them; other coroutines scroll the texture and
 * follow moving objects. ResetToDefaults stops all of this and parks the line out of view, and
 * pooled particle effects can mark both ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class Line : MonoBehaviour
{
	[SerializeField] [HideInInspector]
	private bool wiggleEffect;

	[SerializeField] [HideInInspector]
	private bool textureOffsetEffect;

	[SerializeField] [HideInInspector]
	private bool muzzleFlareEffect;

	[SerializeField] [HideInInspector]
	private float wiggleVariations;

	[SerializeField] [HideInInspector]
	private float wiggleUpdateRate;

	[SerializeField] [HideInInspector]
	private float offsetUpdateRate;

	[SerializeField] [HideInInspector]
	private float width;

	[SerializeField] [HideInInspector]
	private GameObject muzzlePrefab;

	[SerializeField] [HideInInspector]
	private GameObject hitFlarePrefab;

	/// <summary>
	/// Number of gaps between line points; PrepareLine and GenerateMesh set it to
	/// linePositions.Count - 1.
	/// </summary>
	private int segments;
	private Vector3 Target;
	private Vector3 Origin;
	private GameObject TargetObj;
	private GameObject OriginObj;
	private List<Vector3> linePositions;
	private List<Vector3> originalLinePositions;
	private Vector3[] vertices;
	private Vector2[] uv;
	private float[] uvFractions;
	private float fraction;
	private Mesh mesh;
	private MeshFilter mf;
	private Vector3[] originalVertices;
	private Vector3 direction;
	/// <summary>
	/// Local position the parent is moved to while the line is hidden, after Awake and after each
	/// reset.
	/// </summary>
	private Vector3 outofscreenpos = new Vector3 (100, 100, 0);
	private Vector3 temp;
	private float distance;
	/// <summary>
	/// yfraction is the spacing between consecutive points along Y; y is a running cursor that
	/// PrepareLine resets to zero before the position loops use it.
	/// </summary>
	private float yfraction, y;
	private GameObject parent;
	private GameObject obj;
	/// <summary>
	/// True while ControlledUpdate runs; it also keeps FollowTargetAndOrigin alive and stops a
	/// second update loop from starting.
	/// </summary>
	private bool updating;
	private bool uvOffsetting;
	/// <summary>
	/// While true, the next PrepareLine builds the point list and UV fractions from scratch instead
	/// of respacing the existing points.
	/// </summary>
	private bool firstTime = true;
	private int originalSegments;
	private ParticleSystem muzzleEffect;
	private ParticleSystem hitFlareEffect;
	private GameObject muzzleObj, flareObj;
	public bool WiggleEffect {
		get { return wiggleEffect; }
		set { wiggleEffect = value; }
	}

	public bool TextureOffsetEffect {
		get { return textureOffsetEffect; }
		set { textureOffsetEffect = value; }
	}

	public bool MuzzleFlareEffect {
		get { return muzzleFlareEffect; }
		set { muzzleFlareEffect = value; }
	}

	public float WiggleVariations {
		get { return wiggleVariations; }
		set { wiggleVariations = value; }
	}

	public float WiggleUpdateRate {
		get { return wiggleUpdateRate; }
		set { wiggleUpdateRate = value; }
	}
	public float TextureOffsetUpdateRate {
		get { return offsetUpdateRate; }
		set { offsetUpdateRate = value; }
	}

	public float LineWidth {
		get { return width; }
		set { width = value; }
	}

	public GameObject MuzzlePrefab {
		get { return muzzlePrefab; }
		set { muzzlePrefab = value; }
	}

	public GameObject HitFlarePrefab {
		get { return hitFlarePrefab; }
		set { hitFlarePrefab = value; }
	}
	// Use this for initialization
	void Awake ()
	{
		linePositions = new List<Vector3>(); 
		Initialize ();
		// Hides the freshly built default line; this must follow Initialize because PrepareLine
		// has just moved the parent to the midpoint.
		parent.transform.localPosition = outofscreenpos;

	}

	void Start ()
	{
		// Pooled effects are fetched here rather than in Awake; both prefabs must be assigned.
		if(muzzleFlareEffect) {
			LoadFX ();
		}
	}

	public void ResetToDefaults ()
	{
		// Stops the update, follow, UV and return coroutines together, so none of them touches the
		// mesh after the reset.
		StopAllCoroutines ();
		Target = Vector3.zero;
		Origin = Vector3.zero;
		TargetObj = null;
		OriginObj = null;
		linePositions.Clear ();
		uvFractions = null;
		originalLinePositions = null;
		originalVertices = null;
		segments = 1;
		// firstTime must be set before PrepareLine so the cleared lists are rebuilt as a
		// one-segment line one unit long (Target and Origin are both zero, and a zero distance
		// becomes 1).
		firstTime = true;

		PrepareLine ();
		GenerateMesh ();
		
		updating = false;
		uvOffsetting = false;
		// Parking must follow PrepareLine, which has just moved the parent to the midpoint of the
		// zeroed ends.
		parent.transform.localPosition = outofscreenpos;
		// Fresh effects are fetched from the pool and stopped, so nothing plays until the next
		// draw.
		if (muzzleFlareEffect) {
			LoadFX ();
			muzzleEffect.Stop (true);
			hitFlareEffect.Stop (true);
		}
	}

	void LoadFX ()
	{
		// Items held from an earlier call go back to the pool first, so each Line keeps one muzzle
		// and one hit flare.
		if (muzzleObj != null) {
			Singleton<GeneralPool>.Instance.returnItemToPool (muzzleObj);
		}

		if (flareObj != null) {
			Singleton<GeneralPool>.Instance.returnItemToPool (flareObj);
		}

		// Fetched by each prefab's tag and name; the first ParticleSystem in each item's hierarchy
		// is then used.
		muzzleObj = Singleton<GeneralPool>.Instance.getItemFromPool (muzzlePrefab.tag, muzzlePrefab.name);
		flareObj = Singleton<GeneralPool>.Instance.getItemFromPool (hitFlarePrefab.tag, hitFlarePrefab.name);

		muzzleEffect = muzzleObj.GetComponentInChildren<ParticleSystem> ();
		hitFlareEffect = flareObj.GetComponentInChildren<ParticleSystem> ();
	}
	
	/// <summary>
	/// Use this after setting proper wiggle effect values and LineWidth
	/// </summary>
	public void Initialize ()
	{
		obj = gameObject;
		// The line's placement and rotation are applied to the parent, so this object must have
		// one.
		parent = obj.transform.parent.gameObject;
		
		obj.transform.localPosition = Vector3.zero;
		
		PrepareLine ();
		GenerateMesh ();
	}

	IEnumerator ControlledUpdate ()
	{
		// Set before the first yield; StartCoroutine runs up to that point at once, so callers see
		// updating as true when it returns.
		updating = true;
		while (updating) {
			// The flags are read on every tick, so toggling them takes effect on the next pass;
			// the uvOffsetting guard keeps a single scroller running.
			if (TextureOffsetEffect && !uvOffsetting) {
				StartCoroutine (OffsetUVS ());
			}

			if (wiggleEffect) {
				ProduceWiggleEffect ();
			}
			// Runs on every tick even without wiggle, so changed Target or Origin values reach the
			// mesh.
			UpdateMesh ();
			yield return new WaitForSeconds (wiggleUpdateRate);
		}
	}

	void PlayMuzzleFlareEffect ()
	{
		//set flare effect orientation and position
		if (muzzleFlareEffect) {
			// Requires LoadFX to have run; the effects sit at the world-space ends of the line.
			muzzleEffect.gameObject.transform.position = Origin;
			hitFlareEffect.gameObject.transform.position = Target;

			if (!muzzleEffect.isPlaying) {
				muzzleEffect.Play (true);
			}
			if (!hitFlareEffect.isPlaying) {
				hitFlareEffect.Play (true);
			}
		}
	}
	
	void PrepareLine ()
	{
		if (segments == 0) {
			segments = 1;
		}

		// An existing point list decides the count, e.g. 5 points give 4 segments.
		if (linePositions.Count > 0) {
			segments = linePositions.Count - 1;
		}
		
		// Lerp at 0.5 gives the midpoint; setting up aligns the local Y axis, along which the
		// points lie, with origin-to-target.
		parent.transform.position = Vector3.Lerp(Target, Origin, 0.5f);
		direction = (Target - Origin).normalized;
		parent.transform.up = direction;
		// Example: origin (0,0,0) and target (0,4,0) give distance 4; with 2 segments yfraction is
		// 2.
		distance = Mathf.Abs (Vector3.Distance (Origin, Target));

		//making sure we arent dividing by zero
		if (distance == 0) {
			distance = 1;
		}

		yfraction = distance / segments;
		
		y = 0;




		// The first build adds points; later calls keep the count and each point's x offset and
		// only respace y.
		if (firstTime) {
			InitLinePositions ();
			InitMeshAttributes ();
			firstTime = false;
		} else {
			ModifyLinePositionsToDistance ();
		}
	}

	void InitLinePositions ()
	{
		// Example: distance 4 and 2 segments give points at y = -2, 0 and 2; the cursor starts
		// half the distance below zero so the line is centred on the parent.
		yfraction = distance / segments;
		for (int i = 0; i < segments + 1; i++) {
			if (i == 0) {
				y -= distance / 2.0f;
			}
			linePositions.Add (new Vector3 (0, y, 0));
			y += yfraction;
		}
	}

	void ModifyLinePositionsToDistance ()
	{
		// Keeps x, so wiggle and lightning offsets survive, while y is spread evenly over the
		// current distance; relies on PrepareLine having reset y to zero.
		for (int i = 0; i < linePositions.Count; i++) {
			if (i == 0) {
				y -= distance / 2.0f;
			}
			temp = new Vector3 (linePositions [i].x, y, 0);
			linePositions [i] = temp;
			y += yfraction;
		}
	}

	/// <summary>
	/// Do this before changing from one target location to another (Not required when first starting line though)
	/// </summary>
	void InitMeshAttributes ()
	{
		// Sizes the arrays to the current point count; GenerateMesh copies into originalVertices
		// and reads uvFractions, so this must run whenever the count changes and before
		// GenerateMesh.
		originalVertices = new Vector3[linePositions.Count * 2];
		// Snapshot of the points; ProduceWiggleEffect offsets from these x values, so jitter never
		// builds up.
		originalLinePositions = new List<Vector3> (linePositions);
		// Example: 5 points give fraction 0.25 and V values 0, 0.25, 0.5, 0.75 and 1; at least 2
		// points are needed.
		fraction = 1f / (linePositions.Count - 1);
		uvFractions = new float[linePositions.Count];

		uvFractions [0] = 0;

		for(int i = 1;i < uvFractions.Length - 1; i++) {
			uvFractions[i] = uvFractions [i - 1] + fraction;
		}

		// The last value is set to exactly 1 rather than summed, so rounding cannot leave the
		// texture short of its end.
		uvFractions [uvFractions.Length - 1] = 1;
 	}
	
	void GenerateMesh ()
	{
		mf = obj.GetComponent<MeshFilter> ();
		// MeshFilter.mesh gives this renderer its own mesh instance, which is cleared before being
		// refilled.
		mesh = mf.mesh;
		mesh.Clear ();

		segments = linePositions.Count - 1;
		
		vertices = new Vector3[(linePositions.Count) * 2];
		
		UpdateVertices ();
		
		// originalVertices must already be at least this long, which InitMeshAttributes provides.
		Array.Copy (vertices, originalVertices, vertices.Length);
		
		int i;
		int[] tri = new int[(segments) * 6];
		
		// Each segment is the quad between points i and i+1, split into two triangles; e.g.
		// segment 0 uses vertices (0,2,1) and (2,3,1), with even indices on the left edge and odd
		// ones on the right.
		for (i = 0; i < segments; i++) {
			tri [i * 6] = i * 2;
			tri [i * 6 + 1] = i * 2 + 2;
			tri [i * 6 + 2] = i * 2 + 1;
			tri [i * 6 + 3] = i * 2 + 2;
			tri [i * 6 + 4] = i * 2 + 3;
			tri [i * 6 + 5] = i * 2 + 1;
		}

		Vector3[] normals = new Vector3[vertices.Length];
		for (i = 0; i < normals.Length; i++) {
			// All normals face -Z, the side a camera looking down +Z sees.
			normals [i] = -Vector3.forward;
		}

		uv = new Vector2[vertices.Length];

		// U is 0 on the left edge and 1 on the right; V runs along the line from uvFractions.
		for (i = 0; i < uvFractions.Length; i++) {
			uv [i * 2] = new Vector2 (0, uvFractions [i]);
			uv [i * 2 + 1] = new Vector2 (1, uvFractions [i]);
		}
		
		mesh.vertices = vertices;
		mesh.triangles = tri;
		mesh.normals = normals;
		mesh.uv = uv;
		
		mesh.RecalculateBounds ();
		mesh.Optimize ();
	}

	void UpdateMesh ()
	{
		// Re-places the parent for the current Target and Origin and respaces the points;
		// triangles and UVs are not rebuilt, so the point count must match the last GenerateMesh.
		PrepareLine ();
		UpdateVertices ();
		mesh.vertices = vertices;
		mesh.RecalculateBounds ();
	}

	void RevertToOriginalMesh ()
	{
		UpdateVertices ();
		mesh.RecalculateBounds ();
	}

	void UpdateVertices ()
	{
		//We run this loop only half the number of times as the list's count because we need to make
		//two vertices per position in the list

		for (int i = 0; i < vertices.Length / 2; i++) {
			//LEFT						//RIGHT
			float x1 = linePositions [i].x - width / 2;	
			// Example: width 0.2 and x 0.05 give edges at x = -0.05 and 0.15.
			float x2 = linePositions [i].x + width / 2;
			float y = linePositions [i].y;
			vertices [i * 2] = new Vector3 (x1, y, 0);
			vertices [i * 2 + 1] = new Vector3 (x2, y, 0);
		}


	}
	
	void ProduceWiggleEffect ()
	{
		// The first and last points are skipped, so the ends stay on origin and target; e.g.
		// wiggleVariations 10 moves inner points up to 0.1 units either side of their snapshot x.
		for (int i = 1; i < linePositions.Count - 1; i++) {
			temp = new Vector3 (originalLinePositions [i].x + UnityEngine.Random.Range 
			                   (-wiggleVariations / 100, wiggleVariations / 100),
			                   linePositions [i].y, 
			                   linePositions [i].z);

			linePositions [i] = temp;
		}
	}

	/// <summary>
	/// Draws the line from origin to tar using default code.
	/// </summary>
	/// <param name="origin">Origin.</param>
	/// <param name="tar">Tar.</param>
	/// <param name="seg">Seg.</param>
	/// <param name="sortLayerName">Sort layer name.</param> sorting layer name
	/// <param name="sortOrder">Sort order.</param>sorting order
	public void DrawLine (Vector3 origin, Vector3 tar, int seg = 1, string sortLayerName = "Default", int sortOrder = 2) {

		Target = tar;
		Origin = origin;

		//if called repeatedly by an update function we need to ensure that it's not supposed to be animated.
		if (segments != seg) {
			// Rebuilds only when the requested count differs from the current one; repeated calls
			// with the same seg only change the ends, which the next tick applies.
			distance = Vector3.Distance (origin, tar);
			segments = seg;
			linePositions.Clear ();
			// Only the number of points matters here: firstTime is already false, so the
			// PrepareLine below respaces y from zero.
			InitLinePositions ();
			InitMeshAttributes ();
			PrepareLine ();
			GenerateMesh ();
		}

		//check if is updating, else don't launch an update loop.
		if (!this.updating) {
			StartCoroutine (ControlledUpdate ());
		}

		if (muzzleFlareEffect) {
			//initialize muzzle flare
			PlayMuzzleFlareEffect ();
		}
	}

	/// <summary>
	/// Draws the line from origin to tar and animates the line if specified.
	/// </summary>
	/// <param name="origin">Origin.</param>
	/// <param name="tar">Tar.</param>
	/// <param name="seg">Seg.</param>
	/// <param name="sortLayerName">Sort layer name.</param>
	/// <param name="sortOrder">Sort order.</param>
	public void DrawLine (GameObject origin, GameObject tar, int seg = 1, string sortLayerName = "Default", int sortOrder = 2) {
		Vector3 targetPosition = tar.transform.position;
		Vector3 originPosition = origin.transform.position;
		
		TargetObj = tar;
		OriginObj = origin;

		DrawLine (originPosition, targetPosition, seg, sortLayerName, sortOrder);
		// Started after DrawLine because it exits at once unless updating is already true.
		StartCoroutine (FollowTargetAndOrigin ());

	}

	public void GenerateLightningBoltPoints (Vector3 start, Vector3 end)
	{
		linePositions.Clear ();

		distance = Math.Abs (Vector3.Distance (start, end));

		// Bolt points are made in the line's local space, along Y and centred on zero, like the
		// straight line.
		Vector3 start1 = new Vector3 (0, -distance / 2.0f, 0);
		Vector3 end1 = new Vector3 (0, distance / 2.0f, 0);

		linePositions.Add (start1);
		linePositions.Add (end1);

		// Each pass splits every segment, so 6 passes make 64 segments and 65 points (2 ends plus
		// 63 midpoints).
		int iterations = 6;

		// The side offset starts at a quarter of the distance and halves each pass; e.g. distance
		// 8 gives ±2, then ±1, ±0.5 and so on.
		float horDisplacement = distance / 4.0f;

		List<Line.Segment> segments = new List<Line.Segment> ();

		Line.Segment original = new Line.Segment (start1, end1);
		segments.Add (original);

		for (int i = 0; i < iterations; i++) {
			// j holds the count at the start of the pass, so the second halves added below are not
			// split again in the same pass.
			for (int j = segments.Count, k = 0; k < j; k++) {
				Vector3 midPoint = (segments [k].Start + segments [k].End) / 2;
				midPoint = new Vector3 (midPoint.x + UnityEngine.Random.Range (-horDisplacement, horDisplacement),
				                       midPoint.y,
				                       midPoint.z);
				linePositions.Add (midPoint);
					
				Line.Segment s1 = new Line.Segment (segments [k].Start, midPoint);
				Line.Segment s2 = new Line.Segment (midPoint, segments [k].End);
					
				segments [k] = s1;
				segments.Add (s2);
			}
			horDisplacement /= 2.0f;
		}

		// Midpoints were added out of order; sorting by y puts all points in order from start to
		// end.
		linePositions.Sort (delegate (Vector3 a, Vector3 b) {
			return a.y.CompareTo (b.y);
		});
	}

	//class to hold line segments.
	private class Segment
	{
		public Vector3 Start;
		public Vector3 End;

		public Segment (Vector3 start, Vector3 end)
		{
			this.Start = start;
			this.End = end;
		}
	}
	
	/// <summary>
	/// The wiggleEffect parameter shadows the field: it only decides whether the update loop starts
	/// here, while jitter still depends on the field.
	/// </summary>
	public void LightningBoltToObject (GameObject obj, Vector3 from, float time, 
	                                  string sortLayerName = "Default", int sortOrder = 5, bool wiggleEffect = false)
	{

		Target = obj.transform.position;
		Origin = from;

		GenerateLightningBoltPoints (from, obj.transform.position);

		// Clearing firstTime stops PrepareLine from adding a straight line; it respaces the 65
		// bolt points instead and keeps their x offsets.
		firstTime = false;
		// The snapshot is taken before PrepareLine, so wiggle jitters around the bolt shape.
		InitMeshAttributes ();
		PrepareLine ();
		GenerateMesh ();

		if (wiggleEffect) {
			if (!updating) {
				StartCoroutine (ControlledUpdate ());
			}
		}

		StartCoroutine (ReturnLineAfter (time));
		
		if (muzzleFlareEffect) {
			//initialize muzzle flare
			PlayMuzzleFlareEffect ();
		}
	}
	
	IEnumerator ReturnLineAfter (float time)
	{
		yield return new WaitForSeconds (time);
		ResetToDefaults ();	
	}

	IEnumerator FollowTargetAndOrigin ()
	{
		while (updating) {
			// Positions are sampled every 0.1 s and reach the mesh on the next ControlledUpdate
			// tick; the loop ends when updating is cleared.
			if (TargetObj != null) {
				Target = TargetObj.transform.position;
				Origin = OriginObj.transform.position;
			}
			yield return new WaitForSeconds (0.1f);

		}

	}

	IEnumerator OffsetUVS ()
	{
		uvOffsetting = true;
		while (uvOffsetting) {
			//uv offsetting
			int nextindex = 0;
			// Each pass shifts uvFractions one place to the left and gives every point the V of
			// its next neighbour, so the texture scrolls along the line; e.g. [0, 0.5, 1] becomes
			// [0.5, 1, 0].
			float fraction = uvFractions [0];
			for (int i = 0; i < uvFractions.Length; i++) {
				nextindex = i + 1;
				if (nextindex == uvFractions.Length) {
					nextindex = 0;
				}
				// Slot 0 is already overwritten when the last point wraps to it, so its old value is used.
				float nextFraction = (nextindex == 0) ? fraction : uvFractions [nextindex];
				uv [i * 2] = new Vector2 (uv [i * 2].x, nextFraction);
				uv [i * 2 + 1] = new Vector2 (uv [i * 2 + 1].x, nextFraction);

				if (i == uvFractions.Length - 1) {
					uvFractions [i] = fraction;
				} else {
					uvFractions [i] = uvFractions [i + 1];
				}
			}
			mesh.uv = uv;
			yield return new WaitForSeconds (offsetUpdateRate);
		}

	}
}

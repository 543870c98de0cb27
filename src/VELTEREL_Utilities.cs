using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class VELTEREL_Utilities 
{
	
	/// <summary>
	/// Shuffles in place and returns the same list instance. A new time-seeded Random on each call
	/// means calls made very close together can give the same order.
	/// </summary>
	public static List<T> ShuffleList<T>(List<T> list) 
	{
		System.Random rng = new System.Random();
		int n = list.Count;
		
		while (n > 1) 
		{
			n--;
			int k = rng.Next(n + 1);
			T value = list[k];
			list[k] = list[n];
			list[n] = value;
		}
		
		return list;
	}
	
	// implimentation of the modern version of Fisher-Yates shuffar
	public static List<T> GetRandomUniqueValues<T>(int minRange, int count, List<T> valuesPool)
	{
		// Returns count distinct entries and reorders valuesPool in place. Returns null when
		// count exceeds the pool size from minRange up.
		if(count <= valuesPool.Count - minRange)
		{
			List<T> randomValues = new List<T>();
			int upperbound = valuesPool.Count - 1;
			
			for(int i = 0; i < count; i++)
			{
				// The int Range excludes its upper end, so +1 includes upperbound. Indices below
				// minRange are never drawn. Example: pool of 5, count 3: upperbound goes 4, 3,
				// 2.
				int randomIndex = UnityEngine.Random.Range(minRange, upperbound + 1);
				T tmp = valuesPool[randomIndex];
				randomValues.Add(tmp);
				
				valuesPool[randomIndex] = valuesPool[upperbound];
				valuesPool[upperbound] = tmp;
				
				upperbound--;
			}
			
			return randomValues;
		}
		
		return null;
	}
	
	public static Canvas GetParentCanvas(GameObject obj)
	{
		
		// An object with no parent always returns null, even if it carries a Canvas itself.
		if(obj.transform.parent != null)
		{
			if(obj.GetComponentInParent<Canvas>() != null)
			{
				return obj.GetComponentInParent<Canvas>();
			}
			else
			{
				return GetParentCanvas(obj.transform.parent.gameObject);
			}
		}
		
		return null;
	}
	
	public static void LookAt2D(GameObject obj, GameObject target, float inTime, Action completeCallback)
	{
		Vector2 diff = (target.transform.position - obj.transform.position).normalized;
		
		float angle = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
		
		// Atan2 measures from +x; subtracting 90 aims the object's local up axis at the target.
		// Example: a target straight to the right gives 0, then -90. The tween sets this angle
		// outright, whatever the current rotation.
		angle = angle - 90;
		
		Vector3 rot = new Vector3(0, 0, angle);
		
		LeanTween.rotateLocal(obj, rot, inTime).setOnComplete(completeCallback);
	}
	
	// Generates points on a circle in 2D space.
	// => returns a list of points
	public static List<VELTEREL_Point> GetPointsOnACircle(int numberOfPoints, float radius)
	{
		List<VELTEREL_Point> points = new List<VELTEREL_Point>();
		
		// Angle step between points. Example: 4 points gives 90°, with the first point at (radius,
		// 0). A count of 0 returns an empty list.
		float angle = 2f * Mathf.PI / numberOfPoints;
		
		for(int i = 0; i < numberOfPoints; i++)
		{
			VELTEREL_Point point = new VELTEREL_Point();
			
			point.x = radius * Mathf.Cos(angle * i);
			point.y = radius * Mathf.Sin(angle * i);

			points.Add(point);
		}
		
		return points;
	}
	
	public static bool GetChance(int chance)
	{
		// x is 0–99, so 100 outcomes: a chance of 100 always succeeds and a chance of 0 never does.
		int x = UnityEngine.Random.Range(0, 100);
		
		if(x < chance)
			return true;
		else 
			return false;
	}
	
	// scale the screen position so that the aspect ratio taken into account
	// for GUI/UI elements
	public static Vector2 GetScaledScreenPos(Vector2 pos, CanvasScaler scaler)
	{
		float scaleFactor = 1;
		
		// Only an exact 0 or 1 match changes the factor; values in between leave it at 1. Example:
		// reference width 1080 on a 540-wide screen gives factor 2.
		if(scaler.matchWidthOrHeight == 0)
		{
			scaleFactor = scaler.referenceResolution.x / Screen.width;
		}
		else if(scaler.matchWidthOrHeight == 1)
		{
			scaleFactor = scaler.referenceResolution.y / Screen.height;
		}
		
		return new Vector2(pos.x * scaleFactor, pos.y * scaleFactor);
	}
	
	// Gets the screen space position for the target game object, considering
	// whether it is a overlay, attached to camera or world space
	public static Vector2 GetScreenPosForObject(GameObject target)
	{
		Vector2 screenPos;
		Canvas canvas = GetParentCanvas(target);
		
		if(canvas != null)
		{
			if(canvas.renderMode == RenderMode.ScreenSpaceOverlay)
			{
				// Overlay canvases have no camera, so null must be passed here.
				screenPos = RectTransformUtility.WorldToScreenPoint(null, target.transform.position);
			}
			else
			{
				screenPos = RectTransformUtility.WorldToScreenPoint(Camera.main, target.transform.position);
			}
		}
		else
		{
			screenPos = RectTransformUtility.WorldToScreenPoint(Camera.main, target.transform.position);
		}
		
		return screenPos;
	}
}

public class VELTEREL_Point
{
	public float x;
	public float y;
}

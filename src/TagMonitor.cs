/*
 * Keeps a scene-wide list of active tag strings behind one static instance set in Awake, so every
 * static tag call needs that Awake to have run first. It also passes string messages on to
 * OnTagMessage subscribers. It offers two checks that other scripts can combine: whether an object
 * is on screen and not behind a wall, and whether a set of tag conditions holds.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


/// <summary>
/// A global Script placed inside the scene to monitor and check activated tags
/// </summary>
public class TagMonitor : MonoBehaviour
{
    public static bool tagsChanged;

    /// <summary>
    /// Viewport margins: a point counts as on screen only between 1.5% and 98.5% of the width and
    /// height, so a point at x = 0.99 fails.
    /// </summary>
    static float minViewport = 0.015f;
    static float maxViewport = 0.985f;

    public static event Action<string> OnTagMessage;

    public static TagMonitor Instance;

    public List<string> activeTags = new List<string>();

    //we disallow multiple instances of this -- trigger an error if it happens
    public void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            // A second TagMonitor throws here and leaves the first one as Instance.
            throw new MissingFieldException("Only one TagMonitor Allowed in Scene");
        }
    }


    public static void SendTagMessage(string msg)
    {
        if (OnTagMessage != null)
        {
            OnTagMessage(msg); 
        }
    }

    public static bool IsTagActive(string tag)
    {
        return Instance.activeTags.Contains(tag);
    }

    public static void AddTag(string tag)
    {
        // Duplicates are ignored, and tagsChanged is set only when a new tag is actually added.
        if (!Instance.activeTags.Contains(tag))
        {
            Instance.activeTags.Add(tag);
            tagsChanged = true;
        }
    }

    public static void RemoveTag(string tag)
    {
        Instance.activeTags.Remove(tag);
        tagsChanged = true;
    }

    public static bool ObjectInView(GameObject inObject)
    {
        if (inObject == null)
            return false;

        Vector3 v3 = Camera.main.WorldToViewportPoint(inObject.transform.position);
        if (v3.x >= minViewport && v3.x <= maxViewport && v3.y >= minViewport && v3.y <= maxViewport && v3.z > 0)
        {
            Ray checkRay = Camera.main.ViewportPointToRay(v3);

			RaycastHit[] hit = Physics.RaycastAll (checkRay, Mathf.Infinity, 1 << LayerMask.NameToLayer("Wall"));

			if (hit.Length > 0) {

				RaycastHit foundHit = hit [0];
				bool foundTarget = false;
				// Of the Wall-layer hits along the camera ray, this keeps the nearest one
				// whose collider is not tagged Zone; if every hit is a Zone, nothing counts
				// as blocking.
				for(int i = 0; i < hit.Length; i++)
				{
					if(hit[i].collider.CompareTag("Zone") == false && (!foundTarget || hit[i].distance < foundHit.distance))
					{
						foundHit = hit[i]; // assign it
						foundTarget = true;
					}
				}

				if (foundTarget)
				{
					float disObject = Vector3.Distance(inObject.transform.position, Camera.main.transform.position);
					float disWall = Vector3.Distance(foundHit.point, Camera.main.transform.position);
					// check to see if the wall blocks the camera (*eh, not quite but go with it)
					if (disWall < disObject)
					{
						// a wall blocks the camera from the object, so
						// the object is not in view
						return false;
					}		
					return true; // objects in the way don't care
				}
				else
					return true;
			}

			return true;


        }
        return false;
    }

    /// <summary>
    /// True only if every include tag is active and no exclude tag is; a null array skips its
    /// check.
    /// </summary>
    public static bool IsValid(string[] includeTags, string[] excludeTags)
    {
        var output = true;

        if (includeTags != null)
        {
            foreach (var tag in includeTags)
            {
                if (!IsTagActive(tag))
                {
                    output = false;
                    break;
                }
            }
        }

        if (excludeTags != null)
        {
            foreach (var tag in excludeTags)
            {
                if (IsTagActive(tag))
                {
                    output = false;
                    break;
                }
            }
        }

        return output;
    }

}

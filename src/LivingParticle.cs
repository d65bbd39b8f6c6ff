using UnityEngine;
using System.Collections.Generic;

public class LivingParticle
{
	public bool isEnabled; // Whether the particle is active.
	
	public List<Vector3> points; // Recent positions of the particle.
	public Vector3 dir; // Direction of the particle.
	
	public float life; // Particle life param.
	public float vel; // Velocity of the particle.
	public float accel; // Particle acceleration.

	public int pointCount = 2;
	public float lifespan = 2f;
	
	public void Init()
	{
		isEnabled = false;

		if (points != null && points.Count > 0)
		{
			points.Clear();
		}
		else
		{
			points = new List<Vector3>();
		}

		dir = Vector3.zero;
		
		life = 0f;
		vel = 0f;
		accel = 0f;
	}

	public void NewPoint(Vector3 point)
	{
		if (pointCount > 2 || points.Count < pointCount)
		{
			points.Add(point);

			if (points.Count > pointCount)
			{
				RemovePoint();
			}
		}
		else if (points.Count == pointCount)
		{
			points[0] = points[1];
			points[1] = point;
		}	
		else
		{
			Debug.LogWarning("Logic bug");
		}
	}

	public void RemovePoint()
	{
		points.RemoveAt(0);
	}
}

using System;
using UnityEngine;

// Lerps its local position, rotation (Euler) and scale per axis between set ends; a channel whose ends are equal is left alone.
public class TransformLerp : MonoBehaviour
{
	[Serializable]
	public class Channel
	{
		public Vector3 from, to;
		public float lerpX, lerpY, lerpZ;

		public bool Spans { get { return from != to; } }

		public Vector3 Value
		{
			get { return new Vector3(Mathf.Lerp(from.x, to.x, lerpX), Mathf.Lerp(from.y, to.y, lerpY), Mathf.Lerp(from.z, to.z, lerpZ)); }
		}

		public void SetAll(float t)
		{
			lerpX = lerpY = lerpZ = t;
		}
	}

	public Channel move = new Channel();
	public Channel rotate = new Channel();
	public Channel scale = new Channel { from = Vector3.one, to = Vector3.one };

	void Update()
	{
		Apply();
	}

	public void LerpMove(float t)
	{
		move.SetAll(t);
		Apply();
	}

	public void LerpRotation(float t)
	{
		rotate.SetAll(t);
		Apply();
	}

	public void LerpScale(float t)
	{
		scale.SetAll(t);
		Apply();
	}

	void Apply()
	{
		if (move.Spans) transform.localPosition = move.Value;
		if (rotate.Spans) transform.localRotation = Quaternion.Euler(rotate.Value);
		if (scale.Spans) transform.localScale = scale.Value;
	}
}

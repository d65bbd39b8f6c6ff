/*
 * Plain serializable data with no behaviour, in which each of six lighting properties gets the
 * same five fields: a flag, a curve and start, current and target values.
 */
using UnityEngine;

/// <summary>
/// Serializable lets Unity save these public fields inside a component or asset that holds this
/// class.
/// </summary>
[System.Serializable]
public class SceneLightingState
{
	public float stateLength;

	/// <summary>
	/// Every Active flag defaults to true, so a new instance has all six properties switched on.
	/// </summary>
	public bool ambientColorActive = true;
	public AnimationCurve ambientColorCurve;
	/// <summary>
	/// HideInInspector only hides each Start field in the Inspector; being public, it is still
	/// serialized and settable from code.
	/// </summary>
	[HideInInspector]
	public Color ambientColorStart;
	public Color ambientColorCurrent;
	public Color ambientColorTarget;

	public bool fogColorActive = true;
	public AnimationCurve fogColorCurve;
	[HideInInspector]
	public Color fogColorStart;
	public Color fogColorCurrent;
	public Color fogColorTarget;

	public bool fogDensityActive = true;
	public AnimationCurve fogDensityCurve;
	[HideInInspector]
	public float fogDensityStart;
	public float fogDensityCurrent;
	public float fogDensityTarget;

	public bool fogLinearActive = true;
	public AnimationCurve fogLinearEndCurve;
	[HideInInspector]
	public float fogLinearEndStart;
	public float fogLinearEndCurrent;
	public float fogLinearEndTarget;

	public bool lightColorActive = true;
	public AnimationCurve lightColorCurve;
	[HideInInspector]
	public Color lightColorStart;
	public Color lightColorCurrent;
	public Color lightColorTarget;

	public bool diffuseColorActive = true;
	public AnimationCurve diffuseColorCurve;
	[HideInInspector]
	public Color diffuseColorStart;
	public Color diffuseColorCurrent;
	public Color diffuseColorTarget;
}

/*
 * Serializable bundle of a position and six coefficients named a to f, matching StrangeAttractor's
 * attractor coefficients.
 */
using UnityEngine;


[System.Serializable]
public class StrangeAttractorSettings  {
    
    [SerializeField]
    public Vector3 pos = Vector3.zero; 
    [SerializeField]
    public float a;
    [SerializeField]
    public float b;
    [SerializeField]
    public float c;
    [SerializeField]
    public float d;
    [SerializeField]
    public float e;
    [SerializeField]
    public float f;
}

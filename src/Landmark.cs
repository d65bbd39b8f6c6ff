using UnityEngine;

[System.Serializable]
public class Landmark
{
    //we can have multiple landmarks on one transform e.g Proclus,Ransom
    public Landmarks[] name; 
    public Transform transform;
};

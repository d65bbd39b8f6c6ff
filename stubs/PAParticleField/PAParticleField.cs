// Stand-in for the PA Particle Field component: a plain component holding the size of the box its particles fill.
using UnityEngine;

public class PAParticleField : MonoBehaviour
{
	public Vector3 fieldSize = new Vector3(10f, 10f, 10f);
}

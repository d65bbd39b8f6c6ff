/*
 * Declares an empty MonoBehaviour with no fields or behaviour of its own.
 */
using UnityEngine;

namespace HotAirBalloonGame {
	public class Sky : MonoBehaviour {
	
	}
}

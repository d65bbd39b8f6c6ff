/*
 * Moves the first RectTransform named "Panel" under this object, including inactive children, in
 * from the screen edges. Its bottom edge is raised by 10 units and its right edge pulled in by 40
 * units.
 */
using UnityEngine;

namespace SYSAZA.Menu
{
	public class TvSafePosition : MonoBehaviour
	{
		private const float _rightOffset = -40f;
		private const float _bottomOffset = 10f;
		
		private void Awake()
		{
			OffsetMenuToBeTvSafe();
		}
		
		private void OffsetMenuToBeTvSafe()
		{
			RectTransform[] rects = gameObject.GetComponentsInChildren<RectTransform>( true );
			
			foreach(RectTransform r in rects)
			{
				if(r.gameObject.name == "Panel")
				{
					r.offsetMin = new Vector2( r.offsetMin.x, r.offsetMin.y + _bottomOffset );
					r.offsetMax = new Vector2( r.offsetMax.x + _rightOffset, r.offsetMax.y );	
					// Only the first match is adjusted; any later "Panel" objects keep their
					// layout.
					return;
				}
			}
		}

	}
}

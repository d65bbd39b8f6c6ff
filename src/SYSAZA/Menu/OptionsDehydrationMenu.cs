/*
 * Options menu variant whose Start only runs the base setup.
 */
using UnityEngine;

namespace SYSAZA.Menu {
public class OptionsDehydrationMenu : OptionsMenu {

	protected override void Start() {
		base.Start();
	}
}
}

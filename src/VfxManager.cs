using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns visual effects on request, using the prefab mapped to each VFX value in the inspector
/// list. The effect is placed at the event's position with no rotation.
/// </summary>
public class VfxManager : Singleton<VfxManager> {

    [Serializable]
    public class VfxEntry {
        public VFX name;
        public GameObject prefab;
    }

    public VfxEntry[] vfxEntries;
    private readonly Dictionary<int, GameObject> _vfxDict = new Dictionary<int, GameObject>();

    protected override void Init() {
        Events.instance.AddListener<VfxEvent>(OnVfxEvent);

        for (int i = 0; i < vfxEntries.Length; i++) {
            VfxEntry entry = vfxEntries[i];
            // Keys are the enum's integer value, and a later entry with the same name replaces an
            // earlier one.
            _vfxDict[(int) entry.name] = entry.prefab;
        }
    }

    private void OnVfxEvent(VfxEvent e) {
        GameObject vfx;
        // Names with no entry are ignored.
        if (_vfxDict.TryGetValue((int) e.name, out vfx)) {
            vfx.Spawn(e.position, Quaternion.identity);
        }
    }

    private void OnDestroy() {
        Events.instance.RemoveListener<VfxEvent>(OnVfxEvent);
        Array.Clear(vfxEntries, 0, vfxEntries.Length);
        _vfxDict.Clear();
    }
}

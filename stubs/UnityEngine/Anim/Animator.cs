// Stand-in for UnityEngine.Animator and its types: parameters by name or hash, the current state per layer set by Play/CrossFade, layer weights, IK values kept.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AvatarIKGoal { LeftFoot = 0, RightFoot = 1, LeftHand = 2, RightHand = 3 }
	public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }
	public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, BasedOnRenderers = 1, CullCompletely = 2 }
	public enum HumanBodyBones
	{
		Hips = 0, LeftUpperLeg, RightUpperLeg, LeftLowerLeg, RightLowerLeg, LeftFoot, RightFoot, Spine, Chest, Neck, Head,
		LeftShoulder, RightShoulder, LeftUpperArm, RightUpperArm, LeftLowerArm, RightLowerArm, LeftHand, RightHand,
		LeftToes, RightToes, LeftEye, RightEye, Jaw,
		LeftThumbProximal, LeftThumbIntermediate, LeftThumbDistal, LeftIndexProximal, LeftIndexIntermediate, LeftIndexDistal,
		LeftMiddleProximal, LeftMiddleIntermediate, LeftMiddleDistal, LeftRingProximal, LeftRingIntermediate, LeftRingDistal,
		LeftLittleProximal, LeftLittleIntermediate, LeftLittleDistal,
		RightThumbProximal, RightThumbIntermediate, RightThumbDistal, RightIndexProximal, RightIndexIntermediate, RightIndexDistal,
		RightMiddleProximal, RightMiddleIntermediate, RightMiddleDistal, RightRingProximal, RightRingIntermediate, RightRingDistal,
		RightLittleProximal, RightLittleIntermediate, RightLittleDistal, UpperChest, LastBone
	}

	public class Avatar : Object
	{
		public bool isHuman = true;
		public bool isValid { get { return true; } }
	}

	public class RuntimeAnimatorController : Object
	{
		internal AnimationClip[] clips = new AnimationClip[0];
		public AnimationClip[] animationClips { get { return clips; } }
	}

	public struct AnimatorStateInfo
	{
		internal int m_FullPath, m_Short, m_Tag;
		internal float m_Time, m_Length, m_Speed;
		internal bool m_Loop;
		public int fullPathHash { get { return m_FullPath; } }
		public int nameHash { get { return m_FullPath; } }
		public int shortNameHash { get { return m_Short; } }
		public int tagHash { get { return m_Tag; } }
		public float normalizedTime { get { return m_Time; } }
		public float length { get { return m_Length; } }
		public float speed { get { return m_Speed; } }
		public float speedMultiplier { get { return 1f; } }
		public bool loop { get { return m_Loop; } }
		public bool IsName(string name) { int h = Animator.StringToHash(name); return h == m_FullPath || h == m_Short; }
		public bool IsTag(string tag) { return Animator.StringToHash(tag) == m_Tag; }
	}

	public struct AnimatorTransitionInfo
	{
		internal int m_FullPath, m_User;
		internal float m_Time;
		public int fullPathHash { get { return m_FullPath; } }
		public int nameHash { get { return m_FullPath; } }
		public int userNameHash { get { return m_User; } }
		public float normalizedTime { get { return m_Time; } }
		public bool anyState { get { return false; } }
		public bool IsName(string name) { return m_FullPath != 0 && Animator.StringToHash(name) == m_FullPath; }
		public bool IsUserName(string name) { return m_User != 0 && Animator.StringToHash(name) == m_User; }
	}

	public struct AnimatorClipInfo
	{
		internal AnimationClip m_Clip;
		internal float m_Weight;
		public AnimationClip clip { get { return m_Clip; } }
		public float weight { get { return m_Weight; } }
	}

	public class Animator : Behaviour
	{
		class Layer
		{
			public string name, state;
			public int full, shortHash;
			public float time, weight;
			public string nextState;
			public int nextFull, nextShort;
			public float nextTime, fade, faded;
		}

		static readonly uint[] crcTable = MakeTable();
		static readonly Dictionary<int, string> hashNames = new Dictionary<int, string>();

		RuntimeAnimatorController m_Controller;
		List<Layer> layers = new List<Layer>();
		Dictionary<int, float> floats = new Dictionary<int, float>();
		Dictionary<int, int> ints = new Dictionary<int, int>();
		Dictionary<int, bool> bools = new Dictionary<int, bool>();
		Dictionary<string, AnimationClip> stateClips = new Dictionary<string, AnimationClip>();
		Vector3[] ikPos = new Vector3[4];
		Quaternion[] ikRot = { Quaternion.identity, Quaternion.identity, Quaternion.identity, Quaternion.identity };
		float[] ikPosWeight = new float[4], ikRotWeight = new float[4];
		Vector3 lookAtPos;
		float lookAtWeight;

		public float speed = 1f;
		public bool applyRootMotion;
		public AnimatorUpdateMode updateMode;
		public AnimatorCullingMode cullingMode;
		public Avatar avatar;
		public bool logWarnings = true;
		public bool fireEvents = true;
		public bool stabilizeFeet;
		public float feetPivotActive;

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return m_Controller; }
			set
			{
				if (ReferenceEquals(m_Controller, value)) return;
				m_Controller = value;
				layers.Clear(); floats.Clear(); ints.Clear(); bools.Clear(); stateClips.Clear();
			}
		}

		public bool isHuman { get { return avatar != null && avatar.isHuman; } }
		public bool isInitialized { get { return m_Controller != null; } }
		public bool hasRootMotion { get { return false; } }
		public float humanScale { get { return 1f; } }
		public int layerCount { get { return Math.Max(1, layers.Count); } }
		public int parameterCount { get { return floats.Count + ints.Count + bools.Count; } }

		public static int StringToHash(string name)
		{
			if (name == null) name = "";
			uint c = 0xFFFFFFFFu;
			foreach (char ch in name)
			{
				byte[] bytes = ch < 0x80 ? new[] { (byte)ch } : System.Text.Encoding.UTF8.GetBytes(ch.ToString());
				foreach (byte b in bytes) c = crcTable[(c ^ b) & 0xFF] ^ (c >> 8);
			}
			int h = (int)(c ^ 0xFFFFFFFFu);
			lock (hashNames) hashNames[h] = name;
			return h;
		}

		static uint[] MakeTable()
		{
			uint[] t = new uint[256];
			for (uint i = 0; i < 256; i++)
			{
				uint c = i;
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
				t[i] = c;
			}
			return t;
		}

		Layer GetLayer(int index)
		{
			// Any index gets a layer made on demand, while Unity's layers are those of the
			// controller.
			if (index < 0) index = 0;
			while (layers.Count <= index)
			{
				int i = layers.Count;
				layers.Add(new Layer { name = i == 0 ? "Base Layer" : "Layer " + i, weight = i == 0 ? 1f : 0f });
			}
			return layers[index];
		}

		public string GetLayerName(int layerIndex) { return GetLayer(layerIndex).name; }
		public int GetLayerIndex(string layerName) { for (int i = 0; i < layers.Count; i++) if (layers[i].name == layerName) return i; return layerName == "Base Layer" ? 0 : -1; }
		public float GetLayerWeight(int layerIndex) { return GetLayer(layerIndex).weight; }
		public void SetLayerWeight(int layerIndex, float weight) { GetLayer(layerIndex).weight = weight; }

		public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
		public float GetFloat(int id) { float v; return floats.TryGetValue(id, out v) ? v : 0f; }
		public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
		/// <summary>
		/// An unknown parameter is created when set and reads 0 or false; Unity warns that it does
		/// not exist.
		/// </summary>
		public void SetFloat(int id, float value) { floats[id] = value; }
		public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(StringToHash(name), value, dampTime, deltaTime); }
		public void SetFloat(int id, float value, float dampTime, float deltaTime)
		{
			float cur = GetFloat(id);
			floats[id] = dampTime <= 0f ? value : cur + (value - cur) * (float)(1.0 - Math.Exp(-deltaTime / dampTime));
		}
		public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
		public int GetInteger(int id) { int v; return ints.TryGetValue(id, out v) ? v : 0; }
		public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
		public void SetInteger(int id, int value) { ints[id] = value; }
		public bool GetBool(string name) { return GetBool(StringToHash(name)); }
		public bool GetBool(int id) { bool v; return bools.TryGetValue(id, out v) && v; }
		public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
		public void SetBool(int id, bool value) { bools[id] = value; }
		/// <summary>
		/// A trigger is a bool here that stays set until ResetTrigger; in Unity the transition that
		/// uses it resets it.
		/// </summary>
		public void SetTrigger(string name) { SetBool(name, true); }
		public void SetTrigger(int id) { SetBool(id, true); }
		public void ResetTrigger(string name) { SetBool(name, false); }
		public void ResetTrigger(int id) { SetBool(id, false); }
		public bool IsParameterControlledByCurve(string name) { return false; }
		public bool IsParameterControlledByCurve(int id) { return false; }

		/// <summary>
		/// Any state name is accepted without a controller, whereas Unity warns when the state is
		/// not found.
		/// </summary>
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { SetState(stateName, 0, layer, normalizedTime); }
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) { SetState(null, stateNameHash, layer, normalizedTime); }
		public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = float.NegativeInfinity) { SetState(stateName, 0, layer, fixedTime); }
		public void PlayInFixedTime(int stateNameHash, int layer = -1, float fixedTime = float.NegativeInfinity) { SetState(null, stateNameHash, layer, fixedTime); }
		public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity) { Fade(stateName, 0, layer, transitionDuration, normalizedTime); }
		public void CrossFade(int stateNameHash, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity) { Fade(null, stateNameHash, layer, transitionDuration, normalizedTime); }

		// A cross-fade with a duration is a transition: the current state stays until it ends; the target is the next state.
		void Fade(string name, int hash, int layerIndex, float duration, float normalizedTime)
		{
			Layer l = GetLayer(layerIndex);
			string s = l.state;
			int f = l.full, sh = l.shortHash;
			float t = l.time;
			SetState(name, hash, layerIndex, normalizedTime);
			if (duration <= 0f || s == null) return;
			l.nextState = l.state; l.nextFull = l.full; l.nextShort = l.shortHash; l.nextTime = l.time;
			l.fade = duration; l.faded = 0f;
			l.state = s; l.full = f; l.shortHash = sh; l.time = t;
		}
		/// <summary>
		/// Switches at once with no transition, taking fixedTime as the state's time; Unity blends
		/// over transitionDuration seconds.
		/// </summary>
		public void CrossFadeInFixedTime(string stateName, float transitionDuration, int layer = -1, float fixedTime = 0f) { SetState(stateName, 0, layer, fixedTime); }
		public void CrossFadeInFixedTime(int stateNameHash, float transitionDuration, int layer = -1, float fixedTime = 0f) { SetState(null, stateNameHash, layer, fixedTime); }

		void SetState(string name, int hash, int layerIndex, float normalizedTime)
		{
			Layer l = GetLayer(layerIndex);
			// Only a hash made earlier by StringToHash maps back to a name; any other becomes a
			// state named by its number, while Unity looks the hash up in the controller.
			if (name == null) lock (hashNames) hashNames.TryGetValue(hash, out name);
			int full, shortHash;
			if (name != null)
			{
				int dot = name.LastIndexOf('.');
				string shortName = dot >= 0 ? name.Substring(dot + 1) : name;
				shortHash = StringToHash(shortName);
				full = StringToHash(dot >= 0 ? name : l.name + "." + name);
				name = shortName;
			}
			else { full = hash; shortHash = hash; }
			bool same = l.state != null && (l.full == full || l.shortHash == shortHash);
			l.nextState = null;
			l.state = name ?? hash.ToString();
			l.full = full;
			l.shortHash = shortHash;
			if (!float.IsNegativeInfinity(normalizedTime)) l.time = normalizedTime;
			else if (!same) l.time = 0f;
		}

		public void StartPlayback() { }
		public void StopPlayback() { }
		public void StartRecording(int frameCount) { }
		public void StopRecording() { }
		public void Rebind() { layers.Clear(); }
		public void Update(float deltaTime)
		{
			foreach (Layer l in layers)
			{
				if (l.state != null) l.time += deltaTime * speed;
				if (l.nextState == null) continue;
				l.nextTime += deltaTime * speed;
				l.faded += deltaTime * speed;
				if (l.faded < l.fade) continue;
				l.state = l.nextState; l.full = l.nextFull; l.shortHash = l.nextShort; l.time = l.nextTime;
				l.nextState = null;
			}
		}

		internal override void OnEngineFrame()
		{
			if (updateMode == AnimatorUpdateMode.AnimatePhysics) return;
			Update(updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime);
			IKPass();
		}

		// The IK pass of the base layer: OnAnimatorIK(0) on the running behaviours of the animator's object.
		void IKPass()
		{
			foreach (MonoBehaviour b in gameObject.GetComponents<MonoBehaviour>())
				if (b.IsRunning && b.started && MonoBehaviour.HasMessage(b, "OnAnimatorIK")) MonoBehaviour.CallMessage(b, "OnAnimatorIK", 0, true);
		}

		internal override void OnEngineFixedStep()
		{
			if (updateMode == AnimatorUpdateMode.AnimatePhysics) Update(Time.fixedDeltaTime);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			Layer l = GetLayer(layerIndex);
			return StateInfo(l.state, l.full, l.shortHash, l.time);
		}

		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
		{
			Layer l = GetLayer(layerIndex);
			return StateInfo(l.nextState, l.nextFull, l.nextShort, l.nextTime);
		}

		AnimatorStateInfo StateInfo(string state, int full, int shortHash, float time)
		{
			AnimatorStateInfo s = new AnimatorStateInfo();
			if (state == null) return s;
			// Length is fixed at 1 and time grows by deltaTime times speed, so 0.5 s at speed 1
			// reads normalizedTime 0.5 for any clip; Unity uses the clip's own length.
			s.m_FullPath = full; s.m_Short = shortHash; s.m_Time = time; s.m_Speed = speed; s.m_Length = 1f;
			return s;
		}

		public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex)
		{
			Layer l = GetLayer(layerIndex);
			// Only progress is set: the name hashes stay 0, so IsName and IsUserName give false
			// here, unlike Unity.
			AnimatorTransitionInfo t = new AnimatorTransitionInfo();
			if (l.nextState != null) t.m_Time = l.faded / l.fade;
			return t;
		}

		public bool IsInTransition(int layerIndex) { return GetLayer(layerIndex).nextState != null; }

		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
		{
			Layer l = GetLayer(layerIndex);
			if (l.state == null) return new AnimatorClipInfo[0];
			AnimationClip clip;
			if (!stateClips.TryGetValue(l.state, out clip))
			{
				if (m_Controller != null) foreach (AnimationClip c in m_Controller.clips) if (c != null && c.name == l.state) clip = c;
				// A state without a same-named controller clip gets a made-up clip of length 1;
				// Unity returns the clips of the state's motion.
				if (clip == null) clip = new AnimationClip { name = l.state, length = 1f };
				stateClips[l.state] = clip;
			}
			return new[] { new AnimatorClipInfo { m_Clip = clip, m_Weight = 1f } };
		}

		/// <summary>
		/// Always empty, even mid-transition, where Unity gives the next state's clips.
		/// </summary>
		public AnimatorClipInfo[] GetNextAnimatorClipInfo(int layerIndex) { return new AnimatorClipInfo[0]; }

		/// <summary>
		/// IK and look-at values are only stored; no bone moves here, while Unity applies them
		/// after OnAnimatorIK.
		/// </summary>
		public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { ikPos[(int)goal] = goalPosition; }
		public Vector3 GetIKPosition(AvatarIKGoal goal) { return ikPos[(int)goal]; }
		public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { ikRot[(int)goal] = goalRotation; }
		public Quaternion GetIKRotation(AvatarIKGoal goal) { return ikRot[(int)goal]; }
		public void SetIKPositionWeight(AvatarIKGoal goal, float value) { ikPosWeight[(int)goal] = value; }
		public float GetIKPositionWeight(AvatarIKGoal goal) { return ikPosWeight[(int)goal]; }
		public void SetIKRotationWeight(AvatarIKGoal goal, float value) { ikRotWeight[(int)goal] = value; }
		public float GetIKRotationWeight(AvatarIKGoal goal) { return ikRotWeight[(int)goal]; }
		public void SetLookAtPosition(Vector3 lookAtPosition) { lookAtPos = lookAtPosition; }
		public void SetLookAtWeight(float weight) { lookAtWeight = weight; }
		public void SetLookAtWeight(float weight, float bodyWeight, float headWeight = 1f, float eyesWeight = 0f, float clampWeight = 0.5f) { lookAtWeight = weight; }
		internal Vector3 LookAtPosition { get { return lookAtPos; } }
		internal float LookAtWeight { get { return lookAtWeight; } }

		public Transform GetBoneTransform(HumanBodyBones humanBoneId)
		{
			if (gameObject == null) return null;
			string bone = humanBoneId.ToString();
			// The first child whose name contains the enum name, ignoring case, is taken; Unity
			// uses the avatar's human bone mapping.
			foreach (Transform t in GetComponentsInChildren<Transform>(true))
				if (t != transform && t.name != null && t.name.IndexOf(bone, StringComparison.OrdinalIgnoreCase) >= 0) return t;
			return null;
		}
	}
}

/*
 * Builds the whole radiation room with every piece wired to the others, but keeps each root
 * inactive until Wake runs. Build makes the camera, the four animals with 17 joints each, Jalmera
 * with five parents, the music, the lion, the end switch and cutscene, the game and the star map.
 * It keeps the roots that Wake later activates in order: animals, then music, then game, then map.
 * Index order is shared throughout: animal i sits at Dirs[i], feeds music up, left, down or right,
 * and is Jalmera's parents[i + 1].
 */
using AC;
using UnityEngine;

namespace Game.Tests.AstrolabeRadiationStars
{
	// The radiation room as its scene joins it: camera with skeleton lines and spirit particles, four star animals
	// (leap, gallop, flip, whisps, 17 joints), Jalmera with her five parents, the star map with its rising stars,
	// the music and the lion statue. Everything wakes in scene order when Wake() is called.
	public abstract class RadiationScene : StarScene
	{
		protected Camera cam;
		protected SkeletalLines lines;
		protected SpiritParticles spirits;
		protected RadiationGame game;
		protected RadiationAnimal[] animals = new RadiationAnimal[4];
		protected RadiationJalmera jalmera;
		protected StarMap map;
		protected SpawnOnCircle spawn;
		protected RadiationMusic music;
		protected Animator lion;
		protected Cutscene end;
		protected Animator endLever;
		/// <summary>
		/// The objects Wake activates, in that order. Jalmera is left out because the game
		/// activates her itself.
		/// </summary>
		GameObject[] roots;

		/// <summary>
		/// Index order matters here: forward, left, back, right matches the music's up, left, down,
		/// right and the aim directions used by the tests.
		/// </summary>
		protected static readonly Vector3[] Dirs = { Vector3.forward, Vector3.left, Vector3.back, Vector3.right };

		protected void Build()
		{
			// Creates the tagged engine object with its PlayerInput, which the Press and Input
			// calls rely on.
			GameObject engine = new GameObject("GameEngine") { tag = "GameEngine" };
			engine.AddComponent<PlayerInput>();
			GameObject camGo = Off("Main Camera");
			camGo.tag = "MainCamera";
			cam = camGo.AddComponent<Camera>();
			lines = camGo.AddComponent<SkeletalLines>();
			lines.shader = Shader.Find("Lines");
			lines.alphas = new float[0];
			// The lines start off; the game or a test turns them on later.
			lines.enabled = false;
			spirits = camGo.AddComponent<SpiritParticles>();
			spirits.shader = Shader.Find("Spirits");
			spirits.particlesPerTarget = 2;
			// The camera is activated at once, unlike the other roots, so that Camera.main exists
			// before Sound needs it.
			camGo.SetActive(true);

			Transform carousel = new GameObject("Carousel").transform;
			Transform starParticle = Prefab("StarParticle");
			Transform[] animalTs = new Transform[4];
			for (int i = 0; i < 4; i++)
			{
				GameObject a = Off("Animal" + i);
				a.transform.position = Dirs[i];
				a.AddComponent<Animator>();
				RadiationAnimal ra = animals[i] = a.AddComponent<RadiationAnimal>();
				Transform pivot = new GameObject("Pivot" + i).transform;
				pivot.SetParent(carousel, false);
				ra.target = new GameObject("Target" + i).transform;
				ra.target.SetParent(pivot, false);
				ra.offset = Dirs[i];
				ra.particleMeshPrefab = starParticle;
				ra.particleJoints = new Transform[17];
				for (int j = 0; j < 17; j++)
				{
					ra.particleJoints[j] = new GameObject("Joint" + j).transform;
					ra.particleJoints[j].SetParent(a.transform, false);
					// Joints are spaced 0.01 apart on x, so every joint of an animal has its own
					// distinct position.
					ra.particleJoints[j].localPosition = new Vector3(j * 0.01f, 0.05f, 0f);
				}
				Make<SkinnedMeshRenderer>("Body", a.transform).sharedMaterial = Mat("animal");
				a.AddComponent<Flip>().jalmeraLaugh = Sound("Laugh" + i);
				a.AddComponent<Leap>();
				Gallop g = a.AddComponent<Gallop>();
				g.leftHand = Limb("LH", a); g.rightHand = Limb("RH", a); g.leftFoot = Limb("LF", a); g.rightFoot = Limb("RF", a);
				WhispSystem w = ra.whispSystem = a.AddComponent<WhispSystem>();
				w.whispCountMax = 2;
				w.lineMat = Mat("whisp");
				w.thickLineMat = Mat("ribbon");
				// Whisps stay off until riding; the full-session test expects animal 0's whisps to
				// be on once leaping starts.
				w.enabled = false;
				animalTs[i] = a.transform;
			}

			GameObject jgo = Off("RadJalmera");
			jgo.AddComponent<Animator>();
			jalmera = jgo.AddComponent<RadiationJalmera>();
			Make<SkinnedMeshRenderer>("JalmeraSkin", jgo.transform);
			jalmera.parents = new Transform[5];
			jalmera.localPositions = new Vector3[5];
			jalmera.localRotations = new Quaternion[5];
			// parents[0] is the centre where Jalmera waits between rides; parents[1..4] are
			// animals 0 to 3.
			jalmera.parents[0] = new GameObject("Centre").transform;
			for (int i = 0; i < 5; i++)
			{
				if (i > 0) jalmera.parents[i] = animalTs[i - 1];
				jalmera.localPositions[i] = new Vector3(0f, 0.1f, 0f);
				jalmera.localRotations[i] = Quaternion.identity;
			}

			GameObject mgo = Off("Music");
			music = mgo.AddComponent<RadiationMusic>();
			music.upAnimal = animals[0]; music.leftAnimal = animals[1]; music.downAnimal = animals[2]; music.rightAnimal = animals[3];
			music.center = Sound("Center"); music.up = Sound("Up"); music.down = Sound("Down"); music.left = Sound("Left"); music.right = Sound("Right");

			lion = new GameObject("LionStatue").AddComponent<Animator>();
			GameObject sw = new GameObject("EndSwitch");
			sw.AddComponent<RadiationSwitch>();
			endLever = Make<Animator>("Lever", sw.transform);
			end = Make<Cutscene>("End");
			// When the end cutscene runs, this action turns the switch on, and the switch then
			// sets endLever "On".
			ActionSendMessage send = ScriptableObject.CreateInstance<ActionSendMessage>();
			send.linkedObject = sw;
			send.messageToSend = ActionSendMessage.MessageToSend.TurnOn;
			end.actions.Add(send);

			GameObject ggo = Off("RadGame");
			game = ggo.AddComponent<RadiationGame>();
			game.animals = animalTs;
			game.radMusic = music;
			game.radJalmera = jalmera;
			game.lionStatueAnimator = lion;
			game.endCutscene = end;
			game.amyHum = Sound("AmyHum");
			game.reticle = new GameObject("Reticle").transform;
			new GameObject("ReticleRing").transform.SetParent(game.reticle, false);
			jalmera.radGame = game;
			lines.radGame = game;

			GameObject sgo = Off("StarMap");
			sgo.transform.position = new Vector3(0f, 0f, 5f);
			map = sgo.AddComponent<StarMap>();
			map.radGame = game;
			map.starPrefab = Prefab("MapStar");
			map.starMats = new[] { Mat("s0"), Mat("s1"), Mat("s2"), Mat("s3") };
			map.starSelectingMat = Mat("selecting");
			map.starSelectedMat = Mat("ridden");
			map.skeletons = new AnimalSkeletons[4];
			for (int a = 0; a < 4; a++)
			{
				map.skeletons[a] = new AnimalSkeletons { bonePositions = new Vector3[17], startBonePositions = new Vector3[17] };
				// Start bones are spaced 0.1 on x per bone and 0.1 on y per animal, so no two
				// animals' stars overlap.
				for (int j = 0; j < 17; j++) map.skeletons[a].startBonePositions[j] = new Vector3(j * 0.1f, a * 0.1f, 0f);
			}
			spawn = sgo.AddComponent<SpawnOnCircle>();
			spawn.radGame = game;
			spawn.prefab = Prefab("RisingStar");
			spawn.count = 3;
			game.starMap = map;
			lines.starMap = map;
			roots = new[] { animalTs[0].gameObject, animalTs[1].gameObject, animalTs[2].gameObject, animalTs[3].gameObject, mgo, ggo, sgo };
		}

		static Transform Limb(string name, GameObject a) { return Off(name, a.transform).transform; }

		protected void Wake(bool gameToo = true)
		{
			// With gameToo false, the game and map stay inactive while the animals and music wake.
			foreach (GameObject g in roots) if (gameToo || (g != game.gameObject && g != map.gameObject)) g.SetActive(true);
		}
	}
}

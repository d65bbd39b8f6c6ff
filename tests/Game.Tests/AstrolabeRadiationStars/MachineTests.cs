/*
 * Covers the radiation music mixer, the star field that follows it, and the rotator machine with
 * its chandeliers. The animals' orderLerp values drive the music's volume factors and levels, and
 * the star field reads the music for rotation, tint and background growth. The Machine helper
 * builds a rotator whose TurnOn and TurnOff the last three facts time against chandelier height,
 * sounds and speed.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests.AstrolabeRadiationStars
{
	public class MachineTests : StarScene
	{
		[Fact]
		public void MusicFollowsAnimalsAndStarFieldFollowsMusic()
		{
			RadiationAnimal[] an = new RadiationAnimal[4];
			for (int i = 0; i < 4; i++) an[i] = Off("Animal" + i).AddComponent<RadiationAnimal>();
			GameObject mgo = Off("Music");
			RadiationMusic music = mgo.AddComponent<RadiationMusic>();
			music.upAnimal = an[0]; music.leftAnimal = an[1]; music.downAnimal = an[2]; music.rightAnimal = an[3];
			music.center = Sound("Center"); music.up = Sound("Up"); music.down = Sound("Down"); music.left = Sound("Left"); music.right = Sound("Right");
			// The up stem's VariableGain is disabled and given a 0.5 peak share.
			VariableGain vg = music.up.gameObject.AddComponent<VariableGain>();
			vg.enabled = false;
			vg.percentOfPeakLevel = 0.5f;
			mgo.SetActive(true);
			Loop.Run(1);
			// After StartMusic only the centre track plays.
			music.StartMusic();
			Loop.Run(2);
			Assert.True(music.center.source.isPlaying && !music.up.source.isPlaying);
			// With up at 0.5 and right at 0.2, after 3 s the centre factor is 0.5^0.75, right's
			// factor is 0.04 (0.2 squared), and the levels read 0.5 for up and 0 elsewhere.
			an[0].orderLerp = 0.5f;
			an[3].orderLerp = 0.2f;
			Loop.RunSeconds(3f);
			Assert.Equal(Mathf.Pow(0.5f, 0.75f), music.center.externalVolumeFactor, 3);
			Assert.Equal(0.04f, music.right.externalVolumeFactor, 3);
			Assert.Equal(new[] { 0.5f, 0f, 0f, 0f }, music.musicLevels);

			Transform starPrefab = Prefab("Star");
			GameObject fgo = Off("StarField");
			StarField sf = fgo.AddComponent<StarField>();
			sf.starPrefab = starPrefab;
			sf.starCount = 9;
			sf.music = music;
			sf.starBGPAPartField = Make<PAParticleField>("BGField");
			sf.starBGPAPartField.transform.position = new Vector3(0f, 0f, 9f);
			fgo.SetActive(true);
			// After 31 frames "Star field 2" has turned at 4 degrees per second, and the prefab's
			// shared tint is the grey Lerp(0.3, 0.5, musicLevel).
			Loop.Run(31);
			Assert.Equal(31 * Loop.FrameStep * 4f, fgo.transform.Find("Star field 2").localEulerAngles.y, 3);
			Assert.InRange(sf.musicLevel, 0.1f, 0.5f);
			float grey = Mathf.Lerp(0.3f, 0.5f, sf.musicLevel);
			Assert.Equal(new Color(grey, grey, grey, 1f), starPrefab.GetComponent<Renderer>().sharedMaterial.GetColor("_TintColor"));
			// GrowStarBGField reparents the background to the main camera. By 0.75 s its field
			// size is 0.5, and 7.1 s later it sits at the camera's origin.
			sf.GrowStarBGField();
			Assert.Same(Camera.main.transform, sf.starBGPAPartField.transform.parent);
			Loop.RunSeconds(0.75f);
			Assert.Equal(Vector3.one * 0.5f, sf.starBGPAPartField.fieldSize);
			Loop.RunSeconds(7.1f);
			Assert.Equal(Vector3.zero, sf.starBGPAPartField.transform.localPosition);
			// A 1 s crossfade drives the centre fade factor to 0 within 1.2 s.
			music.CrossfadeMusic(1f);
			Loop.RunSeconds(1.2f);
			Assert.Equal(0f, music.center.fadeVolumeFactor, 3);
		}

		[Fact]
		public void StemsStartWhenTheCentreSoundIsUnassigned()
		{
			// With no centre sound assigned, the up stem still starts, by 2.1 s.
			RadiationMusic music = Make<RadiationMusic>("Music");
			music.up = Sound("Up");
			Loop.Run(1);
			music.StartMusic();
			Loop.RunSeconds(2.1f);
			Assert.True(music.up.source.isPlaying);
		}

		RadiationRotatorControl Machine(bool ceiling)
		{
			// Places the chandelier parent at local y 2 with two chandeliers, ids 0 and 1, and
			// sets glow plane Y to scale (4, 5, 1). The hum is attached to the rotator itself,
			// which is where the facts read its ManagedSound. Two frames run before it returns.
			GameObject rot = Off("Rotator");
			RadiationRotatorControl rc = rot.AddComponent<RadiationRotatorControl>();
			rc.chandeliersParent = new GameObject("Chandeliers").transform;
			rc.chandeliersParent.SetParent(rot.transform, false);
			rc.chandeliersParent.localPosition = new Vector3(0f, 2f, 0f);
			for (int i = 0; i < 2; i++) Make<RadiationChandelierControl>("Chandelier" + i, rc.chandeliersParent).id = i;
			rc.comeOutOfCeiling = ceiling;
			rc.glowPlaneZ = new GameObject("GlowZ").transform;
			rc.glowPlaneY = new GameObject("GlowY").transform;
			rc.glowPlaneY.localScale = new Vector3(4f, 5f, 1f);
			rc.radiationMachine = new GameObject("Machine");
			rc.primaryMachineDrone = Sound("Drone");
			rc.rotatingSound = Sound("Rotating");
			rc.secondaryMachineDrones = new[] { Sound("Drone2") };
			Sound("Hum", rot);
			Loop.Run(2);
			return rc;
		}

		[Fact]
		public void MachineStartsUpWithChandeliersAndShutsDown()
		{
			RadiationRotatorControl rc = Machine(true);
			Transform parent = rc.chandeliersParent;
			RadiationChandelierControl ch = parent.GetChild(0).GetComponent<RadiationChandelierControl>();
			// Coming out of the ceiling, the parent starts raised to 7.5.
			Assert.Equal(7.5f, parent.localPosition.y, 4);
			// 2.1 s after TurnOn(2), the drone and hum are playing, speed is 5, the parent is back
			// at 2 and glow plane Y's z scale is 0.
			rc.TurnOn(2);
			Loop.RunSeconds(2.1f);
			Assert.True(rc.primaryMachineDrone.source.isPlaying && rc.GetComponent<ManagedSound>().source.isPlaying);
			Assert.Equal(5f, rc.rotationSpeed);
			Assert.Equal(2f, parent.localPosition.y, 3);
			Assert.Equal(new Vector3(4f, 5f, 0f), rc.glowPlaneY.localScale);
			// A second later the machine has rotated, and the first chandelier lies between 0 and
			// 5 in local y.
			Loop.RunSeconds(1f);
			Assert.NotEqual(0f, rc.radiationMachine.transform.localEulerAngles.x);
			Assert.InRange(ch.transform.localPosition.y, 0f, 5f);
			// Within 2.2 s of TurnOff(2), radiation and drone are off, the parent is back at 7.5
			// and the chandelier is at its startPos.
			rc.TurnOff(2);
			Loop.RunSeconds(2.2f);
			Assert.False(rc.radiationOn || rc.primaryMachineDrone.source.isPlaying);
			Assert.Equal(7.5f, parent.localPosition.y, 3);
			Assert.Equal(ch.startPos, ch.transform.localPosition);
		}

		[Fact]
		public void WithoutCeilingTheChandelierParentKeepsItsHeight()
		{
			RadiationRotatorControl rc = Machine(false);
			rc.TurnOn(1);
			Loop.RunSeconds(1.2f);
			// Without the ceiling option, the parent stays at its local y of 2.
			Assert.Equal(2f, rc.chandeliersParent.localPosition.y, 4);
		}

		[Fact]
		public void MachineStartsUpWithoutAGlowPlane()
		{
			RadiationRotatorControl rc = Machine(false);
			// With no GlowZ plane, startup still reaches speed 5.
			rc.glowPlaneZ = null;
			rc.TurnOn(1);
			Loop.RunSeconds(1.2f);
			Assert.Equal(5f, rc.rotationSpeed);
		}
	}
}

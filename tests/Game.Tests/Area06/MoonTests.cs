using UnityEngine;
using Xunit;

namespace Game.Tests.Area06
{
	public class MoonTests : StarScene
	{
		[Fact]
		public void J17_StarFieldGeneratorEmitsBehindTheGrowingMoon()
		{
			GameObject moonGo = Off("Moon");
			MoonGrow moon = moonGo.AddComponent<MoonGrow>();
			moon.moon = moonGo.transform;
			moonGo.transform.position = new Vector3(0f, 0f, 10f);
			moon.firstPersonCamera = new GameObject("FPCam").AddComponent<AC.FirstPersonCamera>();
			GameObject emitter = Off("Emitter");
			ParticleSystem ps = emitter.AddComponent<ParticleSystem>();
			emitter.AddComponent<StarFieldGenerator>().moon = moon;
			emitter.SetActive(true);
			Loop.Run(2);
			Assert.False(ps.enableEmission);
			moon.growing = true;
			Loop.Run(1);
			Assert.True(ps.enableEmission);
			Assert.Equal(new Vector3(0f, 0f, 20f), emitter.transform.position);
			moon.growing = false;
			Loop.Run(1);
			Assert.False(ps.enableEmission);
		}
	}
}

/*
 * Shows one cell of a grid texture atlas on the renderer's second material by setting that
 * material's texture scale and offset. Alarm cycles through alarmFrames, and TurnOn runs a cell
 * sweep with horizontal jitter. Both coroutines are started by name so that each entry point can
 * stop them, and the shared flags end whichever loop is running.
 */
using UnityEngine;
using System.Collections;

public class RadiationScreen : MonoBehaviour {
	public Renderer renderer;
	public float xOffset;
	public float yOffset;
	public Frame[] alarmFrames;
	public float vHold;

	public int xGrid = 8;
	public int yGrid = 4;
	public float xScale = 0.2f;
	public float yScale = 0.2f;
	public int defaultCellX = 4;
	public int defaultCellY = 1;

	private bool alarmActive;
	private bool playActive;

	public int injectEvery = 10;
	public int injectDecrement = 5;

	// Use this for initialization
	void Awake () {
		renderer.sharedMaterials[1].SetTextureScale("_MainTex",new Vector2(xScale,yScale));
		// The offset picks a cell as a fraction of the grid: with the defaults, cell (4,1) gives
		// 4/8 = 0.5 across and 1/4 = 0.25 up, plus the fixed offsets.
		renderer.sharedMaterials[1].SetTextureOffset("_MainTex", new Vector2(1f/xGrid*defaultCellX+xOffset,1f/yGrid*defaultCellY+yOffset));
	}

	public void Alarm() {
		alarmActive = true;
		playActive = false;
		StopCoroutine("doPlay");
		StopCoroutine("doAlarm");
		StartCoroutine("doAlarm");
	}

	IEnumerator doAlarm() {
		while(alarmActive) {
			foreach(Frame f in alarmFrames) {
				renderer.sharedMaterials[1].SetTextureOffset("_MainTex", new Vector2(1f/xGrid*f.cell.x+xOffset,1f/yGrid*f.cell.y+yOffset));
				if(!alarmActive) {
					break;
				}
				yield return new WaitForSeconds(f.time);
			}
		}
	}


	public void TurnOn() {
		Awake ();
		alarmActive = false;
		playActive = true;
		StopCoroutine("doPlay");
		StartCoroutine("doPlay");
	}

	IEnumerator doPlay() {
		float timeElapsed = 0;
		float xMax = 4;
		float yMax = 4;
		float loops = 0;
		int frames = 1;

		int injectX = 4;
		int injectY = 0;

		vHold = 0.02f;

		while(playActive) {
			loops++;

			// injectEvery keeps its value between runs and only shrinks: with 10 and 5 it becomes
			// 5, then clamps to 1, after which every cell is replaced by the injected cell.
			injectEvery -= injectDecrement;
			if (injectEvery < 1) {
				injectEvery = 1;
			}

			for (int x = 0; x < xMax; x++) {
				for(int y = 0; y < yMax; y++) {
					int thisX = x;
					int thisY = y;

					//Injection
					if(frames%injectEvery==0) {
						thisX = injectX;
						thisY = injectY;

						injectX++;
						injectY++;
						if(injectX > 5) {
							injectX = 4;
						}
						if(injectY > 4) {
							injectY = 0;
						}
						// vHold starts at 0.02, so it reaches 0 after the first injection and the
						// jitter stops.
						vHold -= 0.02f;
						if(vHold < 0) {
							vHold = 0;
						}
					}


					timeElapsed += Time.deltaTime;
					float xRandOffset = 0;
					int dir = Random.Range(-1,2);
					float yRandOffset = 0;
					renderer.sharedMaterials[1].SetTextureOffset("_MainTex", new Vector2(1f/xGrid*thisX+xOffset+xRandOffset,1f/yGrid*thisY+yOffset+yRandOffset));
					if(!playActive) {
						break;
					}
					frames ++;

					//Horizontal offset
					for(float t = 0; t < 1f/60f*10f ; t+=Time.deltaTime) {
						xRandOffset += Time.deltaTime*vHold*dir;

						renderer.sharedMaterials[1].SetTextureOffset("_MainTex", new Vector2(1f/xGrid*thisX+xOffset+xRandOffset,1f/yGrid*thisY+yOffset+yRandOffset));
						yield return null;
					}

				}
				if(!playActive) {
					break;
				}
			}
		}
	}


}

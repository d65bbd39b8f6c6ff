/*
 * Drives the sound of a food machine. The machine can be started, have its volume and pitch follow
 * machinePressure while running, and be overloaded into vent bursts. Start checks that all eight
 * ManagedSounds are assigned. Without them, soundsPresent stays false and no sound calls are made,
 * though machineRunning still changes. The "f" key starts the machine, or overloads it if it is
 * already running. PumpMotorVariable turns the pump's pressure-driven pitch and volume on and off,
 * so each start must be paired with one stop or overload.
 */
using UnityEngine;

public class FoodMachineSounds : MonoBehaviour {

	public ManagedSound plunger, foodInside, pipes, pumpMotorIdle, largeVent, smallVent1, smallVent2, smallVent3;

	ManagedSound[] vents;
	
	bool soundsPresent, machineRunning;
	
	public float machinePressure;

	public float machineOnOffRampTime = 2;
	public float machineOverloadRampTime = 1;

	public bool startMachineOnStart;

	bool pumpMotorIsVariable;

	// Use this for initialization
	void Start () {

		// The vent order sets the ids ResetVent takes: 0 is the large vent, 1 to 3 are the small
		// ones.
		vents = new ManagedSound[]{largeVent, smallVent1, smallVent2, smallVent3};

		if(plunger && foodInside && pipes && pumpMotorIdle && largeVent && smallVent1
		   && smallVent2 && smallVent3){
			soundsPresent = true;
		}
		else{
			Debug.Log("FoodMachineSounds: not all sounds are present, the sounds will not play.");
		}
		
		if(soundsPresent && startMachineOnStart == true){
			Invoke("TurnMachineOn", 1);
		}
		
	}
	
	// Update is called once per frame
	void Update () {

		if(Input.GetKeyDown("f")){
			if(machineRunning == false){
				TurnMachineOn();
			}
			else{
				MachineOverload();
			}
		}

		if(soundsPresent == true && machineRunning == true){
			// Clamped pressure takes two curves. At 0.5, pressureFactor ≈ 0.595 and
			// excessiveFactor ≈ 0.354, so the pipes volume is 0.25 + 0.75 × 0.595 ≈ 0.696.
			float pressureFactor = Mathf.Pow(Mathf.Clamp01(machinePressure), 0.75f);
			float excessiveFactor = Mathf.Pow(Mathf.Clamp01(machinePressure), 1.5f);

			if(pumpMotorIsVariable == true){
				pumpMotorIdle.source.pitch = 1 + 0.15f * Mathf.Clamp01(pressureFactor);
				pumpMotorIdle.externalVolumeFactor = 0.7f + 0.3f * Mathf.Clamp01(excessiveFactor);
			}

			pipes.externalVolumeFactor = 0.25f + 0.75f * Mathf.Clamp01(pressureFactor);
			pipes.source.pitch = 1 + 0.15f * Mathf.Clamp01(excessiveFactor);

			foodInside.externalVolumeFactor = 0.3f + 0.7f * Mathf.Clamp01(pressureFactor);
		}
	}

		//Event versions
		void PumpMotorVariable(){pumpMotorIsVariable = !pumpMotorIsVariable;}

		public void TurnMachineOn(){
		if(soundsPresent == true){
			if(machineRunning == false){
			pumpMotorIdle.PlayAndFade(machineOnOffRampTime, true);
			pipes.PlayAndFade(machineOnOffRampTime * 1.3f);
			foodInside.PlayAndFade(machineOnOffRampTime * 2);
			// Pump modulation is switched on only after the pump's ramp time, so Update does not
			// override its fade-in volume.
			Invoke("PumpMotorVariable",machineOnOffRampTime);
			}
		}

		machineRunning = true;
	}

	public void TurnMachineOff(){
		if(soundsPresent == true){
			if(machineRunning == true){
			// This flips pump modulation back off, so the fade-out is not overridden by the
			// pressure volume.
			PumpMotorVariable();
			pumpMotorIdle.FadeAndStop(machineOnOffRampTime, true);
			foodInside.FadeAndStop(machineOnOffRampTime);
			pipes.FadeAndStop(machineOnOffRampTime);

			}
		}
		machineRunning = false;
	}

	public void MachineOverload(){
		if(soundsPresent == true){
			if(machineRunning == true){
			PumpMotorVariable();
			pumpMotorIdle.FadeAndStop(machineOverloadRampTime, true);
			pipes.FadeAndStop(machineOnOffRampTime);
			foodInside.FadeAndStop(machineOnOffRampTime);

			// Index 0 is played on every vent for the overload burst.
			foreach(ManagedSound vent in vents){vent.PlayAtIndex(0);}
			}
		}

		machineRunning = false;
	}

		/// <summary>
		/// Random.Range with int bounds excludes the upper bound, so each reset plays index 1 or 2.
		/// </summary>
		public void ResetVent(int id){if(soundsPresent == true){vents[id].PlayAtIndex(UnityEngine.Random.Range(1,3));}}
}

// Stand-in for Standard Assets' CharacterMotor: the game only requires it on a character; it holds the motor's input.
using UnityEngine;

public class CharacterMotor : MonoBehaviour
{
	public bool canControl = true;
	public Vector3 inputMoveDirection = Vector3.zero;
	public bool inputJump = false;
}

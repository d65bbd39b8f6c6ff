// A tutor that shows the player which control does what.
public interface IControlsTutor
{
	void TeachMove();
	void TeachJump();
	void TeachDuck();
	void TeachAttack();
	void HideControls(ControlPrompt prompt);
}

/*
 * Declares the player's input actions: four directional buttons, jump and attack. X and Y are
 * one-axis actions built from the direction pairs. In each pair, the first action counts as the
 * negative side and the second as the positive side, so X reads Left against Right and Y reads Up
 * against Down.
 */
using InControl;
 

public class PlayerActions2D : PlayerActionSet 
{
    public PlayerAction Left;
    public PlayerAction Right;
    public PlayerAction Up;
    public PlayerAction Down;
    public PlayerOneAxisAction X;
    public PlayerOneAxisAction Y;
    public PlayerAction Jump;
	public PlayerAction Attack;
 
    public PlayerActions2D() 
    {
        Left = CreatePlayerAction("Move Left");
        Right = CreatePlayerAction("Move Right");
        Up = CreatePlayerAction("Up");
        Down = CreatePlayerAction("Down");
       
        X = CreateOneAxisPlayerAction(Left, Right);
        Y = CreateOneAxisPlayerAction(Up, Down);
        Jump = CreatePlayerAction("Jump");
        Attack = CreatePlayerAction("Attack");
    }
}

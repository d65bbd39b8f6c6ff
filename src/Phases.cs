// The Astrolabe scene's phases in story order; every value gets a row in AstrolabeMusicBox's phase table.
public enum Phases
{
	p01_WhatIsInTheBox,
	p02_LetTheBalloonGo,
	p03_TheWorldOpens,
	p04_TheLionClimbs,
	p05_ICanRoarJustLikeHim,
	p06_DontBeAfraid,
	p07_HereComesTheAnimals,
	p08_RideTheStars,
	p09_Nebula
}

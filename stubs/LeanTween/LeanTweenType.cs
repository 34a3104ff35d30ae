/*
 * Stand-in for LeanTween's ease choices: linear (the default) and the eases the game names.
 */
public enum LeanTweenType
{
	linear,
	easeInSine,
	easeOutSine,
	easeInOutSine,
	easeInOutQuad,
	easeOutQuart,
	easeSpring
}

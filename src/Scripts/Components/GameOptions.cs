/// <summary>
/// Names the action options by their GameConfig constants, so casting an option to int yields that
/// constant.
/// </summary>
public enum GameOptions
{
	Fold = GameConfig.GA_OPTION_FOLD,
	Call = GameConfig.GA_OPTION_CALL,
	Check = GameConfig.GA_OPTION_CHECK,
	Raise = GameConfig.GA_OPTION_RAISE,
	AllIn = GameConfig.GA_OPTION_ALLIN
}

/// <summary>
/// The buttons that keys and the pad can select.
/// </summary>
public enum NavButtons
{
	None,
	OptionsSound,
	OptionsMusic,
	OptionsTilt,
	OptionPlayerName,
	IAP1,
	IAP2,
	IAP3,
	IAP4,
	IAP5,
	IAP6,
	MainWelcomeName,
	MainWelcomeControl,
	MainWelcomeContinue
}

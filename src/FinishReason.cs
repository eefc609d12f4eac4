/// <summary>
/// Why a chapter run ended and play went back to the menu; notPaid opens the paywall there.
/// </summary>
public enum FinishReason
{
	notPaid
}

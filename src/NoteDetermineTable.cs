/// <summary>
/// Shares of a note's judgement window, by note type. The head ratios split the time before the
/// note's hit point into good, great and excellent; the tail ratios split the time after it.
/// </summary>
public class NoteDetermineTable
{
	public float headGoodRatio;
	public float headGreatRatio;
	public float headExcellentRatio;
	public float tailExcellentRatio;
	public float tailGreatRatio;
	public float tailGoodRatio;
}

/// <summary>
/// Result of one round of an exercise; the activities that fill it are not part of this code.
/// </summary>
public class InfoPerRound
{
}

/// <summary>
/// Reply of the profile request; data is null when the learner has no profile data yet.
/// </summary>
public class ProfileUserResponse
{
    public ProfileData data;
}

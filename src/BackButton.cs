/// <summary>
/// A singleton whose only state is the isPauseEnabled flag.
/// </summary>
public class BackButton : Singleton<BackButton>
{
    public bool isPauseEnabled;
}

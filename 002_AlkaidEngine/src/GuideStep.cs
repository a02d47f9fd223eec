/// <summary>
/// A step is entered only when CanSkip returns false; skipped steps never get OnEnter or OnExit.
/// </summary>
public abstract class GuideStep
{
    protected StrongGuideModule _ownerModule;
    public abstract bool CanSkip();
    public abstract void OnEnter();
    public abstract void OnExit();
}

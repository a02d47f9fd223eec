/// <summary>
/// Pairs a zone function type with a flag that marks it finished.
/// </summary>
public struct PendingMedicalAction
{
    public GameConfig.ZoneFunctionType FunctionType;
    public bool Finished;
}

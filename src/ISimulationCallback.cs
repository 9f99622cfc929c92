/// <summary>
/// Callback contract with a single Restart method.
/// </summary>
public interface ISimulationCallback
{
    void Restart();
}

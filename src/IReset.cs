/// <summary>
/// A pooled part that is put back to its defaults when its object returns to the pool.
/// </summary>
public interface IReset
{
    void ResetToDefaults();
}

/// <summary>
/// Contract for objects that read their state from an Archive and write it back to one.
/// </summary>
public interface IArchivable
{
    void Load(Archive archive);
    void Save(Archive archive);
}

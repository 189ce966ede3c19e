/// <summary>
/// Something looked up by its string ID (data assets, switch and variable records).
/// </summary>
public interface IIdentifiable
{
    string ID { get; }
}

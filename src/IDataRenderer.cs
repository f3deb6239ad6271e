/// <summary>
/// A contract for items bound to arbitrary data that can also show a selection state.
/// </summary>
public interface IDataRenderer
{
    object data { get; set; }

    void SetSelected(bool value);
}

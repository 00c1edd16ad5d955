/// <summary>
/// Implemented by anything with a fill amount that can be read and set.
/// </summary>
public interface IFillable
{
    float FillAmount { get; set; }
}

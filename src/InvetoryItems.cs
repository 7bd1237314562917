/// <summary>
/// Enumerates inventory item identifiers; Always is the first member, with value zero.
/// </summary>
public enum InvetoryItems
{
    Always,
    MyItemOne,
    MyItemTwo,
    MyItemThree
}

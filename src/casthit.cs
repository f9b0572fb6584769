/// <summary>
/// Bundles an int index, a float distance and a name as one value type.
/// </summary>
internal struct casthit
{
    public int index;
    public float distance;
    public string name;
}

namespace Rallenor
{
    /// <summary>
    /// The type of the field a FilterItem tests. String comes first, so a FilterItem built from
    /// an expression is a string condition.
    /// </summary>
    public enum FieldType
    {
        String,
        DateTime,
        Double,
        Int,
        Byte,
        Long
    }
}

namespace Rallenor
{
    /// <summary>
    /// The kind of condition of a FilterItem. NoFilter comes first, so an operator that
    /// FilterItem(string) does not know leaves the condition at NoFilter.
    /// </summary>
    public enum FilterTypes
    {
        NoFilter,
        EqualTo,
        NotEqualTo,
        GreaterThan,
        LessThan,
        GreaterThanOrEqualTo,
        LessThanOrEqualTo,
        Between,
        NotBetween,
        Contains,
        DoesNotContain,
        StartsWith,
        EndsWith,
        IsEmpty,
        NotIsEmpty,
        IsNull,
        NotIsNull
    }
}

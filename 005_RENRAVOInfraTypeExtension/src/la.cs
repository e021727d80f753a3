namespace RENRAVO.Infra
{
    /// <summary>
    /// A storage-location row typed by its three values; only the location id (the first) is
    /// read, as the grouping key of CustosDeArmazenagemTreeBuilder.
    /// </summary>
    public class la<T1, T2, T3>
    {
        public T1 IdLocal { get; set; }
    }
}

namespace RENRAVO.Infra.TypeExtension
{
    /// <summary>
    /// Two objects kept together, e.g. a business object and the entity saved for it.
    /// </summary>
    public class Par
    {
        public object Objeto1 { get; private set; }
        public object Objeto2 { get; private set; }

        public Par(object objeto1, object objeto2)
        {
            Objeto1 = objeto1;
            Objeto2 = objeto2;
        }
    }
}

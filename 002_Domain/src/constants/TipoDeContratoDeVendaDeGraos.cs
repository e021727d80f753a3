namespace Domain.constants
{
    /// <summary>
    /// Kinds of grain sale contract, compared as exact strings with ContratoDeVendaDeGraos.Tipo.
    /// </summary>
    public class TipoDeContratoDeVendaDeGraos
    {
        public const string PrecoAFixar = "Preço a fixar";
    }
}

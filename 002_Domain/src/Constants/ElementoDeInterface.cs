namespace Domain.Constants
{
    /// <summary>
    /// Ids of the screen elements (ElementoDeInterface rows) that the service offer switches on or
    /// off (JCServiceRepository.Update). The values are row ids, so the seed rows of
    /// ElementoDeInterface must carry these same ids.
    /// </summary>
    public enum ElementoDeInterface
    {
        PainelDeFormularios = 1,
        CadastroDeFormularios = 2,
        ListaDeFormularios = 3,
        CentralDeRelatorios = 4,
        DownloadOriginalDeDocumentos = 5,
        DownloadPDFDeDocumentos = 6,
        GeracaoDeSPEDContabilECD = 7,
        RotinaDeExportacaoParaSped = 8,
        RotinaDeImportacaoDeSped = 9,
        ListaDePlanosDeContas = 10
    }
}

/*
 * Turns an offer code into availability flags on interface elements, then submits.
 */
using System.Linq;
using BusinessObjects.repository;

namespace BusinessObjects.provisionamento
{
	public class JCServiceRepository : RepositoryBase
	{
        public void Update(JCService service)
        {
            // All elements are loaded into a map keyed by Id. A duplicate Id makes ToDictionary
            // throw ArgumentException, and any element named below that is absent from the list
            // makes the indexer throw KeyNotFoundException. Elements not named below keep their
            // current flag.
            var elementosMap = new ElementoDeInterfaceRepository().ListaElementos()
                                                                  .Select(e => e)
                                                                  .ToDictionary(e => e.Id);
            // The three form features are switched off for every offer code.
            elementosMap[(int)Domain.Constants.ElementoDeInterface.PainelDeFormularios].Disponivel = false;
            elementosMap[(int)Domain.Constants.ElementoDeInterface.CadastroDeFormularios].Disponivel = false;
            elementosMap[(int)Domain.Constants.ElementoDeInterface.ListaDeFormularios].Disponivel = false;

            // Reports and document downloads, original and PDF, are on for Intermediario and
            // Avancado and off for Essencial.
            elementosMap[(int)Domain.Constants.ElementoDeInterface.CentralDeRelatorios].Disponivel = 
                service.OfferCode == JCOfferCodes.Intermediario || service.OfferCode == JCOfferCodes.Avancado;
            elementosMap[(int)Domain.Constants.ElementoDeInterface.DownloadOriginalDeDocumentos].Disponivel =
                service.OfferCode == JCOfferCodes.Intermediario || service.OfferCode == JCOfferCodes.Avancado;
            elementosMap[(int)Domain.Constants.ElementoDeInterface.DownloadPDFDeDocumentos].Disponivel =
                service.OfferCode == JCOfferCodes.Intermediario || service.OfferCode == JCOfferCodes.Avancado;

            // SPED generation, export, import and the chart-of-accounts list are on only for
            // Avancado.
            elementosMap[(int)Domain.Constants.ElementoDeInterface.GeracaoDeSPEDContabilECD].Disponivel =
                service.OfferCode == JCOfferCodes.Avancado;
            elementosMap[(int)Domain.Constants.ElementoDeInterface.RotinaDeExportacaoParaSped].Disponivel = 
                service.OfferCode == JCOfferCodes.Avancado;
            elementosMap[(int)Domain.Constants.ElementoDeInterface.RotinaDeImportacaoDeSped].Disponivel = 
                service.OfferCode == JCOfferCodes.Avancado;
            elementosMap[(int)Domain.Constants.ElementoDeInterface.ListaDePlanosDeContas].Disponivel =
                service.OfferCode == JCOfferCodes.Avancado;

            Db.SubmitChanges();
        }
	}
}

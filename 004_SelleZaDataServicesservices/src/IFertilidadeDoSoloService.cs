/*
 * Declares the WCF contract for macro soil analyses. Analyses are listed by farm or by plot id,
 * saved as an entity that comes back from the call, and deleted by passing the whole entity, which
 * gives a bool result.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Domain.entity;

namespace SelleZaDataServices.services
{
    [ServiceContract]
    public interface IFertilidadeDoSoloService
    {
        #region Análise de Solo Macro

        [OperationContract]
        IEnumerable<AnaliseDeSoloMacro> ListaAnalisesDeSoloMacroPorFazenda(string sessionId, int idFazenda);

        [OperationContract]
        IEnumerable<AnaliseDeSoloMacro> ListaAnalisesDeSoloMacroPorTalhao(string sessionId, int idTalhao);

        [OperationContract]
        AnaliseDeSoloMacro SalvaAnaliseDeSoloMacro(string sessionId, AnaliseDeSoloMacro analiseDeSoloMacro);

        [OperationContract]
        bool ExcluiAnaliseDeSoloMacro(string sessionId, AnaliseDeSoloMacro analiseDeSoloMacro);

        #endregion
    }
}

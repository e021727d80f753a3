/*
 * Builds the purchase history for a filter, limited to the companies the user may access.
 */
using System.Collections.Generic;
using System.Linq;
using RENRAVO.Infra.TypeExtension;
using Domain.dto;
using Domain.entity;
using System.Data.Linq;
 
namespace BusinessObjects.builder
{
    public partial class HistoricoDeComprasBuilder : BuilderBase
    {
        public HistoricoDeComprasDTO MontaHistorico(FiltroDoHistoricoDeComprasDTO filtro)
        {
            HistoricoDeComprasDTO retorno = new HistoricoDeComprasDTO();
            // The company ids are read once and passed to recuperaItens so the query is restricted
            // to them.
            List<int> idsDasEmpresasPermitidas = 
                new repository.EmpresaRepository().ListaIdsDasEmpresasPermitidas();

            retorno.Itens = 
                recuperaItens(filtro, idsDasEmpresasPermitidas).ToList();
            return retorno;
        }
    }
}

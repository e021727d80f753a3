/*
 * Lists outbound freights of one agricultural year and harvest, narrowing the base query with both
 * filters before it is run with ToList.
 */
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using RENRAVO.Infra.TypeExtension;
using Domain.dto;
using Domain.entity;

namespace BusinessObjects.builder
{
    public partial class FretesDeSaidaBuilder : BuilderBase
    {
        private string UnidadeDeArea
        {
            get { return new repository.ParametroDeSistemaRepository().ValorDeParametro("UNIDADE_DE_AREA"); }
        }

        private List<int> IdsEmpresas
        {
            get { return new repository.EmpresaRepository().ListaIdsDasEmpresasPermitidas(); }
        }

        public FretesDeSaidaDTO ListaFretes(int idAnoAgricola, string safra)
        {
            var retorno = new FretesDeSaidaDTO();
            IQueryable<FretesDeSaidaDTO.Item> query;
            
            query = Query;
            // Both filters are exact matches; a null or different harvest string returns no rows.
            query = query.Where(r => r.IdAnoAgricola == idAnoAgricola);
            query = query.Where(r => r.Safra == safra);

            query = query.OrderBy(r => r.DataDaSaida).OrderBy(r => r.Id);
            retorno.Itens = query.ToList();

            return retorno;
        }
    }
}

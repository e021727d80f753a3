/*
 * Lists the TipoDeOcorrenciaDeCobranca rows for one bank code as business objects. ListaTipos
 * builds the filtered, ordered query, and montaTipos projects it and runs it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.entity;

using BusinessObjects.dataContext;


namespace BusinessObjects.repository
{
    public class TipoDeOcorrenciaDeCobrancaRepository
    {
        /// <summary>
        /// Each instance takes its own context from WorkingUnit.GetDb() when it is created.
        /// </summary>
        private readonly AppDataContext db = WorkingUnit.GetDb();

        public List<Domain.bo.TipoDeOcorrenciaDeCobrancaBO> ListaTipos(string codigoDoBanco)
        {
            // CodigoDoBanco needs an exact match. Results are ordered by Id, and an unknown code
            // gives an empty list.
            var os = from tipo in db.GetTable<Domain.entity.TipoDeOcorrenciaDeCobranca>()
                     where tipo.CodigoDoBanco.Equals(codigoDoBanco)
                     orderby tipo.Id
                     select tipo;
            return montaTipos(os);
        }

        private List<Domain.bo.TipoDeOcorrenciaDeCobrancaBO> montaTipos(IQueryable<Domain.entity.TipoDeOcorrenciaDeCobranca> queryBase)
        {
            var tipos = from tipo in queryBase
                        select new Domain.bo.TipoDeOcorrenciaDeCobrancaBO()
                        {
                            CodigoDaOcorrencia = tipo.CodigoDaOcorrencia,
                            CodigoDoBanco = tipo.CodigoDoBanco,
                            Descricao = tipo.Descricao,
                            Id = tipo.Id,
                            Significado = tipo.Significado
                        };

            // ToList runs the query once. Only the five fields assigned above are copied into each
            // object.
            return tipos.ToList();
        }

    }
}

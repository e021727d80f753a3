/*
 * Builds a herd movement report for one location over a date range: an opening row totalling all
 * earlier movements, then each movement inside the range in date order, then CalculaSaldos on the
 * assembled DTO. Both queries apply the same location and optional GTA company filter, so the
 * opening row and the listed rows split the same movements at dataInicial.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.entity;
using BusinessObjects.repository;
using System.Linq.Expressions;
using Domain.dto;

namespace BusinessObjects.builder
{
    public class MovimentosDeRebanhoBuilder : BuilderBase
    {
        public MovimentosDeRebanhoDTO ListaMovimentos
         (int idLocal
        , int? idEmpresaGTA
        , DateTime dataInicial
        , DateTime dataFinal)
        {
            MovimentosDeRebanhoDTO dtoObj = new MovimentosDeRebanhoDTO();
            dtoObj.Movimentos = new List<MovimentosDeRebanhoDTO.Movimento>();
            // The opening row is added before the range rows, so it is always the first element of
            // Movimentos.
            dtoObj.Movimentos.Add( carregaMovimentosAnteriores(idLocal, idEmpresaGTA, dataInicial) );
            dtoObj.Movimentos.AddRange(carregaMovimentos(idLocal, idEmpresaGTA, dataInicial, dataFinal));
            dtoObj.CalculaSaldos();
            return dtoObj;
        }

        private MovimentosDeRebanhoDTO.Movimento carregaMovimentosAnteriores(int idLocal, int? idEmpresaGTA, DateTime dataInicial)
        {

            var query = (new MovimentoDeRebanhoRepository()).QueryMovimentosDeRebanhoDTO;
            // Strictly earlier than dataInicial, so a movement dated exactly dataInicial is listed
            // among the range rows and is not in the opening total; a null idEmpresaGTA keeps
            // every company.
            query =  query.
                        Where
                        ( m =>  m.IdLocal == idLocal
                             && m.Data < dataInicial
                             && (idEmpresaGTA == null || m.IdEmpresaGTA == idEmpresaGTA));

            // Grouping by the already fixed IdLocal gives at most one group; null counts and
            // weights sum as 0, e.g. prior entries of 10, null and 3 give NumeroDeAnimaisEntrada
            // 13.
            query = query.GroupBy(m => m.IdLocal).
                    Select
                    (grupo => 
                        new MovimentosDeRebanhoDTO.Movimento()
                                {
                                    Data = dataInicial,
                                    NumeroDeAnimaisEntrada = grupo.Sum( m => m.NumeroDeAnimaisEntrada ?? 0),
                                    NumeroDeAnimaisSaida = grupo.Sum(m => m.NumeroDeAnimaisSaida ?? 0),
                                    PesoEntrada = grupo.Sum(m => m.PesoEntrada ?? 0),
                                    PesoSaida = grupo.Sum(m => m.PesoSaida ?? 0)
                                }
                    );
            MovimentosDeRebanhoDTO.Movimento movimento = query.FirstOrDefault();
            // With no earlier movements there is no group, so a row with only Data set is returned
            // instead.
            if (movimento == null)
            {
                movimento = new MovimentosDeRebanhoDTO.Movimento() { Data = dataInicial };
            }
            return movimento;
        }

        private List<MovimentosDeRebanhoDTO.Movimento> carregaMovimentos
        (int idLocal
        , int? idEmpresaGTA
        , DateTime dataInicial
        , DateTime dataFinal)
        {
            var query = (new MovimentoDeRebanhoRepository()).QueryMovimentosDeRebanhoDTO;
            query = query.Where(m => m.IdLocal == idLocal);
            // Both bounds are inclusive and compare the full DateTime value.
            query = query.Where(m => m.Data >= dataInicial);
            query = query.Where(m => m.Data <= dataFinal);
            if (idEmpresaGTA != null)
            {
                query = query.Where(m => m.IdEmpresaGTA == idEmpresaGTA);
            }
            query = query.OrderBy(m => m.Data);
            return query.ToList();
        }

    }
}

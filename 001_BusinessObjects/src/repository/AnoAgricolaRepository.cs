/*
 * Serves the AnoAgricola records of the current database from a shared cache and writes changes
 * through the data context. The cache property builds an AnoAgricolaCache from every table row the
 * first time it is used for a database name, and all lookups filter or sort that in-memory list.
 * SalvaAno and ExcluiAno submit to the database first and update the cache only after the submit
 * succeeds. ListaEncerramentos instead queries accounting entries to report, for each company,
 * whether a year has been closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.factory;
using Domain.interfaces;
using Domain.adapter;
using BusinessObjects.cache;

namespace BusinessObjects.repository
{
    public partial class AnoAgricolaRepository : RepositoryBase, IAnoAgricolaRepository
    {
        /// <summary>
        /// The cache is kept per Db.Connection.Database. On first access it loads the full table
        /// through listaAnos and stores it in the shared context, so later calls reuse that list.
        /// </summary>
        private AnoAgricolaCache cache
        {
            get
            {
                var cacheContext = CacheProvider.RecuperaCache(Db.Connection.Database);
                if (cacheContext.AnosAgricolas == null)
                    cacheContext.AnosAgricolas = new AnoAgricolaCache(listaAnos());
                return cacheContext.AnosAgricolas;
            }
        }

        public List<AnoAgricolaBO> ListaAnos()
        {
            // Sorted by AnoInicial ascending, unlike ListaAnosAtivos, which is sorted by
            // AnoFormatado descending.
            return cache.Anos.OrderBy(a => a.AnoInicial).ToList();
        }

        public List<AnoAgricolaBO> ListaAnos(List<int> ids)
        {
            // The result keeps the cache order, not the order of ids. Ids with no matching year
            // are simply absent.
            return cache.Anos.Where(ano => ids.Contains(ano.Id)).ToList();
        }

        public List<AnoAgricolaBO> ListaAnosAtivos()
        {
            return cache.Anos.Where(ano => ano.Ativo).OrderByDescending(ano => ano.AnoFormatado).ToList();
        }

        public List<EncerramentoDeAnoExercicioDTO> ListaEncerramentos(int idAnoAgricola)
        {
            // Only entries whose Origem is exactly "EncerramentoDeExercicio" count as a closing
            // for the year.
            var query = Db.LancamentosContabeis.Where(l => l.Origem == "EncerramentoDeExercicio" && l.IdAnoAgricola == idAnoAgricola);
            return montaEncerramentos(query);
        }

        public AnoAgricolaBO ConsultaAno(int idAnoAgricola)
        {
            // An unknown id returns null instead of throwing KeyNotFoundException.
            if (!cache.AnosPorId.ContainsKey(idAnoAgricola)) return null;
            return cache.AnosPorId[idAnoAgricola];
        }

        public AnoAgricolaBO ConsultaAno(DateTime data)
        {
            // Matches only on the calendar year of the date. For example, 10/03/2023 finds the
            // year whose AnoInicial is 2023, whatever its AnoFinal. If several match, the first in
            // cache order is returned.
            return cache.Anos.Where(a => a.AnoInicial == data.Year).FirstOrDefault();
        }

        public AnoAgricolaBO ConsultaAnoInicial(int anoInicial)
        {
            // Every candidate shares the same AnoInicial, so the year with the smallest AnoFinal
            // is the one returned.
            var anos = cache.Anos.Where(ano => ano.AnoInicial == anoInicial).OrderBy(ano => ano.AnoInicial).ThenBy(ano => ano.AnoFinal);
            return anos.FirstOrDefault();
        }

        public AnoAgricolaBO ConsultaUltimoAno()
        {
            var ano = cache.Anos.OrderByDescending(anoAgricola => anoAgricola.AnoFormatado).FirstOrDefault();
            
            return ano;
        }

        public AnoAgricolaBO ConsultaAnoAtual()
        {
            // obtem o ano agricola do parametro
            var parametroRepository = new ParametroDeSistemaRepository();
            // The system parameter holds the current year's id. If it names no cached year, the
            // code falls back to any active year.
            var idAnoAgricola = parametroRepository.ValorDeParametroAsInt("ID_ANO_AGRICOLA_ATUAL");
            var ano = ConsultaAno(idAnoAgricola);
            if (ano != null) return ano;

            // agora pega um ano ativo qualquer  
            var anos = cache.Anos.Where(a => a.Ativo).ToList();
            // This throws rather than returning null when no active year exists.
            if (anos.Any() == false) throw new Exception("Nenhum ano ativo foi encontrado!");
            return anos.First();
        }

        public AnoAgricolaBO ConsultaOuCriaAno(DateTime data)
        {
            var anoExercicio = ConsultaAno(data);
            if (anoExercicio != null) return anoExercicio;

            // The new year is built from the date and then persisted. SalvaAno fills in its Id, so
            // the caller receives a saved object.
            anoExercicio = new AnoAgricolaFactory().Cria(data);
            SalvaAno(anoExercicio);
            return anoExercicio;
        }

        public void SalvaAno(AnoAgricolaBO ano)
        {
            try
            {
                // se os ids não forem preenchidos cria um novo ano/exercicio
                if (ano.Id == 0)
                {
                    var anoExercicio = new AnoAgricola();
                    new AnoAgricolaAdapter().Adapta(ano, anoExercicio);
                    Db.GetTable<AnoAgricola>().InsertOnSubmit(anoExercicio);
                    Db.SubmitChanges();
                    // The generated Id and TimeStamp are copied back after SubmitChanges, so the
                    // cached object matches the stored row.
                    ano.Id = anoExercicio.Id;
                    ano.TimeStamp = anoExercicio.TimeStamp;
                    cache.Atualiza(ano);
                }
                else
                {
                    // agora atualiza os valores baseado nas entidades existentes
                    var anoExercicio = Db.GetTable<AnoAgricola>().Cast<AnoAgricola>().FirstOrDefault(i => i.Id == ano.Id);
                    // An update of an id that no longer exists fails here without touching the
                    // cache.
                    if (anoExercicio == null) throw new Exception(string.Format("Ano {0} não encontrado!", ano.Id));
                    new AnoAgricolaAdapter().Adapta(ano, anoExercicio);
                    Db.SubmitChanges();
                    ano.TimeStamp = anoExercicio.TimeStamp;
                    cache.Atualiza(ano);
                }
            }
            catch(Exception ex)
            {
                // A database error whose message contains "_UK01" becomes a friendly
                // duplicate-year message. Any other error is rethrown unchanged.
                if (ex.Message.ToUpper().Contains("_UK01"))
                    throw new Exception("Ano já cadastrado!");
                throw;
            }
        }

        public void ExcluiAno(int idAnoAgricola)
        {
            try
            {
                var ano = Db.GetTable<AnoAgricola>().Cast<AnoAgricola>().FirstOrDefault(i => i.Id == idAnoAgricola);
                if (ano == null) throw new Exception(string.Format("Ano {0} não encontrado!", idAnoAgricola));
                Db.GetTable<AnoAgricola>().DeleteOnSubmit(ano);
                Db.SubmitChanges();
                // The entry is removed from the cache only after the delete has been submitted.
                cache.Exclui(idAnoAgricola);
            }
            catch (Exception ex)
            {
                // A message containing "_FK" is treated as the year still having dependent
                // history.
                if (ex.Message.ToUpper().Contains("_FK"))
                    throw new Exception("O ano possui histórico. Exclusão não permitida!");
                throw;
            }
        }

        private List<AnoAgricolaBO> listaAnos()
        {
            var entities = Db.GetTable<AnoAgricola>();
            // The projection derives Situacao from Ativo, giving "ATIVO" or "INATIVO".
            var anos = entities.Select(ano => new AnoAgricolaBO
            {
                Id = ano.Id,
                AnoInicial = ano.AnoInicial,
                AnoFinal = ano.AnoFinal,
                AnoFormatado = ano.AnoFormatado,
                Ativo = ano.Ativo,
                Situacao = ano.Ativo ? "ATIVO" : "INATIVO",
                TimeStamp = ano.TimeStamp
            });

            return anos.ToList();
        }
        private List<EncerramentoDeAnoExercicioDTO> montaEncerramentos(IQueryable<LancamentoContabil> queyBase)
        {
            // GroupJoin followed by DefaultIfEmpty works as a left outer join, so every company
            // appears. A company with no closing entry gets one "Não encerrado" row. A company
            // with two closing entries yields two "Encerrado" rows.
            var query = Db.Empresas.GroupJoin(queyBase, empresa => empresa.Id, 
                lancamento => lancamento.IdEmpresa, (empresa, lancamentos) => new
                {
                    empresa,
                    lancamentos
                })
                .SelectMany(h => h.lancamentos.DefaultIfEmpty(), (h, lancamento) => new EncerramentoDeAnoExercicioDTO
                {
                    IdEmpresa = h.empresa.Id,
                    NomeDaEmpresa = h.empresa.Nome,
                    Situacao = (lancamento == null) ? "Não encerrado" : "Encerrado"
                });
            return query.ToList();
        }
    }
}

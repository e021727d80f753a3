/*
 * Stores readings of the DORNEVO system with their exceptions, and lists, updates and deletes
 * those exceptions. Inclui submits twice. The first submit stores the reading so its Id can go
 * onto each exception, and the second stores the exceptions, whose generated Ids are copied back.
 * ListaLeiturasProxy counts the exceptions of each reading in the query, then fills the client
 * from ClienteFornecedorRepository with one call per distinct client. Both exception lists start
 * from QueryExcecoesProxy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.adapter;
using Domain.bo;
using Domain.entity;
using Domain.proxy;

namespace BusinessObjects.repository
{
    /// <summary>
    /// Readings of the DORNEVO system, one per client and run, with the exceptions (items that
    /// could not be imported) found in each.
    /// </summary>
    public class LeituraDORNEVORepository : RepositoryBase
    {
        /// <summary>
        /// Exceptions with the client of their reading.
        /// </summary>
        private IQueryable<ExcecaoDORNEVOProxy> QueryExcecoesProxy
        {
            get
            {
                // Inner join: an exception whose reading row is missing is left out.
                return from excecao in Db.GetTable<ExcecaoDORNEVOEntity>()
                       join leitura in Db.GetTable<LeituraDORNEVOEntity>() on excecao.IdLeitura equals leitura.Id
                       orderby leitura.IdCliente, excecao.IdLeitura, excecao.Numero
                       select new ExcecaoDORNEVOProxy
                       {
                           Id = excecao.Id,
                           IdLeitura = excecao.IdLeitura,
                           Numero = excecao.Numero,
                           Objeto = excecao.Objeto,
                           IdObjeto = excecao.IdObjeto,
                           Descricao = excecao.Descricao,
                           IdCliente = leitura.IdCliente
                       };
            }
        }

        /// <summary>
        /// Stores the reading and then its exceptions, which take its Id.
        /// </summary>
        public void Inclui(LeituraJMKBO leitura)
        {
            var adapter = new LeituraDORNEVOAdapter();

            var entity = new LeituraDORNEVOEntity();
            adapter.Adapta(leitura, entity);
            Db.GetTable<LeituraDORNEVOEntity>().InsertOnSubmit(entity);
            // The reading must be stored first so that its generated Id exists for the exceptions.
            Db.SubmitChanges();

            leitura.Id = entity.Id;

            var entities = new List<KeyValuePair<LeituraJMKBO.Excecao, ExcecaoDORNEVOEntity>>();

            foreach (var excecao in leitura.Excecoes)
            {
                // Set on the business object before Adapta copies it, so the entity receives the
                // reading's Id.
                excecao.IdLeitura = leitura.Id;

                var excecaoEntity = new ExcecaoDORNEVOEntity();
                adapter.Adapta(excecao, excecaoEntity);
                Db.GetTable<ExcecaoDORNEVOEntity>().InsertOnSubmit(excecaoEntity);
                entities.Add(new KeyValuePair<LeituraJMKBO.Excecao, ExcecaoDORNEVOEntity>(excecao, excecaoEntity));
            }

            Db.SubmitChanges();

            // Only the Ids are copied back to the exceptions; the reading's Id was already set.
            foreach (var par in entities)
                par.Key.Id = par.Value.Id;
        }

        /// <summary>
        /// Readings of the period (both dates inclusive, by day), newest first, with the number of
        /// exceptions of each and its client.
        /// </summary>
        public List<LeituraDORNEVOProxy> ListaLeiturasProxy(DateTime dataInicial, DateTime dataFinal)
        {
            var leituras = (from leitura in Db.GetTable<LeituraDORNEVOEntity>()
                            where leitura.DataEHora.Date >= dataInicial.Date && leitura.DataEHora.Date <= dataFinal.Date
                            orderby leitura.DataEHora descending
                            select new LeituraDORNEVOProxy
                            {
                                Id = leitura.Id,
                                DataEHora = leitura.DataEHora,
                                IdCliente = leitura.IdCliente,
                                NumeroDeOrdensDeServico = leitura.NumeroDeOrdensDeServico,
                                NumeroDeOrcamentos = leitura.NumeroDeOrcamentos,
                                NumeroDeTaxasDeManutencao = leitura.NumeroDeTaxasDeManutencao,
                                NumeroDeExcecoes = Db.GetTable<ExcecaoDORNEVOEntity>().Count(e => e.IdLeitura == leitura.Id)
                            }).ToList();

            // Cache for this call only, so several readings of one client cost a single lookup.
            var clientes = new Dictionary<int, ClienteFornecedorBO>();
            var repositorioDeClientes = new ClienteFornecedorRepository();

            foreach (var leitura in leituras)
            {
                if (!clientes.ContainsKey(leitura.IdCliente))
                    clientes[leitura.IdCliente] = repositorioDeClientes.ConsultaClienteFornecedor(leitura.IdCliente);

                leitura.Cliente = clientes[leitura.IdCliente];
            }

            return leituras;
        }

        public List<ExcecaoDORNEVOProxy> ListaExcecoesProxy()
        {
            return QueryExcecoesProxy.ToList();
        }

        public List<ExcecaoDORNEVOProxy> ListaExcecoesProxy(IEnumerable<int> idsExcecoes)
        {
            // Read into a list once before being used in the query's Contains.
            var ids = idsExcecoes.ToList();
            return QueryExcecoesProxy.Where(e => ids.Contains(e.Id)).ToList();
        }

        /// <summary>
        /// Writes the exceptions back to their stored rows.
        /// </summary>
        public void AtualizaExcecoes(IEnumerable<ExcecaoDORNEVOProxy> excecoes)
        {
            var ids = excecoes.Select(e => e.Id).ToList();
            // All rows are loaded in one query and keyed by Id for the lookups in the loop.
            var entities = Db.GetTable<ExcecaoDORNEVOEntity>().Where(e => ids.Contains(e.Id)).ToDictionary(e => e.Id);
            var adapter = new LeituraDORNEVOAdapter();

            foreach (var excecao in excecoes)
            {
                // The first missing Id stops the loop before SubmitChanges; exceptions already
                // copied stay changed in the data context but are not submitted by this call.
                if (!entities.ContainsKey(excecao.Id))
                    throw new Exception(String.Format("Exceção {0} não encontrada!", excecao.Id));

                adapter.Adapta(excecao, entities[excecao.Id]);
            }

            Db.SubmitChanges();
        }

        public void ExcluiExcecoes(IEnumerable<ExcecaoDORNEVOProxy> excecoes)
        {
            var ids = excecoes.Select(e => e.Id).ToList();
            // Ids with no stored row are skipped; only rows found are deleted.
            var entities = Db.GetTable<ExcecaoDORNEVOEntity>().Where(e => ids.Contains(e.Id)).ToList();

            Db.GetTable<ExcecaoDORNEVOEntity>().DeleteAllOnSubmit(entities);
            Db.SubmitChanges();
        }
    }
}

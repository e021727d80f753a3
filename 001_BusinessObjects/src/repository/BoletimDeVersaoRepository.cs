using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;

namespace BusinessObjects.repository
{
    /// <summary>
    /// Repositório de acesso a dados dos BoletimDeVersaoEntity
    /// </summary>
    public partial class BoletimDeVersaoRepository : RepositoryBase {
        /// <summary>
        /// Retorna a lista de boletins - ordenados por data 
        /// </summary>
        public List<BoletimDeVersao> ListaBoletins() {
            // Notes sharing a date are ordered by version.
            return (from boletim in Db.GetTable<BoletimDeVersaoEntity>()
                        .OrderBy(boletim => boletim.Data)
                        .ThenBy(boletim => boletim.Versao)
                    select new BoletimDeVersao {
                                                   Data = boletim.Data,
                                                   Id = boletim.Id,
                                                   Versao = boletim.Versao
                                               }
                   ).ToList();
        }

        /// <summary>
        /// Retorna os boletins já visualizados pelo usuário informado.
        /// </summary>
        /// <param name="idUsuario">Id do usuário</param> 
        /// <returns>Lista de boletins</returns>
        public List<BoletimDeVersao> ListaBoletinsVisualizados(int idUsuario) {
            // Putting the fixed idUsuario into the composite join key limits the join to that
            // user's views.
            return (from boletim in Db.GetTable<BoletimDeVersaoEntity>()
                    join visualizacao in Db.GetTable<VisualizacaoDeBoletimDeVersaoEntity>()
                    on new { IdBoletim = boletim.Id, IdUsuario = idUsuario } equals new { visualizacao.IdBoletim, visualizacao.IdUsuario }
                    orderby boletim.Data, boletim.Versao
                    select new BoletimDeVersao() {
                                                     Data = boletim.Data,
                                                     Id = boletim.Id,
                                                     Versao = boletim.Versao
                                                 }
                ).ToList();
        }

        /// <summary>
        /// Registra a visualização de boletins de versão
        /// </summary>
        /// <param name="idUsuario"> Id do usuario.</param>
        /// <param name="idsBoletins"> Id dos boletins.</param>
        public void RegistraVisualizacaoDeBoletins(int idUsuario, List<int> idsBoletins) {
            // Any failure, including a database error, is swallowed here, so the caller never
            // learns whether the views were recorded.
            try {
                // Views already stored for this user, keyed by note id. If the same note appears
                // twice among them, ToDictionary throws and nothing is recorded.
                var visualizacoes = ListaBoletinsVisualizados(idUsuario).ToDictionary(b => b.Id);

                VisualizacaoDeBoletimDeVersaoEntity _entity;
                foreach (var id in idsBoletins) {
                    // Only the stored views are checked, so an id repeated in idsBoletins queues
                    // one insert per occurrence.
                    if (!visualizacoes.ContainsKey(id)) {
                        _entity = new VisualizacaoDeBoletimDeVersaoEntity {IdUsuario = idUsuario, IdBoletim = id};
                        Db.GetTable<VisualizacaoDeBoletimDeVersaoEntity>().InsertOnSubmit(_entity);
                    }
                }
                // All queued inserts are sent in one SubmitChanges call. LINQ to SQL runs that
                // call in a single transaction, so a failure saves none of them.
                Db.SubmitChanges();
            } catch {
                // Não grava nada.
            }
        }
    }
}

/*
 * Lists the version bulletins a user has no viewing record for, by comparing them against that
 * user's viewing rows in the same query.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;

namespace BusinessObjects.repository {
    public partial class BoletimDeVersaoRepository {
        /// <summary>
        /// The bulletins the user has not viewed yet, oldest first.
        /// </summary>
        public List<BoletimDeVersao> ListaBoletinsNaoVisualizados(int idUsuario) {
            // Kept as an unexecuted query, so Contains becomes a NOT IN-style subquery in SQL
            // rather than a list fetched first.
            var idsVisualizados = Db.GetTable<VisualizacaoDeBoletimDeVersaoEntity>()
                .Where(visualizacao => visualizacao.IdUsuario == idUsuario)
                .Select(visualizacao => visualizacao.IdBoletim);

            // Bulletins on the same date are ordered by version.
            return (from boletim in Db.GetTable<BoletimDeVersaoEntity>()
                    where !idsVisualizados.Contains(boletim.Id)
                    orderby boletim.Data, boletim.Versao
                    select new BoletimDeVersao() {
                                                     Data = boletim.Data,
                                                     Id = boletim.Id,
                                                     Versao = boletim.Versao
                                                 }
                ).ToList();
        }
    }
}

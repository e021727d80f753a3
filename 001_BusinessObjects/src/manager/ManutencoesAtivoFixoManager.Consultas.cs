using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Domain.entity;

namespace BusinessObjects.manager {
    public partial class ManutencoesAtivoFixoManager {
        /// <summary>
        /// Maintenances whose reference date falls in the range, both ends included, most recent
        /// first; the line items are not loaded.
        /// </summary>
        public IEnumerable<ManutencaoAtivoFixo> Lista(DateTime dataInicial, DateTime dataFinal) {
            var db = dataContext.WorkingUnit.GetDb();
            var manutencoes = db.GetTable<ManutencaoAtivoFixo>()
                .Where(m => m.DataReferencia >= dataInicial.Date && m.DataReferencia <= dataFinal.Date)
                .OrderByDescending(m => m.DataReferencia).ThenByDescending(m => m.Id)
                .ToList();
            setTransientProperties(manutencoes);
            return manutencoes;
        }

        /// <summary>
        /// The maintenance with its names and line items; null when no maintenance has this id.
        /// </summary>
        public ManutencaoAtivoFixo Consulta(int idManutencao) {
            var db = dataContext.WorkingUnit.GetDb();
            var manutencao = db.GetTable<ManutencaoAtivoFixo>().SingleOrDefault(m => m.Id == idManutencao);
            if (manutencao == null)
                return null;
            setTransientProperties(new List<ManutencaoAtivoFixo> { manutencao });
            manutencao.Itens = new BindingList<ItemDeManutencaoAtivoFixo>(
                db.GetTable<ItemDeManutencaoAtivoFixo>().Where(item => item.IdManutencao == manutencao.Id).OrderBy(item => item.Id).ToList());
            return manutencao;
        }

        private void setTransientProperties(List<ManutencaoAtivoFixo> manutencoes) {
            var db = dataContext.WorkingUnit.GetDb();
            var idsItens = manutencoes.Select(m => m.IdItemDeImobilizado).Distinct().ToList();
            var idsUsuarios = manutencoes.Select(m => m.IdUsuario).Distinct().ToList();
            var itens = db.GetTable<ItemDeImobilizado>().Where(i => idsItens.Contains(i.Id)).ToList();
            var usuarios = db.GetTable<Usuario>().Where(u => idsUsuarios.Contains(u.Id)).ToList();
            foreach (var manutencao in manutencoes) {
                var item = itens.FirstOrDefault(i => i.Id == manutencao.IdItemDeImobilizado);
                var usuario = usuarios.FirstOrDefault(u => u.Id == manutencao.IdUsuario);
                // SetTransientProperties needs both; a missing one leaves the names empty.
                if (item != null && usuario != null)
                    manutencao.SetTransientProperties(item, null, usuario);
            }
        }
    }
}

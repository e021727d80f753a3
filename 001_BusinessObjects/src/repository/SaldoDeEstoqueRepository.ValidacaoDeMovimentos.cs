/*
 * Checks stock movements so that they do not leave a negative balance, and lists an item's
 * balances. ListaSaldosDoItem keeps only movements at locations the user has permission for and
 * sums them per location, item and lot up to a reference date. Valida skips every check when the
 * "ESTOQUE_NEGATIVO" parameter is "Sim". Otherwise it loads histories for the locations and items
 * involved and has each matching history validate the movement date. It then throws one exception
 * that carries every collected message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Domain.interfaces;
using Domain.bo;
using System.Data.Linq;

using Domain.entity;

namespace BusinessObjects.repository
{
    public partial class SaldoDeEstoqueRepository : RepositoryBase, ISaldoDeEstoqueRepository
    {        
        public List<SaldoDeEstoqueBO> ListaSaldosDoItem(int idItem, int idUsuario, DateTime dataReferencia)
        {
            // The user id is part of the join key, so a movement is kept only when a permission
            // row links this user to its location.
            var saldosPermitidos = from m in Db.GetTable<MovimentoDeEstoque>()
                                   join p in Db.GetTable<PermissaoDeLocalDeArmazenagem>()
                                   on new { IdUsuario = idUsuario, IdLocalDeArmazenagem = m.IdLocal }
                                   equals new { IdUsuario = p.IdUsuario, IdLocalDeArmazenagem = p.IdLocalDeArmazenagem }
                                   select new { m, p };

            var saldosDoItem = from h in saldosPermitidos
                               where h.m.IdItem == idItem && h.m.DataReferencia <= dataReferencia
                               group h.m by new { h.m.IdLocal, h.m.IdItem, h.m.NumeroDoLote} into g
                               select new SaldoDeEstoqueBO {
                                    IdLocal = g.Key.IdLocal,
                                    IdItem = g.Key.IdItem,
                                    NumeroDoLote = g.Key.NumeroDoLote,
                                    DataReferencia = g.Max(m => m.DataReferencia.Value),
                                    Quantidade = g.Sum(m => (m.Natureza == "ENTRADA") ? m.Quantidade : -m.Quantidade),
                                    Valor = g.Sum(m => (m.Natureza == "ENTRADA") ? m.Valor : -m.Valor)    
                               };

            return saldosDoItem.ToList();
        }

        public void Valida(IEnumerable<MovimentoDeEstoque> movimentos)
        {
            var param = new ParametroDeSistemaRepository().ConsultaParametro("ESTOQUE_NEGATIVO");
            // The value is trimmed and upper-cased before comparing, so " sim " also turns the
            // check off.
            bool okNeg = param.Valor.Trim().ToUpper() == "Sim".ToUpper();
            if (okNeg)
            {
                return;
            }
            
            var locaisEnvolvidos = movimentos.Select(m => m.IdLocal).Distinct().ToList();
            var itensEnvolvidos = movimentos.Select(m => m.IdItem).Distinct().ToList();
            
            var historicos = this.ListaHistoricos(locaisEnvolvidos, itensEnvolvidos);

            // Grouping by location, item, lot and date checks each distinct combination once, even
            // when several movements share it. Each movement needs a non-null DataReferencia here.
            var alvos = from m in movimentos
                        group m by new { m.IdLocal, m.IdItem, m.NumeroDoLote, DataReferencia = m.DataReferencia.Value } into g
                        select new { g.Key.IdLocal, g.Key.IdItem, g.Key.NumeroDoLote, g.Key.DataReferencia };

            var alvosList = alvos.ToList();

            StringBuilder errors = new StringBuilder();

            foreach (var alvo in alvosList)
            {
                try
                {
                    var key = new SaldoDeEstoqueBO.ChaveLocalItem(alvo.IdLocal, alvo.IdItem, alvo.NumeroDoLote);
                    // A combination with no loaded history is not checked at all.
                    if (!historicos.ContainsKey(key))
                    {
                        continue;
                    }

                    var historico = historicos[key];

                    historico.Valida(alvo.DataReferencia);
                }
                catch (Exception e)
                {       

                    // Errors are collected rather than thrown at once, so a single exception
                    // reports every failing combination, one message per line.
                    errors.AppendLine(e.Message);
                }
            }

            if (errors.Length == 0)
            {
                return;
            }

            throw new Exception(errors.ToString());
        }

        public void Valida(MovimentoDeEstoque movimento)
        {
            this.Valida(new List<MovimentoDeEstoque>() { movimento });
        }
    }
}

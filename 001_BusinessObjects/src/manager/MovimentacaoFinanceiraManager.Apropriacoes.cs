/*
 * Builds the appropriation breakdown of a financial movement from its accounting entry. It reads
 * the movement, finds its entry by origin and id, drops the leg on the current account's ledger
 * account, and describes each remaining leg with account, cost centre or business unit names. A
 * total row closes the list.
 */
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dao;
using BusinessObjects.dataContext;
using BusinessObjects.repository;
using Domain.dto;
using Domain.entity;

namespace BusinessObjects.manager
{
    public partial class MovimentacaoFinanceiraManager
    {
        /// <summary>
        /// How the movement's value was appropriated: the legs of its accounting entry other than
        /// the one on the current account's ledger account, each with its cost centre or business
        /// unit, then a total row. Empty when the movement has no entry.
        /// </summary>
        public List<MovimentacaoFinanceiraDTO.ApropriacaoDTO> GetApropriacoes(int idMovimentacao)
        {
            AppDataContext db = WorkingUnit.GetDb();
            var apropriacoes = new List<MovimentacaoFinanceiraDTO.ApropriacaoDTO>();

            var movimentacao = db.GetTable<MovimentacaoFinanceira>().SingleOrDefault(m => m.Id == idMovimentacao);
            // Without the movement, or below without its entry, the list comes back empty with no
            // total row.
            if (movimentacao == null)
                return apropriacoes;

            // The entry is found by the movement's origin together with its id.
            var lancamento = new LancamentoContabilDAO().Consulta(movimentacao.OrigemDoLancamento, movimentacao.Id);
            if (lancamento == null)
                return apropriacoes;

            // The ledger account of the movement's current account identifies the leg that is left
            // out.
            int? idContaDoBanco = new ContaCorrenteRepository().ConsultaConta(movimentacao.IdContaCorrente).IdContaContabil;

            var partidas = db.GetTable<PartidaContabil>()
                .Where(p => p.IdLancamento == lancamento.Id && p.IdContaContabil != idContaDoBanco)
                .OrderBy(p => p.Id).ToList();
            // Accounts, centres and units are read whole into dictionaries; a missing id gives a
            // null name.
            var contas = db.GetTable<ContaContabil>().ToDictionary(c => c.Id);
            var centros = db.GetTable<CentroDeCusto>().ToDictionary(c => c.Id);
            var unidades = db.GetTable<UnidadeDeNegocio>().ToDictionary(u => u.Id);

            foreach (var partida in partidas)
            {
                var conta = contas.ContainsKey(partida.IdContaContabil) ? contas[partida.IdContaContabil] : null;
                var apropriacao = new MovimentacaoFinanceiraDTO.ApropriacaoDTO
                {
                    IdApropriacao = partida.Id,
                    IdContaContabil = partida.IdContaContabil,
                    CodigoReduzido = conta == null ? (int?)null : conta.CodigoReduzido,
                    NomeDaConta = conta == null ? null : conta.Nome,
                    Valor = partida.Valor
                };
                // A cost centre takes precedence: a leg with both centre and unit shows the centre
                // only; with neither, both fields stay unset.
                if (partida.IdCentroDeCusto != null)
                {
                    apropriacao.IdUnidadeOuCentro = partida.IdCentroDeCusto;
                    apropriacao.NomeDaUnidadeOuCentro = centros.ContainsKey(partida.IdCentroDeCusto.Value) ? centros[partida.IdCentroDeCusto.Value].Nome : null;
                }
                else if (partida.IdUnidadeDeNegocio != null)
                {
                    apropriacao.IdUnidadeOuCentro = partida.IdUnidadeDeNegocio;
                    apropriacao.NomeDaUnidadeOuCentro = unidades.ContainsKey(partida.IdUnidadeDeNegocio.Value) ? unidades[partida.IdUnidadeDeNegocio.Value].Nome : null;
                }
                apropriacoes.Add(apropriacao);
            }

            // The total row is added even when no leg remains, then with value 0; for legs of 100
            // and 50 it holds 150.
            apropriacoes.Add(new MovimentacaoFinanceiraDTO.ApropriacaoDTO
            {
                NomeDaConta = "Total",
                Valor = apropriacoes.Sum(a => a.Valor),
                IsTotal = true
            });

            return apropriacoes;
        }
    }
}

/*
 * Builds the display view of one fuel fill. It loads the fill row, then runs a separate lookup for
 * each record the fill refers to and fills the matching caption fields. It then takes the cost
 * centre and debit account from the accounting entry behind the fill's stock movement. Every
 * lookup is its own query on the unit of work's context, and a reference that finds no row leaves
 * its name null instead of failing.
 */
using System.Linq;
using BusinessObjects.dao;
using BusinessObjects.dataContext;
using Domain.entity;

namespace BusinessObjects.manager
{
    public partial class AbastecimentoDeCombustivelManager
    {
        /// <summary>
        /// Loads the fill with its display names; the cost centre and debit account, which are not
        /// stored with the fill, come back from the debit entry of its stock outflow. Null when no
        /// fill has this id.
        /// </summary>
        public AbastecimentoDeCombustivel Consulta(int idAbastecimento)
        {
            AppDataContext db = WorkingUnit.GetDb();

            // SingleOrDefault throws when more than one row matches, and returns null when none
            // does.
            var abastecimento = db.GetTable<AbastecimentoDeCombustivel>().SingleOrDefault(a => a.Id == idAbastecimento);
            if (abastecimento == null)
                return null;

            var ano = db.GetTable<AnoAgricola>().SingleOrDefault(a => a.Id == abastecimento.IdAnoAgricola);
            abastecimento.CaptionDoAnoAgricola = ano == null ? null : ano.AnoFormatado;

            var local = db.GetTable<LocalDeArmazenagem>().SingleOrDefault(l => l.Id == abastecimento.IdLocalDeArmazenagem);
            abastecimento.NomeDoLocalDeArmazenagem = local == null ? null : local.Nome;

            var combustivel = db.GetTable<ItemDeEstoque>().SingleOrDefault(i => i.Id == abastecimento.IdItemDeEstoque);
            abastecimento.NomeDoItemDeEstoque = combustivel == null ? null : combustivel.Nome;

            // One vehicle lookup fills three fields: fleet code, description and work unit. When
            // no vehicle is found, all three stay null.
            var veiculo = db.GetTable<ItemDeImobilizado>().SingleOrDefault(i => i.Id == abastecimento.IdItemDeImobilizado);
            abastecimento.CodigoDeFrotaDoItemDeImobilizado = veiculo == null ? null : veiculo.CodigoDeFrota;
            abastecimento.NomeDoItemDeImobilizado = veiculo == null ? null : veiculo.Descricao;
            abastecimento.UnidadeDeTrabalho = veiculo == null ? null : veiculo.UnidadeDeTrabalho;

            var operacao = db.GetTable<OperacaoAgricola>().SingleOrDefault(o => o.Id == abastecimento.IdOperacao);
            abastecimento.NomeDaOperacao = operacao == null ? null : operacao.Nome;

            var operador = db.GetTable<Operador>().SingleOrDefault(o => o.Id == abastecimento.IdOperador);
            abastecimento.NomeDoOperador = operador == null ? null : operador.Nome;

            var fazenda = db.GetTable<Fazenda>().SingleOrDefault(f => f.Id == abastecimento.IdFazenda);
            abastecimento.NomeDaFazenda = fazenda == null ? null : fazenda.Nome;

            var usuario = db.GetTable<Usuario>().SingleOrDefault(u => u.Id == abastecimento.IdUsuario);
            abastecimento.NomeDoUsuario = usuario == null ? null : usuario.Nome;

            // The stock movement is matched by origin name and the fill's Id. SingleOrDefault
            // throws if the fill has more than one such movement. With no movement, the cost
            // centre and debit account stay unset.
            var movimento = db.GetTable<MovimentoDeEstoque>().Where(m => m.Origem == "AbastecimentoDeCombustivel" && m.IdOrigem == abastecimento.Id).SingleOrDefault();
            // Each of the following steps yields null when the step before found nothing, so the
            // chain stops quietly at the first missing record.
            var lancamento = movimento == null ? null : new LancamentoContabilDAO().Consulta(movimento.OrigemDoLancamento, movimento.Id);
            // FirstOrDefault takes the first DEBITO line the database returns for the entry. That
            // line's cost centre and account are shown as the fill's.
            var debito = lancamento == null ? null : db.GetTable<PartidaContabil>().FirstOrDefault(p => p.IdLancamento == lancamento.Id && p.Natureza == "DEBITO");
            if (debito != null)
            {
                // A debit line with no cost centre gives 0. The centre lookup below then leaves
                // the name null unless a centre has Id 0.
                abastecimento.IdCentroDeCusto = debito.IdCentroDeCusto ?? 0;
                abastecimento.IdContaDebito = debito.IdContaContabil;

                var centro = db.GetTable<CentroDeCusto>().SingleOrDefault(c => c.Id == abastecimento.IdCentroDeCusto);
                abastecimento.NomeDoCentroDeCusto = centro == null ? null : centro.Nome;

                var conta = db.GetTable<ContaContabil>().SingleOrDefault(c => c.Id == abastecimento.IdContaDebito);
                abastecimento.NomeDaContaDebito = conta == null ? null : conta.Nome;
            }

            return abastecimento;
        }
    }
}

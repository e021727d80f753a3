using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.dto;
using Domain.entity;

namespace BusinessObjects.repository
{
    public partial class LancamentoContabilRepository
    {
        /// <summary>
        /// The revenue entries (origin "NotaFiscalDeServicosReceita") of the service invoices billed
        /// in the receivable's invoice (fatura); none when the receivable has no invoice.
        /// </summary>
        public List<LancamentoContabilBO> ListaLancamentosDeContaAReceberVinculadasANotasFiscaisDeServicos(ContaAReceber titulo)
        {
            return listaLancamentosDosItensDaFatura(titulo, "NOTA FISCAL DE SERVIÇOS", "NotaFiscalDeServicosReceita");
        }

        /// <summary>
        /// The entries (origin "Recibo de Serviços") of the service receipts billed in the
        /// receivable's invoice.
        /// </summary>
        public List<LancamentoContabilBO> ListaLancamentosDeContaAReceberVinculadasARecibosDeServicos(ContaAReceber titulo)
        {
            return listaLancamentosDosItensDaFatura(titulo, "RECIBO DE SERVIÇOS", "Recibo de Serviços");
        }

        /// <summary>
        /// The entries (origin "NotaDeDebito") of the debit notes billed in the receivable's
        /// invoice.
        /// </summary>
        public List<LancamentoContabilBO> ListaLancamentosDeNotaDeDebito(ContaAReceber titulo)
        {
            return listaLancamentosDosItensDaFatura(titulo, "NOTA DE DÉBITO", "NotaDeDebito");
        }

        /// <summary>
        /// Debit and credit totals per income-statement account (DRE group other than NÃO SE APLICA) of the
        /// company in the year, leaving out the closing entry itself, by reduced code.
        /// </summary>
        public List<MovimentoContabilDTO> ListaMovimentosContabeisParaEncerramento(int idAnoExercicio, int idEmpresa)
        {
            var query = from partida in QueryViewPartida
                        where partida.LancamentoIdAnoAgricola == idAnoExercicio && partida.LancamentoIdEmpresa == idEmpresa
                              && partida.LancamentoOrigem != "EncerramentoDeExercicio"
                              && partida.ContaGrupoDoDRE != null && partida.ContaGrupoDoDRE != "" && partida.ContaGrupoDoDRE != "NÃO SE APLICA"
                        group partida by new { partida.PartidaIdContaContabil, partida.ContaCodigoReduzido, partida.ContaNome } into grupo
                        orderby grupo.Key.ContaCodigoReduzido
                        select new MovimentoContabilDTO
                        {
                            IdConta = grupo.Key.PartidaIdContaContabil,
                            CodigoReduzidoDaConta = grupo.Key.ContaCodigoReduzido,
                            NomeDaConta = grupo.Key.ContaNome,
                            ValorDebito = grupo.Sum(p => p.PartidaNatureza == "DEBITO" ? p.PartidaValor : 0),
                            ValorCredito = grupo.Sum(p => p.PartidaNatureza == "CREDITO" ? p.PartidaValor : 0)
                        };

            return query.ToList();
        }

        private List<LancamentoContabilBO> listaLancamentosDosItensDaFatura(ContaAReceber titulo, string tipoDeOrigemDoItem, string origemDoLancamento)
        {
            if (titulo.IdFatura == null)
                return new List<LancamentoContabilBO>();

            var idFatura = titulo.IdFatura.Value;
            var idsOrigens = Db.GetTable<ItemDeFaturaEntity>()
                .Where(item => item.IdFatura == idFatura && item.TipoDeOrigem == tipoDeOrigemDoItem)
                .Select(item => item.IdOrigem);

            var partidas = QueryViewPartida
                .Where(p => p.LancamentoOrigem == origemDoLancamento && idsOrigens.Contains(p.LancamentoIdOrigem))
                .OrderByDescending(p => p.PartidaNatureza)
                .ToLookup(p => p.LancamentoId);

            return new Domain.factory.LancamentoContabilFactory().Cria(partidas);
        }
    }
}

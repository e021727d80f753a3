/*
 * Builds accounting entries, each a header plus a list of debit and credit lines called partidas,
 * from several sources. A stored entity is copied into an editable BO; query rows grouped by entry
 * become one BO per group, where the header comes from the first row and each row becomes one
 * partida with derived flags and display names; a payroll becomes a BO whose cost-centre,
 * business-unit and counterpart fields are chosen per account; and an invoiceable item becomes a
 * balanced two-line entity that offsets advance billing. The class holds no state, and each call
 * builds new objects.
 */
namespace Domain.factory
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Domain.bo;
    using Domain.entity;
    using Domain.view;
    using System.ComponentModel;
    using Domain.dto;

    public partial class LancamentoContabilFactory
    {
        /// <summary>
        /// Maps field by field. The only conversion is on each partida, where the single Valor plus
        /// a Natureza string becomes two nullable columns.
        /// </summary>
        public LancamentoContabilBO Cria(LancamentoContabil lancamento)
        {
            LancamentoContabilBO bo = new LancamentoContabilBO();

            bo.DataReferencia = lancamento.DataReferencia;
            bo.Historico = lancamento.Historico;
            bo.Id = lancamento.Id;
            bo.IdAnoAgricola = lancamento.IdAnoAgricola;
            bo.IdEmpresa = lancamento.IdEmpresa;
            bo.IdOrigem = lancamento.IdOrigem;
            bo.IsPrevisao = lancamento.IsPrevisao;
            bo.IsTransferenciaDeSaldo = lancamento.IsTransferenciaDeSaldo;
            bo.NumeroDocumento = lancamento.NumeroDocumento;
            bo.Origem = lancamento.Origem;
            bo.TimeStamp = lancamento.TimeStamp;
            bo.Valor = lancamento.Valor;

            // A new list is made on each call, so the BO never holds partidas from an earlier
            // call, and an entity with no partidas gives an empty list.
            bo.Partidas = new BindingList<LancamentoContabilBO.Partida>();

            foreach (PartidaContabil partida in lancamento.Partidas)
            {
                LancamentoContabilBO.Partida partidaBO = new LancamentoContabilBO.Partida();
                partidaBO.CodigoReduzidoDaContaContabil = partida.CodigoReduzidoDaContaContabil;
                partidaBO.ExigeCentroDeCustos = partida.ExigeCentroDeCustos;
                partidaBO.ExigeUnidadeDeNegocios = partida.ExigeUnidadeDeNegocios;
                partidaBO.Historico = partida.Historico;
                partidaBO.Id = partida.Id;
                partidaBO.IdCentroDeCustos = partida.IdCentroDeCusto;
                partidaBO.IdClienteFornecedor = partida.IdClienteFornecedor;
                partidaBO.IdContaContabil = partida.IdContaContabil;
                partidaBO.IdLancamento = partida.IdLancamento;
                partidaBO.IdUnidadeDeNegocios = partida.IdUnidadeDeNegocio;
                partidaBO.IdVinculo = partida.IdVinculo;
                partidaBO.IsPrevisao = partida.IsPrevisao;
                partidaBO.Quantidade = partida.Quantidade;
                partidaBO.TimeStamp = partida.TimeStamp;
                partidaBO.TipoDeVinculo = partida.TipoDeVinculo;
                // The match is exact. For Natureza "CREDITO" and Valor 100, ValorCredito is 100
                // and ValorDebito is null; any other text, including another letter case, leaves
                // both columns null.
                partidaBO.ValorCredito = partida.Natureza == "CREDITO" ? (decimal?)partida.Valor : null;
                partidaBO.ValorDebito = partida.Natureza == "DEBITO" ? (decimal?)partida.Valor : null;

                bo.Partidas.Add(partidaBO);
            }

            return bo;
        }

        /// <summary>
        /// Returns one BO per key, in the order the lookup enumerates its groups; an empty lookup
        /// gives an empty list.
        /// </summary>
        public List<LancamentoContabilBO> Cria(ILookup<int, ViewPartidaContabil> grupos)
        {
            List<LancamentoContabilBO> boList = new List<LancamentoContabilBO>();
            foreach (var grupo in grupos)
            {
                // Each grouping is an IEnumerable<ViewPartidaContabil>, so this call goes to the
                // row-based overload below.
                LancamentoContabilBO bo = this.Cria(grupo);
                boList.Add(bo);
            }

            return boList;
        }

        /// <summary>
        /// All rows are expected to belong to one entry, because header fields are read only from
        /// the first row and the entry values on later rows are ignored.
        /// </summary>
        public LancamentoContabilBO Cria(IEnumerable<ViewPartidaContabil> rows)
        {
            LancamentoContabilBO bo = new LancamentoContabilBO();

            // First() throws InvalidOperationException when rows is empty, so callers must not
            // pass an empty group.
            ViewPartidaContabil row = rows.First();

            bo.Id = row.LancamentoId;
            bo.TimeStamp = row.LancamentoTimeStamp;
            bo.DataReferencia = row.LancamentoDataReferencia;
            bo.IdAnoAgricola = row.LancamentoIdAnoAgricola;
            bo.NomeDoAnoAgricola = row.AnoAgricolaAnoFormatado;
            bo.IdEmpresa = row.LancamentoIdEmpresa;
            bo.NomeDaEmpresa = row.EmpresaNome;

            bo.Historico = row.LancamentoHistorico;

            bo.NumeroDocumento = row.LancamentoNumeroDocumento;
            bo.Origem = row.LancamentoOrigem;
            bo.IdOrigem = row.LancamentoIdOrigem;

            bo.IsPrevisao = row.LancamentoIsPrevisao;
            bo.IsTransferenciaDeSaldo = row.LancamentoIsTransferenciaDeSaldo;

            bo.Valor = row.LancamentoValor;

            bo.Partidas = new BindingList<LancamentoContabilBO.Partida>();

            foreach (ViewPartidaContabil r in rows)
            {
                LancamentoContabilBO.Partida partidaBO = new LancamentoContabilBO.Partida();
                partidaBO.CodigoReduzidoDaContaContabil = r.ContaCodigoReduzido;
                // This flag is worked out from the account's groups rather than read from a stored
                // column. It is true for the variable or fixed cost budget groups, or for the DRE
                // group "DESPESAS", and each compare is an exact string match.
                partidaBO.ExigeCentroDeCustos = r.ContaGrupoDeOrcamentoAgricola == "CUSTOS VARIAVEIS"
                    || r.ContaGrupoDeOrcamentoAgricola == "CUSTOS FIXOS"
                    || r.ContaGrupoDoDRE == "DESPESAS";
                // The business unit is required for the cost and revenue DRE groups and for the
                // non-operating income and expense groups; any other group, or a null group, gives
                // false.
                partidaBO.ExigeUnidadeDeNegocios = r.ContaGrupoDoDRE == "CUSTOS"
                    || r.ContaGrupoDoDRE == "RECEITA BRUTA"
                    || r.ContaGrupoDoDRE == "RECEITA LÍQUIDA"
                    || r.ContaGrupoDoDRE == "DEDUÇÕES DA RECEITA BRUTA"
                    || r.ContaGrupoDoDRE == "RECEITAS NÃO OPERACIONAIS"
                    || r.ContaGrupoDoDRE == "DESPESAS NÃO OPERACIONAIS";
                partidaBO.Historico = r.PartidaHistorico;
                partidaBO.Id = r.PartidaId;
                partidaBO.IdCentroDeCustos = r.PartidaIdCentroDeCusto;
                partidaBO.IdClienteFornecedor = r.PartidaIdClienteFornecedor;
                partidaBO.IdContaContabil = r.PartidaIdContaContabil;
                // IdLancamento and IsPrevisao come from the entry columns of the row, so every
                // partida of a group gets the entry's forecast flag.
                partidaBO.IdLancamento = r.LancamentoId;
                partidaBO.IdUnidadeDeNegocios = r.PartidaIdUnidadeDeNegocio;
                partidaBO.IdVinculo = r.PartidaIdVinculo;
                partidaBO.IsPrevisao = r.LancamentoIsPrevisao;
                partidaBO.NomeDaContaContabil = string.Format("{0} - {1}", r.ContaCodigoReduzido, r.ContaNome);
                // The cost centre is preferred, then the business unit, then an empty string. If
                // CentroDeCustoNome is null, UnidadeDeNegocioNome is "X" and the unit id is 5, the
                // result is "5  - X", with two spaces before the dash, unlike the account and
                // client formats.
                partidaBO.NomeDaUnidadeOuCentro = r.CentroDeCustoNome == null ?
                    r.UnidadeDeNegocioNome == null ?
                    string.Empty :
                    string.Format("{0}  - {1}", r.PartidaIdUnidadeDeNegocio, r.UnidadeDeNegocioNome) :
                    string.Format("{0}  - {1}", r.PartidaIdCentroDeCusto, r.CentroDeCustoNome);
                partidaBO.NomeDoClienteFornecedor = r.CliforNome == null ?
                    string.Empty :
                    string.Format("{0} - {1}", r.PartidaIdClienteFornecedor, r.CliforNome);
                // When the contract number is null or blank, only the link id is shown; otherwise
                // the id and number are joined.
                partidaBO.NumeroDoContratoDeServicos = string.IsNullOrWhiteSpace(r.ContratoDeServicosNumero) ? r.PartidaIdVinculo.ToString() : string.Format("{0} - {1}", r.PartidaIdVinculo, r.ContratoDeServicosNumero);
                partidaBO.Quantidade = r.PartidaQuantidade;
                partidaBO.TimeStamp = r.PartidaTimeStamp;
                partidaBO.TipoDeVinculo = r.PartidaTipoDeVinculo;
                partidaBO.ValorCredito = r.PartidaNatureza == "CREDITO" ? (decimal?)r.PartidaValor : null;
                partidaBO.ValorDebito = r.PartidaNatureza == "DEBITO" ? (decimal?)r.PartidaValor : null;

                bo.Partidas.Add(partidaBO);
            }

            return bo;
        }

        /// <summary>
        /// Builds an unsaved BO from a payroll; no Id or TimeStamp is set on the header or on its
        /// partidas.
        /// </summary>
        public LancamentoContabilBO Cria(FolhaDePagamento folha, List<ContaContabilBO> contasContabeis, ContaContabilBO contaDeAdiantamentos)
        {
            // ToDictionary throws ArgumentException on a duplicate key, so two commitments on the
            // same account, or a repeated account id in contasContabeis, fail here before any
            // partida is built.
            Dictionary<int, FolhaDePagamento.Compromisso> compromissos = folha.Compromissos
                .ToDictionary(c => c.IdContaContabil);

            Dictionary<int, ContaContabilBO> contas = contasContabeis
                .ToDictionary(c => c.Id);

            LancamentoContabilBO bo = new LancamentoContabilBO();
            bo.DataReferencia = folha.DataDeLancamento;
            bo.Historico = folha.Historico;
            bo.IdAnoAgricola = folha.IdAnoAgricola;
            bo.IdEmpresa = folha.IdEmpresa;
            bo.IdOrigem = folha.Id;
            bo.Origem = "Folha Pgto";
            // The header value is the sum of the items' ValorDebito where present: debits of 300
            // and 200 plus a credit of 500 give 500. The partidas themselves are split using
            // Natureza and Valor instead.
            bo.Valor = folha.Itens.Where(i => i.ValorDebito.HasValue).Select(i => i.ValorDebito.Value).Sum();

            bo.Partidas = new BindingList<LancamentoContabilBO.Partida>();

            foreach (FolhaDePagamento.Item item in folha.Itens)
            {
                LancamentoContabilBO.Partida partidaBO = new LancamentoContabilBO.Partida();
                partidaBO.IdContaContabil = item.IdContaContabil;
                partidaBO.ValorDebito = item.Natureza == "DEBITO" ? (decimal?)item.Valor : null;
                partidaBO.ValorCredito = item.Natureza == "CREDITO" ? (decimal?)item.Valor : null;

                // An item whose account is missing from contasContabeis stops the whole build, and
                // the message shows the item's CodigoReduzido.
                if (!contas.ContainsKey(item.IdContaContabil))
                    throw new Exception(string.Format("Conta contábil {0} não cadastrada!", item.CodigoReduzido));

                ContaContabilBO contaContabilDoItem = contas[item.IdContaContabil];
                partidaBO.IdCentroDeCustos = contaContabilDoItem.ExigeCentroDeCustos ? (int?)folha.IdCentroDeCusto : null;
                // An account that requires a cost centre also gets the business unit, and one that
                // requires only the unit gets the unit alone.
                partidaBO.IdUnidadeDeNegocios = contaContabilDoItem.ExigeCentroDeCustos || contaContabilDoItem.ExigeUnidadeDeNegocios ? folha.IdUnidadeDeNegocio : null;

                // The counterpart is chosen in order: the supplier of a commitment on the same
                // account, then the employee when this is the advances account and an employee is
                // set, and otherwise 0.
                if (compromissos.ContainsKey(partidaBO.IdContaContabil))
                    partidaBO.IdClienteFornecedor = compromissos[partidaBO.IdContaContabil].IdFornecedor;
                else if (contaDeAdiantamentos != null && partidaBO.IdContaContabil == contaDeAdiantamentos.Id && folha.IdFuncionario.HasValue)
                    partidaBO.IdClienteFornecedor = folha.IdFuncionario;
                else
                    partidaBO.IdClienteFornecedor = 0;

                bo.Partidas.Add(partidaBO);
            }

            return bo;
        }

        /// <summary>
        /// Returns an entity, not a BO, that offsets advance billing: it debits idContaDebito
        /// against the payer and credits the item's revenue account.
        /// </summary>
        public LancamentoContabil Cria(Faturavel faturavel, int idAnoAgricola, int idContaDebito)
        {
            LancamentoContabil lancamento = new LancamentoContabil();
            // The reference date is the day of the call, not a date taken from the invoiceable
            // item.
            lancamento.DataReferencia = DateTime.Today;
            lancamento.Historico = "COMPENSAÇÃO DE FATURAMENTO ANTECIPADO DE SERVIÇOS";
            lancamento.IdAnoAgricola = idAnoAgricola;
            lancamento.IdEmpresa = faturavel.IdEmpresa;
            lancamento.IdOrigem = faturavel.Id;
            lancamento.Origem = "Compensação Fat. Antecipado";

            // Takes the smaller of the total and the advance balance. A total of 1000 with a
            // balance of 400 gives 400; a total of 300 with a balance of 400 gives 300.
            lancamento.Valor = faturavel.ValorTotal > faturavel.SaldoFaturamentoAntecipado ?
                faturavel.SaldoFaturamentoAntecipado :
                faturavel.ValorTotal;

            lancamento.Partidas = new List<PartidaContabil>();

            // The debit line carries the payer as counterpart but no cost centre or business unit.
            PartidaContabil partidaDebito = new PartidaContabil();
            partidaDebito.IdContaContabil = idContaDebito;
            partidaDebito.Natureza = "DEBITO";
            partidaDebito.Valor = lancamento.Valor;
            partidaDebito.IdClienteFornecedor = faturavel.IdSacado;

            lancamento.Partidas.Add(partidaDebito);

            // The credit uses the same value as the debit, so the two lines balance; it carries
            // the business unit but no counterpart.
            PartidaContabil partidaCredito = new PartidaContabil();
            partidaCredito.IdContaContabil = faturavel.IdContaDeReceita;
            partidaCredito.IdUnidadeDeNegocio = faturavel.IdUnidadeDeNegocio;
            partidaCredito.Natureza = "CREDITO";
            partidaCredito.Valor = lancamento.Valor;

            lancamento.Partidas.Add(partidaCredito);

            return lancamento;
        }
    }
}

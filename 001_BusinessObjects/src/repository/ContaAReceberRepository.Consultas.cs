/*
 * Two queries over receivables: a count of overdue titles, and a filtered listing shaped as
 * proxies for display in a list. The listing leaves all filtering to ContaAReceberDAO.Lista and
 * only maps each returned row. In doing so it turns the exchange situation name into a
 * SituacaoDeCambio object and gathers the client fields into a nested proxy.
 */
using System;
using System.Linq;

namespace BusinessObjects.repository
{
    public partial class ContaAReceberRepository
    {
        /// <summary>
        /// Titles (not forecasts) due before today whose principal is not fully received.
        /// </summary>
        public int ConsultaQuantidadeDeTitulosVencidos()
        {
            // Only principal is compared, so a title counts while its principal received is below
            // its principal. Strict < Today leaves out titles due today.
            return Db.ContasAReceber
                .Where(contaAReceber => contaAReceber.Tipo == "Titulo" && contaAReceber.DataVencimento < DateTime.Today
                                        && contaAReceber.ValorPrincipalRecebido < contaAReceber.ValorPrincipal)
                .Count();
        }
        /// <summary>
        /// The receivables chosen by the filter (ContaAReceberDAO.Lista) as list rows. The
        /// exchange situation comes from the name the DAO filled, and the client carries its name
        /// only.
        /// </summary>
        public System.Collections.Generic.List<Domain.proxy.ContaAReceberProxy> ListaContasAReceberProxy(Domain.dto.FiltroContasAReceberDTO filtro)
        {
            var contas = new dao.ContaAReceberDAO().Lista(filtro);
            return contas.Select(c =>
            {
                // An empty or null name falls back to the situation with id 1; otherwise the
                // situation is looked up by its name.
                var situacao = string.IsNullOrEmpty(c.NomeDaSituacaoDoCambio) ? Domain.vo.SituacaoDeCambio.Situacao(1) : Domain.vo.SituacaoDeCambio.Situacao(c.NomeDaSituacaoDoCambio);

                return new Domain.proxy.ContaAReceberProxy
                {
                    Id = c.Id,
                    IdEmpresa = c.IdEmpresa,
                    IdCliente = c.IdCliente,
                    IdFatura = c.IdFatura,
                    IdMoeda = c.IdMoeda,
                    IdSituacaoDoCambio = situacao == null ? 1 : situacao.Id,
                    IdUnidadeDeNegocio = c.IdUnidadeDeNegocio,
                    DataVencimento = c.DataVencimento,
                    DataEmissao = c.DataEmissao,
                    DataDoUltimoRecebimento = c.DataDoUltimoRecebimento,
                    Tipo = c.Tipo,
                    NumeroDocumento = c.NumeroDocumento,
                    NumeroParcela = c.NumeroParcela,
                    NossoNumero = c.NossoNumero,
                    NumerosDosContratos = c.NumerosDosContratos,
                    NumeroDaLiquidacao = c.NumeroDaLiquidacao,
                    NumeroDaDotacao = c.NumeroDaDotacao,
                    NomeDaUnidadeDeNegocio = c.NomeDaUnidadeDeNegocio,
                    Cliente = new Domain.proxy.ClienteFornecedorProxy { Id = c.IdCliente, Nome = c.NomeDoCliente, NomeFantasia = c.NomeFantasiaDoCliente, Email = c.EmailDoCliente },
                    ValorTotalEmMoedaEstrangeira = c.ValorTotalEmMoedaEstrangeira,
                    Valor = c.Valor,
                    ValorPrincipal = c.ValorPrincipal,
                    ValorRecebido = c.ValorRecebido,
                    ValorPrincipalRecebido = c.ValorPrincipalRecebido,
                    SaldoAReceber = c.SaldoAReceber,
                    SaldoDeAdiantamentos = c.SaldoDeAdiantamentos,
                    SituacaoDoCambio = situacao
                };
            }).ToList();
        }
    }
}

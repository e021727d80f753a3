/*
 * Builds an AutorizacaoDePagamentoDeServicosBO from one of three source lists: outgoing freights,
 * purchase freights or service payments. Each overload dates the authorization today and takes the
 * company and supplier from the first item. It sums the items' amounts into ValorAutorizado,
 * records their ids as IdsOrigens and creates a single installment, due today, for the whole
 * amount. The overloads differ in the service-type label, in which amount field they sum and in
 * whether the company name comes from the caller or from the data.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.bo;

namespace Domain.factory
{
    public class AutorizacaoDePagamentoDeServicosFactory
    {
        public AutorizacaoDePagamentoDeServicosBO CriaAutorizacao(IEnumerable<dto.FretesDeSaidaDTO.Item> fretes, string nomeDaEmpresa, string formaDeCobranca)
        {
            var autorizacao = new AutorizacaoDePagamentoDeServicosBO();
            autorizacao.Data = System.DateTime.Today;
            // An empty sequence makes First throw InvalidOperationException; company and supplier
            // come from the first item only, and the other items are not compared with it.
            autorizacao.IdEmpresa = fretes.First().IdEmpresa;
            autorizacao.IdFornecedor = fretes.First().IdTransportadora;
            autorizacao.NomeDaEmpresa = nomeDaEmpresa;
            autorizacao.NomeDoFornecedor = fretes.First().NomeDaTransportadora;
            autorizacao.TipoDeServico = "Frete de Grãos";
            // Example: two freights with net values of 1500.00 and 500.00 give 2000.00, which
            // becomes the sole parcel's Valor below.
            autorizacao.ValorAutorizado = fretes.Select(romaneio => romaneio.ValorLiquidoFrete).Sum();
            autorizacao.IdsOrigens = fretes.Select(n => n.Id).ToList();
            // NumeroDeParcelas is fixed at 1 to match the one parcel added below; changing one
            // without the other would make them disagree.
            autorizacao.NumeroDeParcelas = 1;
            autorizacao.FormaDeCobranca = formaDeCobranca;
            autorizacao.Parcelas = new List<AutorizacaoDePagamentoDeServicosBO.Parcela>();
            autorizacao.Parcelas.Add(new AutorizacaoDePagamentoDeServicosBO.Parcela
                                                                                   {
                                                                                       NumeroParcela = 1,
                                                                                       DataVencimento = System.DateTime.Today,
                                                                                       Valor = autorizacao.ValorAutorizado
                                                                                   });

            return autorizacao;

        }

        public AutorizacaoDePagamentoDeServicosBO CriaAutorizacao(IEnumerable<dto.FretesDeComprasDTO.Item> fretes, string formaDeCobranca)
        {
            var autorizacao = new AutorizacaoDePagamentoDeServicosBO();
            autorizacao.Data = System.DateTime.Today;
            autorizacao.IdEmpresa = fretes.First().IdEmpresa;
            autorizacao.IdFornecedor = fretes.First().IdTransportadora;
            // Unlike the other overloads, this one reads the company name from the first purchase
            // freight instead of taking it as a parameter.
            autorizacao.NomeDaEmpresa = fretes.First().NomeDaEmpresa;
            autorizacao.NomeDoFornecedor = fretes.First().NomeDaTransportadora;
            autorizacao.TipoDeServico = "Frete de Compra";
            // This overload sums ValorTotalLiquido, where the outgoing-freight overload sums
            // ValorLiquidoFrete.
            autorizacao.ValorAutorizado = fretes.Sum(f => f.ValorTotalLiquido);
            autorizacao.IdsOrigens = fretes.Select(f => f.Id).ToList();
            autorizacao.NumeroDeParcelas = 1;
            autorizacao.FormaDeCobranca = formaDeCobranca;
            autorizacao.Parcelas = new List<AutorizacaoDePagamentoDeServicosBO.Parcela>();
            autorizacao.Parcelas.Add(new AutorizacaoDePagamentoDeServicosBO.Parcela
            {
                NumeroParcela = 1,
                DataVencimento = System.DateTime.Today,
                Valor = autorizacao.ValorAutorizado
            });

            return autorizacao;
        }

        public AutorizacaoDePagamentoDeServicosBO CriaAutorizacao(IEnumerable<view.View_PagamentoDeServicos> pagamentos, string nomeDaEmpresa, string formaDeCobranca)
        {
            var autorizacao = new AutorizacaoDePagamentoDeServicosBO();
            autorizacao.Data = System.DateTime.Today;
            autorizacao.IdEmpresa = pagamentos.First().IdEmpresa;
            autorizacao.IdFornecedor = pagamentos.First().IdFornecedor;
            autorizacao.NomeDaEmpresa = nomeDaEmpresa;
            autorizacao.NomeDoFornecedor = pagamentos.First().NomeFornecedor;
            autorizacao.TipoDeServico = "Mecanização Agrícola";
            autorizacao.ValorAutorizado = pagamentos.Sum(p => p.Total);
            // IdsOrigens holds IdOrdemDeServico values, and a duplicate stays in the list if
            // several rows share an order.
            autorizacao.IdsOrigens = pagamentos.Select(p => p.IdOrdemDeServico).ToList();
            autorizacao.NumeroDeParcelas = 1;
            autorizacao.FormaDeCobranca = formaDeCobranca;
            autorizacao.Parcelas = new List<AutorizacaoDePagamentoDeServicosBO.Parcela>();
            // The parcel's Valor is read after ValorAutorizado is set, so it always equals the
            // summed total.
            autorizacao.Parcelas.Add(new AutorizacaoDePagamentoDeServicosBO.Parcela
                                                                                   {
                                                                                       NumeroParcela = 1,
                                                                                       DataVencimento = System.DateTime.Today,
                                                                                       Valor = autorizacao.ValorAutorizado
                                                                                   });

            return autorizacao;
        }
    }
}

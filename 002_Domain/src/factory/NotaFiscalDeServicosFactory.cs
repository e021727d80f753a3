/*
 * Maps billable items (Faturavel) into the parts of a service invoice: line items, reimbursement
 * items, an administration fee item, revenue entries and tax rows. The template overload of
 * CriaDiscriminacaoDosServicos first checks that the selected billables fit the placeholders the
 * template contains. If they do not, it throws an Exception carrying a user-facing message.
 * Otherwise it computes totals and joined lists and replaces each bracketed placeholder. MontaUrl
 * appends document, number and verification-code query parameters to a configured base address. No
 * state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENRAVO.Infra.TypeExtension;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using static Domain.entity.NotaFiscalDeServicos;
using Domain.service;

namespace Domain.factory
{
    public class NotaFiscalDeServicosFactory
    {
        public ItemDeNotaFiscalDeServicosEntity CriaItem(Faturavel faturavel)
        {
            return new ItemDeNotaFiscalDeServicosEntity
            {
                IdServico = faturavel.IdServico == 0 ? (int?)null : faturavel.IdServico,
                Valor = faturavel.ValorTotalAjustado,
                Quantidade = faturavel.Quantidade,
                UnidadeDeMedida = faturavel.UnidadeDeMedida,
                ValorUnitario = faturavel.ValorUnitario,
                IdFaturavel = faturavel.Id,
                IdContrato = faturavel.IdContrato == 0 ? (int?)null : faturavel.IdContrato,
                Descricao = faturavel.Descricao
            };
        }

        public ItemDeNotaFiscalDeServicosEntity CriaItemDeReembolso(Faturavel faturavel)
        {
            return new ItemDeNotaFiscalDeServicosEntity
            {
                IdServico = faturavel.IdServico == 0 ? (int?)null : faturavel.IdServico,
                Valor = faturavel.ValorNFsFornecedores - faturavel.ValorRetencoes,
                IdFaturavel = faturavel.Id,
                IdContrato = faturavel.IdContrato == 0 ? (int?)null : faturavel.IdContrato,
                Descricao = faturavel.Descricao
            };
        }

        public ItemDeNotaFiscalDeServicosEntity CriaItemDaTaxaDeAdministracao(ClienteFornecedorBO cliente, IEnumerable<Faturavel> faturaveis)
        {
            return new ItemDeNotaFiscalDeServicosEntity
            {
                Valor = decimal.Round(faturaveis.Sum(f => f.ValorTotal) * (cliente.TaxaDeAdministracao / 100), 2),
                Descricao = "Taxa de administração"
            };   
        }

        public Receita CriaReceita(Faturavel faturavel, ContaContabilDTO contaContabil, UnidadeDeNegocioBO unidadeDeNegocio)
        {
            return new Receita
                {
                    IdContaContabil = contaContabil == null ? 0 : contaContabil.Id,
                    NomeDaContaContabil = contaContabil == null ? string.Empty : string.Format("{0} - {1}", contaContabil.CodigoReduzido, contaContabil.Nome),
                    IdUnidadeDeNegocio = unidadeDeNegocio == null ? 0 : unidadeDeNegocio.Id,
                    NomeDaUnidadeDeNegocio = unidadeDeNegocio == null ? string.Empty : string.Format("{0} - {1}", unidadeDeNegocio.Id, unidadeDeNegocio.Nome),
                    IdContrato = faturavel.IdContrato == 0 ? (int?)null : faturavel.IdContrato,
                    NumeroDoContrato = faturavel.NumeroDoContrato,
                    Valor = faturavel.ValorTotalAjustado
                };
        }

        public ImpostoSobreNotaFiscal CriaImposto(Imposto imposto)
        {
            return new ImpostoSobreNotaFiscal
            {
                TipoDeNota = "Serviços",
                IdImposto = imposto.Id,
                NomeDoImposto = imposto.Nome,
                Aliquota = imposto.Aliquota,
                PercentagemRetencao = imposto.Retencao,
                ValorMinimoRetencao = imposto.ValorMinimoRetencao,
                AliquotaFormacaoDePreco = imposto.AliquotaFormacaoDePreco
            };
        }

        /// <summary>
        /// Writes one line per item and puts quantity and unit before the description when the
        /// quantity is positive. The "0.##" format keeps at most two decimals, so 3.00 prints as
        /// "3" and 2.5 with unit "h" and description "Consultoria" gives "2.5 h Consultoria"
        /// (separator per culture). A null list returns an empty string.
        /// </summary>
        public string CriaDiscriminacaoDosServicos(IEnumerable<ItemDeNotaFiscalDeServicosEntity> itens)
        {
            if (itens == null)
                return string.Empty;

            var discriminacao = new System.Text.StringBuilder();

            foreach (var item in itens)
            {
                if (item.Quantidade > 0)
                {
                    var quantidade = item.Quantidade.ToString("0.##");
                    var unidadeDeMedida = item.UnidadeDeMedida ?? string.Empty;
                    discriminacao.Append(string.Format("{0} {1} ", quantidade, unidadeDeMedida));
                }
                discriminacao.AppendLine(item.Descricao);
            }

            return discriminacao.ToString();
        }

        /// <summary>
        /// Every validation runs before any text is built, so a failing template check throws
        /// without producing a partial description.
        /// </summary>
        public string CriaDiscriminacaoDosServicos(NotaFiscalDeServicos nota, ClienteFornecedorBO cliente, IEnumerable<Faturavel> faturaveis, ModeloDeDocumento modelo)
        {
            // At least one billable is required, because later placeholders are filled from
            // First().
            if (faturaveis == null || !faturaveis.Any())
                throw new System.Exception("Nenhum serviço a faturar selecionado!");

            // A template that shows the fee percentage needs a nonzero rate on the client record.
            if (modelo.Texto.Contains("[Percentagem Taxa De Administracao]") || modelo.Texto.Contains("[Percentagem Taxa De Administracao]"))
                if (cliente.TaxaDeAdministracao == 0)
                    throw new System.Exception(string.Format("O modelo {0} requer que a taxa de administração seja previamente informada no cadastro do cliente!", modelo.Nome));

            // The department placeholder is filled from the first billable only. Every billable
            // must therefore have a department, and all must share the same one.
            if (modelo.Texto.Contains("[Nome do Departamento]"))
            {
                var algumFaturavelNaoPossuiDepartamento = faturaveis.Where(f => string.IsNullOrEmpty(f.NomeDoDepartamento)).Any();
                if (algumFaturavelNaoPossuiDepartamento)
                    throw new System.Exception(string.Format("Para utilização do modelo {0} selecione apenas serviços a faturar relacionados a departamentos!", modelo.Nome));

                int qtdDepartamentos = faturaveis.Select(f => f.NomeDoDepartamento).Distinct().Count();
                if (qtdDepartamentos > 1)
                    throw new System.Exception(string.Format("Para utilização do modelo {0} selecione serviços a faturar de apenas um departamento!", modelo.Nome));
            }

            // Same rule as for departments: all billables must name one common unit.
            if (modelo.Texto.Contains("[Nome da Unidade]"))
            {
                var algumFaturavelNaoPossuiUnidade = faturaveis.Where(f => string.IsNullOrEmpty(f.NomeDaUnidade)).Any();
                if (algumFaturavelNaoPossuiUnidade)
                    throw new System.Exception(string.Format("Para utilização do modelo {0} selecione apenas serviços a faturar relacionados a unidades!", modelo.Nome));

                int qtdUnidades = faturaveis.Select(f => f.NomeDaUnidade).Distinct().Count();
                if (qtdUnidades > 1)
                    throw new System.Exception(string.Format("Para utilização do modelo {0} selecione serviços a faturar de apenas uma unidade!", modelo.Nome));
            }
            
            // Same rule again: all billables must name one common cost centre.
            if (modelo.Texto.Contains("[Nome do Centro de Custos]"))
            {
                var algumFaturavelNaoPossuiCentroDeCustos = faturaveis.Where(f => string.IsNullOrEmpty(f.NomeDoCentroDeCustos)).Any();
                if (algumFaturavelNaoPossuiCentroDeCustos)
                    throw new System.Exception(string.Format("Para utilização do modelo {0} selecione apenas serviços a faturar relacionados a centros de custos!", modelo.Nome));
 
                int qtdCentroDeCustos = faturaveis.Select(f => f.NomeDoCentroDeCustos).Distinct().Count();
                if (qtdCentroDeCustos > 1)
                    throw new System.Exception(string.Format("Para utilização do modelo {0} selecione serviços a faturar de apenas um centro de custos!", modelo.Nome));

            }


            // Distinct origin ids are passed to FromList with " / " as separator, to fill the
            // service order numbers placeholder.
            var os = faturaveis.Select(f => f.IdOrigem.ToString()).Distinct().ToList();
            var listaNumeroDasOSs = os.ToList<string>().FromList<string>(" / ");

            // Plates are collected only from billables that have one, without duplicates, and
            // passed to FromList with ", " as separator.
            var veiculos = faturaveis.Where(f => !string.IsNullOrEmpty(f.PlacaOuIdentificacao)).Select(f => f.PlacaOuIdentificacao).Distinct().ToList();
            var listaDePlacas = veiculos.ToList<string>().FromList<string>(", ");

            var numeroDasDotacoesOrcamentarias = string.Empty;
            // Allocation numbers are checked and collected only when the template uses them.
            // Otherwise an empty string is kept, and replacing an absent placeholder changes
            // nothing.
            if (modelo.Texto.Contains("[Números das Dotações Orçamentárias]"))
            {
                var algumFaturavelNaoPossuiNumeroDaDotacao = faturaveis.Where(f => string.IsNullOrEmpty(f.NumeroDaDotacao)).Any();
                if (algumFaturavelNaoPossuiNumeroDaDotacao)
                    throw new System.Exception(string.Format("Para utilização do modelo {0} selecione apenas serviços a faturar que possuam o número da respectiva dotação orçamentária!", modelo.Nome));

                var dotacoes = faturaveis.Select(f => f.NumeroDaDotacao).Distinct().ToList();
                numeroDasDotacoesOrcamentarias = dotacoes.ToList<string>().FromList<string>(" / ");
            }

            var numeroDasNotasDeEmpenho = string.Empty;
            // Commitment note numbers follow the same rule: all must be present, distinct values
            // are listed with " / ".
            if (modelo.Texto.Contains("[Números das Notas de Empenho]"))
            {
                var algumFaturavelNaoPossuiNumeroDaNotaDeEmpenho = faturaveis.Where(f => string.IsNullOrEmpty(f.NumeroDaNotaDeEmpenho)).Any();
                if (algumFaturavelNaoPossuiNumeroDaNotaDeEmpenho)
                    throw new System.Exception(string.Format("Para utilização do modelo {0} selecione apenas serviços a faturar que possuam o número da respectiva nota de empenho!", modelo.Nome));

                var empenhos = faturaveis.Select(f => f.NumeroDaNotaDeEmpenho).Distinct().ToList();
                numeroDasNotasDeEmpenho = empenhos.ToList<string>().FromList<string>(" / ");
            }

            var valorTotalDosFaturaveis = faturaveis.Select(f => f.ValorTotal).Sum();
            // Billables with no parts or services value are skipped, so a null adds nothing to
            // these sums.
            var valorTotalDasPecas = faturaveis.Where(f => f.ValorMateriais != null).Select(f => f.ValorMateriais.Value).Sum();
            var valorTotalDosServicos = faturaveis.Where(f => f.ValorServicos != null).Select(f => f.ValorServicos.Value).Sum();
            var valorTotalDasPecasOsServicos = valorTotalDasPecas + valorTotalDosServicos;
            // The vehicle count is the summed Quantidade of billables whose Origem is exactly
            // "Taxa de administração".
            var quantidadeDeVeiculos = faturaveis.Where(f => f.Origem == "Taxa de administração").Select(f => f.Quantidade).Sum();
            // This fee is computed on parts plus services, not on ValorTotal as in
            // CriaItemDaTaxaDeAdministracao. With parts 600.00, services 400.00 and a rate giving
            // 5 %, it comes to 50.00.
            var valorTotalDaTaxaDeAdministracao = decimal.Round(valorTotalDasPecasOsServicos * (cliente.TaxaDeAdministracao / 100), 2);

            // Bare "\n" line breaks in the template become the platform newline before
            // placeholders are replaced.
            var discriminacao = modelo.Texto.Replace("\n", Environment.NewLine);

            discriminacao = discriminacao.Replace("[Nome do Sacado]", nota.NomeDoCliente);
            // "#,##0.00" gives digit grouping and two decimals under the current culture, e.g.
            // 12345.6 prints as 12,345.60 with English separators.
            discriminacao = discriminacao.Replace("[Valor Total]", valorTotalDosFaturaveis.ToString("#,##0.00"));
            discriminacao = discriminacao.Replace("[Valor Total das Peças]", valorTotalDasPecas.ToString("#,##0.00"));
            discriminacao = discriminacao.Replace("[Valor Total dos Servicos]", valorTotalDosServicos.ToString("#,##0.00"));
            discriminacao = discriminacao.Replace("[Valor Total dos Servicos]", nota.NomeDoCliente);

            discriminacao = discriminacao.Replace("[Percentagem Taxa De Administracao]", cliente.TaxaDeAdministracao.ToString("##0.00"));
            discriminacao = discriminacao.Replace("[Valor Taxa De Administracao]", valorTotalDaTaxaDeAdministracao.ToString("#,##0.00"));

            // These replacements use the first billable. The checks above guarantee that this
            // value is shared only when the template contains the placeholder; when it does not,
            // Replace has nothing to change.
            discriminacao = discriminacao.Replace("[Nome do Departamento]", faturaveis.First().NomeDoDepartamento);
            discriminacao = discriminacao.Replace("[Nome da Unidade]", faturaveis.First().NomeDaUnidade);
            discriminacao = discriminacao.Replace("[Nome do Centro de Custos]", faturaveis.First().NomeDoCentroDeCustos);
            discriminacao = discriminacao.Replace("[Números das Ordens de Serviços]", listaNumeroDasOSs);
            discriminacao = discriminacao.Replace("[Números das Dotações Orçamentárias]", numeroDasDotacoesOrcamentarias);
            discriminacao = discriminacao.Replace("[Números das Notas de Empenho]", numeroDasNotasDeEmpenho);
            // "#,##0" prints the summed quantity with no decimals.
            discriminacao = discriminacao.Replace("[Número de Veículos]", quantidadeDeVeiculos.ToString("#,##0"));
            discriminacao = discriminacao.Replace("[Placas dos Veículos]", listaDePlacas);
            
            return discriminacao;
        }

        /// <summary>
        /// An empty base address throws. Otherwise the result is base?doc=&lt;emitter
        /// CNPJ&gt;&amp;num=&lt;invoice number&gt;&amp;cod=&lt;verification code&gt;.
        /// </summary>
        public string MontaUrl(string urlBase, string cnpjDoEmitente, int numeroDaNota, string codigoDeVerificacao)
        {
            if (string.IsNullOrEmpty(urlBase))
                throw new System.Exception("Endereço de visualização não parametrizado!");

            urlBase = urlBase + "?doc={0}&num={1}&cod={2}";

            return string.Format(urlBase, cnpjDoEmitente, numeroDaNota, codigoDeVerificacao);
        }

        /// <summary>
        /// Same address as the overload above, with the number and code taken from the returned
        /// DTO.
        /// </summary>
        public string MontaUrl(string urlBase, string cnpjDoEmitente, RetornoClienteJMKDTO retorno)
        {
            if (string.IsNullOrEmpty(urlBase))
                throw new System.Exception("Endereço de visualização não parametrizado!");

            urlBase = urlBase + "?doc={0}&num={1}&cod={2}";

            return string.Format(urlBase, cnpjDoEmitente, retorno.NumeroNotaFiscal, retorno.CodigoDeVerificacao);
        }


    }
}

/*
 * Builds a bank payment remittance from a payment authorization. CriaRemessa first validates the
 * company and the items, then fills the file header from the company and current account. It
 * splits the items into at most two batches: titles payable at the account's own bank (payment
 * form 30) and titles at other banks (form 31). criaLoteDeTitulos builds each batch's header, one
 * "J" segment detail per title and a trailer with counts and totals. The file trailer then sums
 * the batch record counts.
 */
using System.Collections.Generic;
using Domain.bo;
using RENRAVO.Infra.TypeExtension;
using System;
using System.Linq;
using Item = Domain.bo.AutorizacaoDePagamentoBO.Item;

namespace Domain.factory
{
    public class RemessaDePagamentosFactory
    {
        public RemessaDePagamentosBO CriaRemessa(int versaoDoLayout, EmpresaBO empresa, ContaCorrenteBO contaCorrente, AutorizacaoDePagamentoBO autorizacao)
        {
            // Must be checked first, because criaLoteDeTitulos reads several address fields
            // without checking for null.
            if (empresa.EnderecoDaSede == null)
                throw new Exception("Endereço da sede da empresa pagadora não cadastrado!");

            // Every item must use one of these two collection forms; the comparison is exact and
            // case-sensitive.
            if(autorizacao.Itens.Any(i => i.FormaDeCobranca != "Boleto" && i.FormaDeCobranca != "Boleto instr. cart."))
                throw new Exception("Operação não permitida para títulos com forma de cobrança diferente de 'Boleto'!");

            // Each detail carries a barcode, so an empty or null one rejects the whole
            // authorization.
            if(autorizacao.Itens.Any(i => string.IsNullOrEmpty(i.CodigoDeBarras)))
                throw new Exception("Titulo(s) sem código de barras!");
            
            RemessaDePagamentosBO bo = new RemessaDePagamentosBO();

            bo.Cabecalho = new RemessaDePagamentosBO.CabecalhoType();
            bo.Cabecalho.CodigoDoBanco = contaCorrente.CodigoDoBanco.ToInt();
            bo.Cabecalho.VersaoDoLayout = versaoDoLayout;
            // Code 2 is used for a legal entity and 1 otherwise; the batch header repeats this
            // rule.
            bo.Cabecalho.TipoDeInscricaoDaEmpresa = empresa.IsJuridica ? 2 : 1;
            bo.Cabecalho.InscricaoDaEmpresa = empresa.CnpjCpf.ToLong();
            bo.Cabecalho.CodigoDaAgencia = contaCorrente.CodigoAgencia.ToInt();
            // The last character of the account number is its check digit. For example, "123456"
            // gives account 12345 and digit "6".
            bo.Cabecalho.NumeroDaContaCorrente = contaCorrente.Numero.RemoveRight(1).ToLong();
            bo.Cabecalho.DigitoVerificadorDaConta = contaCorrente.Numero.Right(1);
            bo.Cabecalho.NomeDaEmpresa = empresa.RazaoSocial.Truncate(30);
            bo.Cabecalho.NomeDoBanco = contaCorrente.NomeDoBanco.Truncate(30);
            bo.Cabecalho.CodigoRemessaRetorno = 1;
            bo.Cabecalho.DataEHoraDaGeracao = DateTime.Now;
            bo.Cabecalho.DensidadeDeGravacao = 0;

            bo.LotesDeTitulos = new List<RemessaDePagamentosBO.LoteDeTitulosType>();

            // Matching compares the bank codes as strings, while the header uses their integer
            // form. When present, the same-bank batch is always batch 1.
            List<Item> titulosMesmoBanco = autorizacao.Itens.Where(i => i.CodigoDoBancoRecebedor == contaCorrente.CodigoDoBanco).ToList();
            if (titulosMesmoBanco.Any())
                bo.LotesDeTitulos.Add(criaLoteDeTitulos(1, 30, autorizacao.DataDeReferencia, empresa, contaCorrente, titulosMesmoBanco));

            List<Item> titulosDeOutroBanco = autorizacao.Itens.Where(i => i.CodigoDoBancoRecebedor != contaCorrente.CodigoDoBanco).ToList();
            if (titulosDeOutroBanco.Any())
                bo.LotesDeTitulos.Add(criaLoteDeTitulos(bo.LotesDeTitulos.Count + 1, 31, autorizacao.DataDeReferencia, empresa, contaCorrente, titulosDeOutroBanco));

            bo.Rodape = new RemessaDePagamentosBO.RodapeType();
            bo.Rodape.CodigoDoBanco = contaCorrente.CodigoDoBanco.ToInt();
            bo.Rodape.CodigoDoLote = 9999;
            bo.Rodape.TipoDeRegistro = 9;
            bo.Rodape.QuantidadeDeLotes = bo.LotesDeTitulos.Count;
            // Adds 2 for the file header and trailer. For example, batches with 3 and 2 titles
            // count 5 and 4 records, so the file has 9 + 2 = 11.
            bo.Rodape.QuantidadeDeRegistros = bo.LotesDeTitulos.Sum(l => l.Rodape.QuantidadeDeRegistros) + 2;

            return bo;
        }

        /// <summary>
        /// The caller passes a non-empty list of titles and a batch number that is unique within
        /// the file.
        /// </summary>
        private RemessaDePagamentosBO.LoteDeTitulosType criaLoteDeTitulos(int codigoDoLote, int formaDePagamento, DateTime dataDePagamento, EmpresaBO empresa, 
            ContaCorrenteBO contaCorrente, IEnumerable<Item> titulos)
        {
            var loteDeTitulos = new RemessaDePagamentosBO.LoteDeTitulosType();

            loteDeTitulos.Cabecalho = new RemessaDePagamentosBO.LoteDeTitulosType.CabecalhoType();
            loteDeTitulos.Cabecalho.CodigoDoBanco = contaCorrente.CodigoDoBanco.ToInt();
            loteDeTitulos.Cabecalho.CodigoDoLote = codigoDoLote;
            loteDeTitulos.Cabecalho.TipoDeRegistro = 1;
            loteDeTitulos.Cabecalho.TipoDeOperacao = "C";
            loteDeTitulos.Cabecalho.TipoDePagamento = 20;
            loteDeTitulos.Cabecalho.FormaDePagamento = formaDePagamento;
            loteDeTitulos.Cabecalho.VersaoDoLayout = 30;
            loteDeTitulos.Cabecalho.TipoDeInscricaoDaEmpresa = empresa.IsJuridica ? 2 : 1;
            loteDeTitulos.Cabecalho.InscricaoDaEmpresa = empresa.CnpjCpf.ToLong();
            loteDeTitulos.Cabecalho.CodigoDaAgencia = contaCorrente.CodigoAgencia.ToInt();
            loteDeTitulos.Cabecalho.NumeroDaContaCorrente = contaCorrente.Numero.RemoveRight(1).ToLong();
            loteDeTitulos.Cabecalho.DigitoVerificadorDaConta = contaCorrente.Numero.Right(1);
            loteDeTitulos.Cabecalho.NomeDaEmpresa = empresa.RazaoSocial.Truncate(30);
            loteDeTitulos.Cabecalho.FinalidadeDoLote = string.Empty;
            loteDeTitulos.Cabecalho.Historico = string.Empty;
            // Address parts are cut to field widths (30, 15 and 20 characters), and the number and
            // postcode are converted to integers.
            loteDeTitulos.Cabecalho.EnderecoDaEmpresa = empresa.EnderecoDaSede.Logradouro.Truncate(30);
            loteDeTitulos.Cabecalho.NumeroDoLocal = empresa.EnderecoDaSede.Numero.ToInt();
            loteDeTitulos.Cabecalho.ComplementoDoEndereco = empresa.EnderecoDaSede.Complemento.Truncate(15);
            loteDeTitulos.Cabecalho.NomeDaCidade = empresa.EnderecoDaSede.NomeDoMunicipio.Truncate(20);
            loteDeTitulos.Cabecalho.Cep = empresa.EnderecoDaSede.Cep.ToInt();
            loteDeTitulos.Cabecalho.SiglaDoEstado = empresa.EnderecoDaSede.SiglaDoEstado;

            loteDeTitulos.Detalhes = new List<RemessaDePagamentosBO.LoteDeTitulosType.DetalheType>();
            // Record numbers restart at 1 in each batch and rise by one per title.
            int numeroDoRegistro = 0;
            foreach (Item item in titulos)
            {
                numeroDoRegistro++;
                RemessaDePagamentosBO.LoteDeTitulosType.DetalheType detalhe = new RemessaDePagamentosBO.LoteDeTitulosType.DetalheType();
                detalhe.CodigoDoBanco = contaCorrente.CodigoDoBanco.ToInt();
                detalhe.CodigoDoLote = codigoDoLote;
                detalhe.TipoDeRegistro = 3;
                detalhe.NumeroDoRegistro = numeroDoRegistro;
                detalhe.Segmento = "J";
                detalhe.TipoDeMovimento = 0;
                detalhe.NomeDoFavorecido = item.NomeDoFornecedor;
                detalhe.DataDeVencimento = item.DataDeVencimento;
                detalhe.ValorNominalDoTitulo = item.ValorAutorizado;
                // No discounts or additions are sent, so the amount paid equals the nominal value,
                // both being the authorized amount.
                detalhe.ValorDosDescontos = 0;
                detalhe.ValorDosAcrescimos = 0;
                detalhe.DataDePagamento = dataDePagamento;
                detalhe.ValorDoPagamento = item.ValorAutorizado;
                // The payable id is sent as text in this field.
                detalhe.SeuNumero = item.IdContaAPagar.ToString();
                detalhe.CodigoDeBarras = item.CodigoDeBarras;

                loteDeTitulos.Detalhes.Add(detalhe);
            }

            loteDeTitulos.Rodape = new RemessaDePagamentosBO.LoteDeTitulosType.RodapeType();
            loteDeTitulos.Rodape.CodigoDoBanco = contaCorrente.CodigoDoBanco.ToInt();
            loteDeTitulos.Rodape.CodigoDoLote = codigoDoLote;
            loteDeTitulos.Rodape.TipoDeRegistro = 5;
            // Adds 2 for this batch's header and trailer; the payment total is the sum of the
            // detail amounts.
            loteDeTitulos.Rodape.QuantidadeDeRegistros = loteDeTitulos.Detalhes.Count + 2;
            loteDeTitulos.Rodape.ValorDosPagamentos = loteDeTitulos.Detalhes.Sum(d => d.ValorDoPagamento);

            return loteDeTitulos;
        }
    }
}

/*
 * Builds the check of one billable record (VerificacaoDeFaturavelDTO) by loading it through
 * FaturavelRepository and copying the billing requirements of its client. It then reads two system
 * parameters that mark which stock item ids count as parts and which as services. Each note item
 * returned by recuperaItensDeNotasVinculadosAFaturavel becomes one NotaFiscal entry, with its
 * value put in the parts or services column. A part or service item is left out when the
 * billable's own total for that kind is zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dataContext;
using Domain.dto;
using BusinessObjects.repository;
using Domain.bo;

namespace BusinessObjects.builder
{
    public partial class VerificacaoDeFaturavelBuilder : BuilderBase
    {

        /// <summary>
        /// Método faz verificações de notas e adcionadas as OS. Para sua construção levou em consideração as notas
        /// anexadas, se são pecas e/ou serviços, montando uma lista de arquivos.
        /// </summary>
        public VerificacaoDeFaturavelDTO VerificaFaturavel(int idFaturavel)
        {
            var result = new VerificacaoDeFaturavelDTO();
            // The list starts empty so callers get an empty list, not null, when no item is linked
            // or every item is skipped.
            result.NotasFiscais = new List<VerificacaoDeFaturavelDTO.NotaFiscal>();


            Faturavel faturavel = new FaturavelRepository().ConsultaFaturavel(idFaturavel);
            // An unknown id stops the method with an exception before any requirement or note is
            // read, so no partial result is returned.
            if (faturavel == null)
            {
                throw new Exception("Ordem de serviços não encontrada!");
            }

            //RequisicaoDeServicoExterno
            var retRequisitosFat = new RequisitosParaFaturamentoRepository().ConsultaRequisitos(faturavel.IdCliente);
            // The three flags come from the requirements of the billable's client
            // (faturavel.IdCliente), not of the billable itself.
            result.ExigeNotaFiscalEmPdf = retRequisitosFat.NotaFiscalEmPdf;
            result.ExigeNotaFiscalEmXml = retRequisitosFat.NotaFiscalEmXml;
            result.ExigeRequisicaoDeServicoExterno = retRequisitosFat.RequisicaoDeServicoExterno;

            // Items whose IdItemDeEstoque matches neither id are still listed, with ValorPecas and
            // ValorServicos both 0.
            int idEstPecaEst = new ParametroDeSistemaRepository().ValorDeParametroAsInt("DORNEVO_ID_ITEM_DE_ESTOQUE_PECAS");
            int idEstSerEst = new ParametroDeSistemaRepository().ValorDeParametroAsInt("DORNEVO_ID_ITEM_DE_ESTOQUE_SERVICOS");

            var lista = recuperaItensDeNotasVinculadosAFaturavel(idFaturavel).ToList();

            // The totals are the billable's own values. They are not the sum of the note values
            // added below.
            result.ValorPecas = faturavel.ValorMateriais;
            result.ValorServicos = faturavel.ValorServicos;

            foreach (var item in lista)
            {
                //Peça
                if (item.IdItemDeEstoque == idEstPecaEst)
                {
                    // Example: if ValorMateriais is 0, a parts item is skipped, while a services
                    // item still goes through the check below.
                    if (faturavel.ValorMateriais == 0)
                    {
                        continue;
                    }
                }

                if (item.IdItemDeEstoque == idEstSerEst)
                {
                    if (faturavel.ValorServicos == 0)
                    {
                        continue;
                    }
                }
                
                var notaFiscal = new VerificacaoDeFaturavelDTO.NotaFiscal();
                notaFiscal.IdArquivoPdf = item.IdArquivoPdf;
                notaFiscal.IdArquivoRSE = item.IdArquivoRse;
                notaFiscal.IdArquivoXml = item.IdArquivoXml;
                notaFiscal.IdNota = item.IdNota;
                notaFiscal.NumeroDaNota = item.NumeroDaNota;
                // Example: an item with Valor 150 and IdItemDeEstoque equal to the parts id gives
                // ValorPecas 150 and ValorServicos 0.
                notaFiscal.ValorPecas = item.IdItemDeEstoque == idEstPecaEst ? item.Valor : 0;
                notaFiscal.ValorServicos = item.IdItemDeEstoque == idEstSerEst ? item.Valor : 0;
                notaFiscal.DataDeEntrada = item.DataDeEntrada;
                notaFiscal.NomeDoFornecedor = item.NomeDoFornecedor;
                notaFiscal.CnpjDoFornecedor = item.CnpjDoFornecedor;
                notaFiscal.JustificativasPdf = item.JustificativasPdf;
                notaFiscal.JustificativasXml = item.JustificativasXml;
                notaFiscal.JustificativasRse = item.JustificativasRse;

                result.NotasFiscais.Add(notaFiscal);

            }
            return result;
        }


        /// <summary>
        /// Row shape for a note item linked to a billable. VerificaFaturavel copies most fields to
        /// NotaFiscal, but not IdFaturavel or ValorRetencoes. The three file ids are nullable, so
        /// an entry may lack any of its PDF, XML or RSE files.
        /// </summary>
        class ItemDeNota
        {
            public int IdFaturavel { get; set; }
            public int IdNota { get; set; }
            public int IdItemDeEstoque { get; set; }
            public int NumeroDaNota { get; set; }
            public DateTime DataDeEntrada { get; set; }
            public string NomeDoFornecedor { get; set; }
            public string CnpjDoFornecedor { get; set; }
            public decimal Valor { get; set; }
            public decimal ValorRetencoes { get; set; }
            public int? IdArquivoPdf { get; set; }
            public int? IdArquivoXml { get; set; }
            public int? IdArquivoRse { get; set; }
            public int JustificativasPdf { get; set; }
            public int JustificativasXml { get; set; }
            public int JustificativasRse { get; set; }

        }
    }

}

/*
 * Projects a query of collection events from return files into business objects for display. The
 * caller's filtered query is extended with joins to the return file, its checking account, the
 * event type and the bank slip. It runs once at ToList, sorted by the file's recording date, then
 * the file's sequence, then the event id.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;

namespace BusinessObjects.repository
{
    public partial class OcorrenciaDeCobrancaRepository
    {
        /// <summary>
        /// Collection events with their return file, the account of the file, the description of
        /// the event type and, when the slip is found by its number on that account, the
        /// receivable, its client, due date and value.
        /// </summary>
        private List<OcorrenciaDeCobrancaBO> montaOcorrencias(IQueryable<OcorrenciaDeCobranca> ocorrencias)
        {
            // The joins with the file and the account are inner joins, so an event whose file, or
            // whose file's account, is missing is dropped. Type and slip are left joins. The slip
            // is matched on the pair of the file's account and NossoNumeroCompleto equal to the
            // event's NossoNumero, so a slip with the same number on another account never
            // matches. When no slip matches, the receivable, client, due date and value stay null.
            var query = from ocorrencia in ocorrencias
                        join arquivo in Db.GetTable<ArquivoDeRetornoDeCobranca>() on ocorrencia.IdArquivo equals arquivo.Id
                        join conta in Db.GetTable<ContaCorrente>() on arquivo.IdContaCorrente equals conta.Id
                        join tipo in Db.GetTable<TipoDeOcorrenciaDeCobranca>() on ocorrencia.IdTipo equals (int?)tipo.Id into tipos
                        from tipo in tipos.DefaultIfEmpty()
                        join boleto in Db.GetTable<BoletoBancarioEntity>() on new { arquivo.IdContaCorrente, NossoNumeroCompleto = ocorrencia.NossoNumero } equals new { boleto.IdContaCorrente, boleto.NossoNumeroCompleto } into boletos
                        from boleto in boletos.DefaultIfEmpty()
                        orderby arquivo.DataDaGravacao, arquivo.Sequencia, ocorrencia.Id
                        select new OcorrenciaDeCobrancaBO
                        {
                            // Descricao is null when the event has no type or its type row is
                            // missing. IsPagamento, Codigo and Mensagem come from the event
                            // itself, not from the type.
                            Id = ocorrencia.Id,
                            IdArquivo = ocorrencia.IdArquivo,
                            SequenciaDoArquivo = arquivo.Sequencia,
                            NomeDoArquivo = arquivo.Nome,
                            DataDaGravacao = arquivo.DataDaGravacao,
                            DataDaImportacao = arquivo.DataDaImportacao,
                            DataDaOcorrencia = ocorrencia.DataDaOcorrencia,
                            NumeroDaContaCorrente = conta.Numero,
                            NossoNumero = ocorrencia.NossoNumero,
                            IsPagamento = ocorrencia.IsPagamento,
                            Codigo = ocorrencia.Codigo,
                            IdTipo = ocorrencia.IdTipo,
                            Descricao = tipo == null ? null : tipo.Descricao,
                            IdContaAReceber = boleto == null ? (int?)null : boleto.IdContaAReceber,
                            NomeDoCliente = boleto == null ? null : boleto.NomeDoSacado,
                            DataDeVencimento = boleto == null ? (System.DateTime?)null : boleto.DataDeVencimento,
                            Valor = boleto == null ? (decimal?)null : boleto.ValorFinal,
                            Mensagem = ocorrencia.Mensagem
                        };

            // An input query with no events gives an empty list.
            return query.ToList();
        }
    }
}

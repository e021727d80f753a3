/*
 * Moves billable records between three shapes: the business object Faturavel, its persistence
 * entity, and the billing queue DTO item. A fourth overload runs the other way, applying an edited
 * segment back onto the business object. The entity and DTO overloads read from the business
 * object, while the segment overload writes into it.
 */
namespace Domain.adapter
{
    using Domain.dto;
    using Domain.bo;
    using Domain.entity;
    public class FaturavelAdapter : AdapterBase
    {
        /// <summary>
        /// Entity.Id is never assigned here, so the entity keeps the Id it already has. Invoice
        /// number, contract and advance-billing balance are also left out, because only the fields
        /// listed below are persisted.
        /// </summary>
        public void Adapta(Faturavel bo, FaturavelEntity entity)
        {
            entity.DataDeVencimento = bo.DataDeVencimento;
            entity.Descricao = bo.Descricao;
            entity.IdCliente = bo.IdCliente;
            entity.IdSacado = bo.IdSacado;
            entity.IdEmpresa = bo.IdEmpresa;
            entity.IdItemDeNotaFiscal = bo.IdItemDeNotaFiscal;
            entity.IdOrigem = bo.IdOrigem;
            entity.Origem = bo.Origem;
            entity.Quantidade = bo.Quantidade;
            entity.Situacao = bo.Situacao;
            entity.UnidadeDeMedida = bo.UnidadeDeMedida;
            entity.ValorTotal = bo.ValorTotal;
            entity.ValorUnitario = bo.ValorUnitario;
            entity.IdItemDeRecibo = bo.IdItemDeRecibo;
            entity.ValorMateriais = bo.ValorMateriais;
            entity.ValorServicos = bo.ValorServicos;
            entity.NumeroDaNotaDeEmpenho = bo.NumeroDaNotaDeEmpenho;
            entity.NumeroDaDotacao = bo.NumeroDaDotacao;
            entity.NomeDoDepartamento = bo.NomeDoDepartamento;
            entity.NomeDaUnidade = bo.NomeDaUnidade;
            entity.NomeDoCentroDeCustos = bo.NomeDoCentroDeCustos;
            entity.PlacaOuIdentificacao = bo.PlacaOuIdentificacao;
            entity.DataDeCriacao = bo.DataDeCriacao;
            entity.ValorAjuste = bo.ValorAjuste;

            // The business object's TimeStamp is handed to the base Copia along with the entity's
            // TimeStamp, after all data fields are set.
            this.Copia(bo.TimeStamp, entity.TimeStamp);
        }

        /// <summary>
        /// The company, client and payer names are supplied by the caller rather than read from the
        /// business object. Everything else, including invoice, receipt and contract numbers and
        /// the advance-billing balance, comes from the business object.
        /// </summary>
        public void Adapta(Faturavel bo, FilaDeFaturamentoDTO.Item item, string nomeDaEmpresa, string nomeDoCliente, string nomeDoSacado)
        {
            item.DataDeCriacao = bo.DataDeCriacao;
            item.DataDeVencimento = bo.DataDeVencimento;
            item.Descricao = bo.Descricao;
            item.Id = bo.Id;
            item.IdCliente = bo.IdCliente;
            item.IdEmpresa = bo.IdEmpresa;
            item.IdItemDeNotaFiscal = bo.IdItemDeNotaFiscal;
            item.IdItemDeRecibo = bo.IdItemDeRecibo;
            item.IdOrigem = bo.IdOrigem;
            item.NomeDaEmpresa = nomeDaEmpresa;
            item.NomeDaUnidade = bo.NomeDaUnidade;
            item.NomeDoCentroDeCustos = bo.NomeDoCentroDeCustos;
            item.NomeDoCliente = nomeDoCliente;
            item.NomeDoDepartamento = bo.NomeDoDepartamento;
            item.NomeDoSacado = nomeDoSacado;
            item.NumeroDaDotacao = bo.NumeroDaDotacao;
            item.NumeroDaNotaDeEmpenho = bo.NumeroDaNotaDeEmpenho;
            item.NumeroDaNotaFiscal = bo.NumeroDaNotaFiscal;
            item.NumeroDoContrato = bo.NumeroDoContrato;
            item.NumeroDoRecibo = bo.NumeroDoRecibo;
            item.NumeroOuIdDoContrato = bo.NumeroOuIdDoContrato;
            item.Origem = bo.Origem;
            item.PlacaOuIdentificacao = bo.PlacaOuIdentificacao;
            item.Quantidade = bo.Quantidade;
            item.SaldoFaturamentoAntecipado = bo.SaldoFaturamentoAntecipado;
            item.Situacao = bo.Situacao;
            item.UnidadeDeMedida = bo.UnidadeDeMedida;
            item.ValorMateriais = bo.ValorMateriais;
            item.ValorServicos = bo.ValorServicos;
            item.ValorTotal = bo.ValorTotal;
            item.ValorUnitario = bo.ValorUnitario;
            item.ValorAjuste = bo.ValorAjuste;

        }

        /// <summary>
        /// Only due date, situation and the three amounts change. Every other field of the business
        /// object, Id and TimeStamp included, stays as it was.
        /// </summary>
        public void Adapta(SegmentosDeFaturavelDTO.Segmento segmento, Faturavel bo)
        {
            bo.DataDeVencimento = segmento.DataDeVencimento;
            bo.Situacao = segmento.Situacao;
            bo.ValorMateriais = segmento.ValorMateriais;
            bo.ValorServicos = segmento.ValorServicos;
            bo.ValorTotal = segmento.ValorTotal;
            // The invoice link survives only when the segment's situation is exactly "Faturado".
            // For any other situation both the invoice item id and the invoice number are set to
            // null.
            bo.IdItemDeNotaFiscal = segmento.Situacao == "Faturado" ? bo.IdItemDeNotaFiscal : null;
            bo.NumeroDaNotaFiscal = segmento.Situacao == "Faturado" ? bo.NumeroDaNotaFiscal : null;
        }
    }
}

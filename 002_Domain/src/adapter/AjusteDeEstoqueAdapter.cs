/*
 * Turns a stock adjustment into a stock movement record. It fills identifiers, quantities and
 * costs from the adjustment and its item and location, and stamps fixed origin values.
 */
namespace Domain.adapter
{
    using System;

    using Domain.bo;
    using Domain.entity;

    /// <summary>
    /// Adaptador de objetos do tipo AjusteDeEstoque para objetos do tipo MovimentoDeEstoque.
    /// </summary>
    public class AjusteDeEstoqueAdapter : AdapterBase
    {
        /// <summary>
        /// Adapta os dados do ajuste para o movimento de estoque passado.
        /// </summary>
        public void Adapta(AjusteDeEstoque ajuste, MovimentoDeEstoque movimento)
        {
            // The adjustment's TimeStamp is passed to the base Copia together with the movement's
            // TimeStamp.
            this.Copia(ajuste.TimeStamp, movimento.TimeStamp);
            // Item and Local are dereferenced, so a null item or location throws
            // NullReferenceException here or a few lines below.
            movimento.IdItem = ajuste.Item.Id;
            movimento.IdLocal = ajuste.Local.Id;
            movimento.IdAnoAgricola = ajuste.IdAnoAgricola;
            movimento.Natureza = ajuste.Natureza;
            movimento.NomeDoItem = ajuste.Item.Nome;
            movimento.NumeroDocumento = ajuste.NumeroDoDocumento;
            // DataEHora is the clock time of adaptation, while DataReferencia on the next line
            // keeps the adjustment's own date.
            movimento.DataEHora = DateTime.Now;
            movimento.DataReferencia = ajuste.DataReferencia;
            movimento.Quantidade = ajuste.Quantidade;
            // Volumes equal the quantity, and both unit ids below are the item's unit with
            // Multiplo 1, so one volume counts as one unit; for example, quantity 10 gives 10
            // volumes.
            movimento.NumeroDeVolumes = ajuste.Quantidade;
            movimento.CustoMedio = ajuste.CustoMedio;
            movimento.Historico = ajuste.Historico;
            movimento.Valor = ajuste.Valor;
            // Fixed origin "Ajuste" with IdOrigem 0.
            movimento.Origem = "Ajuste";
            movimento.IdOrigem = 0;
            movimento.IdUnidadeDeMedida = ajuste.Item.IdUnidade;
            movimento.IdUnidadeDeVolume = ajuste.Item.IdUnidade;
            movimento.Multiplo = 1;
            // An empty lot number becomes null, so "" and null are stored alike, while a filled
            // value passes through unchanged.
            movimento.NumeroDoLote = string.IsNullOrEmpty(ajuste.NumeroDoLote) ? null : ajuste.NumeroDoLote;
        }
    }
}

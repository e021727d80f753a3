/*
 * Represents one stock opening entry for an item at a storage location and implements
 * IMovimentoDeEstoque; it also defines the option lists for stock-balance screens. Quantidade,
 * Valor and CustoMedio stay linked. Setting the quantity or the average cost recomputes the value,
 * and setting the value recomputes the average cost.
 */
using System;
using Domain.selectable;

namespace Domain.dto
{
    public class ImplantacaoDeEstoqueDTO : Domain.interfaces.IMovimentoDeEstoque
    {
        public Int32 IdItem { get; set; }
        public String NomeDoItem { get; set; }
        public String Unidade { get; set; }
        public Int32 IdLocal { get; set; }
        public Int32 Idusuario { get; set; }
        public String NomeDoLocal { get; set; }
        decimal quantidade;
        decimal valor;
        decimal custoMedio;

        public DateTime DataReferencia
        {
            get { return dataReferencia; }
            set
            {
                // The date is relabelled as UTC without shifting its clock value; DataEHora gets
                // no such adjustment.
                dataReferencia = DateTime.SpecifyKind(value, DateTimeKind.Utc); 
            }
        }
        DateTime dataReferencia;
        public DateTime DataEHora { get; set; }
        public String Natureza { get; set; }
        public String Historico { get; set; }
        public String NumeroDoDocumento { get; set; }

        /// <summary>
        /// Order matters here. Setting Valor before Quantidade leaves CustoMedio at 0, because the
        /// quantity is still 0. The later Quantidade assignment then resets Valor to 0, so set
        /// Quantidade first.
        /// </summary>
        public Decimal Quantidade
        {
            get { return quantidade; }
            set 
            { 
                quantidade = value;
                valor = Math.Round(quantidade * custoMedio, 2);
            }
        }
        public Decimal Valor
        {
            get { return valor; }
            set
            {
                valor = value;
                // A quantity of 3 and a value of 10 give an average cost of 3.3333. A zero or
                // negative quantity yields a cost of 0. Math.Round uses banker's rounding by
                // default.
                custoMedio = quantidade > 0 ? Math.Round( valor / quantidade, 4) : 0;
            }
        }
        public Decimal CustoMedio
        {
            get { return custoMedio; }
            set
            {
                custoMedio = value;
                valor = Math.Round(quantidade * custoMedio, 2);
            }
        }
        public Int32 IdMovimento { get; set; }
    }

    public class OpcoesDeSaldoDeEstoqueDTO
    {
        public SelectableList LocaisDeArmazenagem { get; set; }
        public SelectableList Naturezas { get; set; }
    }
}

/*
 * Carries one purchase-order record between tiers as a WCF-style data contract, with eleven values
 * held in private fields and exposed through properties. Each setter compares the incoming value
 * with the stored one and returns early when they are equal. As a result, OnPropertyChanged from
 * DTOBase fires only on a real change, and bound views refresh only then. The class has no
 * computed values, so no setter notifies about any property other than its own.
 */
using System;
using System.Runtime.Serialization;

namespace Domain.dto
{
    /// <summary>
    /// No Namespace is set on this contract, so the serializer's default namespace for Domain.dto
    /// applies. Peers exchanging DC025 must therefore agree on that namespace as well as on the
    /// name.
    /// </summary>
    [DataContract(Name = "DC025")]
    public class CompraJMKDTO : DTOBase
    {
        private int idOrdemDeCompra;
        private DateTime dataDeElaboracao;
        private string numeroDaOS;
        private string situacao;
        private string numeroDoOrcamento;
        private int idFornecedor;
        private string formaDeLancamentoDosRebates;
        private decimal valorBrutoDosMateriais;
        private decimal valorBrutoDosServicos;
        private decimal valorRebateDosMateriais;
        private decimal valorRebateDosServicos;

        /// <summary>
        /// The single letters "A" through "K" are the element names on the wire and also fix the
        /// serialized order, because members without an Order are written alphabetically. C#
        /// property names can be renamed freely, but these letters cannot.
        /// </summary>
        [DataMember(Name = "A")]
        public int IdOrdemDeCompra
        {
            get { return idOrdemDeCompra; }
            set
            {
                // String == compares by value, so assigning an equal but distinct string instance
                // returns here without storing it or raising a notification.
                if( idOrdemDeCompra == value ) return;
                idOrdemDeCompra = value;
                OnPropertyChanged("IdOrdemDeCompra");
            }
        }

        [DataMember(Name = "B")]
        public DateTime DataDeElaboracao
        {
            get { return dataDeElaboracao; }
            set
            {
                // DateTime equality compares ticks only and ignores Kind. Setting the same instant
                // with a different Kind returns early and keeps the old Kind.
                if( dataDeElaboracao == value ) return;
                dataDeElaboracao = value;
                OnPropertyChanged("DataDeElaboracao");
            }
        }

        [DataMember(Name = "C")]
        public string NumeroDaOS
        {
            get { return numeroDaOS; }
            set
            {
                if( numeroDaOS == value ) return;
                numeroDaOS = value;
                OnPropertyChanged("NumeroDaOS");
            }
        }

        [DataMember(Name = "D")]
        public string Situacao
        {
            get { return situacao; }
            set
            {
                if( situacao == value ) return;
                situacao = value;
                OnPropertyChanged("Situacao");
            }
        }

        [DataMember(Name = "E")]
        public string NumeroDoOrcamento
        {
            get { return numeroDoOrcamento; }
            set
            {
                if( numeroDoOrcamento == value ) return;
                numeroDoOrcamento = value;
                OnPropertyChanged("NumeroDoOrcamento");
            }
        }

        [DataMember(Name = "F")]
        public int IdFornecedor
        {
            get { return idFornecedor; }
            set
            {
                if( idFornecedor == value ) return;
                idFornecedor = value;
                OnPropertyChanged("IdFornecedor");
            }
        }

        [DataMember(Name = "G")]
        public string FormaDeLancamentoDosRebates
        {
            get { return formaDeLancamentoDosRebates; }
            set
            {
                if( formaDeLancamentoDosRebates == value ) return;
                formaDeLancamentoDosRebates = value;
                OnPropertyChanged("FormaDeLancamentoDosRebates");
            }
        }

        [DataMember(Name = "H")]
        public decimal ValorBrutoDosMateriais
        {
            get { return valorBrutoDosMateriais; }
            set
            {
                // Decimal equality ignores scale: 1.0m == 1.00m is true. So assigning 1.00 over a
                // stored 1.0 returns early, and the field keeps scale 1.
                if( valorBrutoDosMateriais == value ) return;
                valorBrutoDosMateriais = value;
                OnPropertyChanged("ValorBrutoDosMateriais");
            }
        }

        [DataMember(Name = "I")]
        public decimal ValorBrutoDosServicos
        {
            get { return valorBrutoDosServicos; }
            set
            {
                if( valorBrutoDosServicos == value ) return;
                valorBrutoDosServicos = value;
                OnPropertyChanged("ValorBrutoDosServicos");
            }
        }

        [DataMember(Name = "J")]
        public decimal ValorRebateDosMateriais
        {
            get { return valorRebateDosMateriais; }
            set
            {
                if( valorRebateDosMateriais == value ) return;
                valorRebateDosMateriais = value;
                OnPropertyChanged("ValorRebateDosMateriais");
            }
        }

        [DataMember(Name = "K")]
        public decimal ValorRebateDosServicos
        {
            get { return valorRebateDosServicos; }
            set
            {
                if( valorRebateDosServicos == value ) return;
                valorRebateDosServicos = value;
                OnPropertyChanged("ValorRebateDosServicos");
            }
        }
    }
}

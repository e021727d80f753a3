/*
 * Carries the parameters for a rateio as a ContabilizavelEntity: the source account and cost
 * centre, the balance to split, capacity, production and unit totals, a method string, the
 * destination cost-centre ids and a percentage map. Every setter skips a value equal to the
 * current one and otherwise stores it and raises change notification; the list, the dictionary and
 * the account DTO are compared by reference. The origin label is fixed, and no property here is
 * computed from another.
 */
namespace Domain.dto
{
    using System.Collections.Generic;
    using Domain.entity;

    public class ParametrosParaRateio : ContabilizavelEntity
    {
        /// <summary>
        /// Plain string constants for callers; the FormaDeOrganizacao setter does not check against
        /// them and accepts any string, including null.
        /// </summary>
        public const string OrganizacaoPorFazenda = "FAZENDA";
        public const string OrganizacaoPorCultura = "CULTURA";

        private string formaDeOrganizacao;

        private ContaContabilDTO contaDeOrigem;

        private int idCentroDeCustoDeOrigem;

        private decimal saldoARatear;

        private decimal capacidadeTotal;

        private decimal producaoTotal;

        private decimal valorUnitario;

        private string metodo;

        /// <summary>
        /// Nothing here checks that these ids match the keys of percentagens or that the
        /// percentages add up to any total.
        /// </summary>
        private List<int> idsCentrosDeCustosDeDestino;

        private Dictionary<int, decimal> percentagens;

        public string FormaDeOrganizacao
        {
            get
            { 
                return this.formaDeOrganizacao; 
            }

            set
            {
                // Ordinal, case-sensitive comparison: "fazenda" and "FAZENDA" count as different,
                // so switching between them notifies.
                if (string.Equals(this.formaDeOrganizacao, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                this.formaDeOrganizacao = value;
                this.OnPropertyChanged("FormaDeOrganizacao");
            }
        }

        public ContaContabilDTO ContaDeOrigem
        {
            get 
            { 
                return this.contaDeOrigem; 
            }

            set
            {
                // Reference check: assigning a different ContaContabilDTO with identical contents
                // still notifies, and editing the current one in place notifies nothing.
                if (ReferenceEquals(this.contaDeOrigem, value))
                {
                    return;
                }

                this.contaDeOrigem = value;
                this.OnPropertyChanged("ContaDeOrigem");
            }
        }

        public int IdCentroDeCustoDeOrigem
        {
            get
            { 
                return this.idCentroDeCustoDeOrigem; 
            }

            set
            {
                if (this.idCentroDeCustoDeOrigem == value)
                {
                    return;
                }

                this.idCentroDeCustoDeOrigem = value;
                this.OnPropertyChanged("IdCentroDeCustoDeOrigem");
            }
        }

        public decimal SaldoARatear
        {
            get 
            { 
                return this.saldoARatear; 
            }

            set
            {
                // Decimal equality ignores scale, so setting 10.00 when 10.0 is stored counts as
                // no change and keeps 10.0.
                if (this.saldoARatear == value)
                {
                    return;
                }

                this.saldoARatear = value;
                this.OnPropertyChanged("SaldoARatear");
            }
        }

        public decimal CapacidadeTotal
        {
            get 
            { 
                return this.capacidadeTotal; 
            }

            set
            {
                if (this.capacidadeTotal == value)
                {
                    return;
                }

                this.capacidadeTotal = value;
                this.OnPropertyChanged("CapacidadeTotal");
            }
        }

        public decimal ProducaoTotal
        {
            get 
            { 
                return this.producaoTotal; 
            }

            set
            {
                if (this.producaoTotal == value)
                {
                    return;
                }

                this.producaoTotal = value;
                this.OnPropertyChanged("ProducaoTotal");
            }
        }

        public decimal ValorUnitario
        {
            get 
            { 
                return this.valorUnitario; 
            }

            set
            {
                if (this.valorUnitario == value)
                {
                    return;
                }

                this.valorUnitario = value;
                this.OnPropertyChanged("ValorUnitario");
            }
        }

        public string Metodo
        {
            get 
            { 
                return this.metodo; 
            }

            set
            {
                if (string.Equals(this.metodo, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                this.metodo = value;
                this.OnPropertyChanged("Metodo");
            }
        }

        /// <summary>
        /// Always returns "RateioPorCapacidade", whatever Metodo or FormaDeOrganizacao hold.
        /// </summary>
        public override string OrigemDoLancamento
        {
            get { return "RateioPorCapacidade"; }
        }

        public List<int> IdsCentrosDeCustosDeDestino
        {
            get 
            { 
                return this.idsCentrosDeCustosDeDestino; 
            }

            set
            {
                // Adding or removing ids on the current list raises no notification; only
                // assigning another list instance does.
                if (ReferenceEquals(this.idsCentrosDeCustosDeDestino, value))
                {
                    return;
                }

                this.idsCentrosDeCustosDeDestino = value;
                this.OnPropertyChanged("IdsCentrosDeCustosDeDestino");
            }
        }

        public Dictionary<int, decimal> Percentagens
        {
            get 
            { 
                return this.percentagens; 
            }

            set
            {
                // Same reference rule as the id list: changing an entry of the current dictionary
                // does not notify.
                if (ReferenceEquals(this.percentagens, value))
                {
                    return;
                }

                this.percentagens = value;
                this.OnPropertyChanged("Percentagens");
            }
        }
    }
}

/*
 * Holds a request to move an accounting amount from one month of reference to another, with change
 * notification on every property. Both reference dates are cut down to the first day of their
 * month in UTC as they are set. Valida then checks the whole object and reports every problem
 * together in one exception. AjusteEntity keeps an entity alongside the business data, and it is
 * left out of data-contract serialization.
 */
using System;
using System.Runtime.Serialization;
using System.Text;
using Domain.entity;

namespace Domain.bo
{
    public class AjusteDeCompetencia : BusinessObjectBase
    {
        private DateTime dataDeReferenciaOriginal;
        private DateTime dataDeReferenciaAjustada;
        /// <summary>
        /// Backing field for the associated entity, which is exposed only through AjusteEntity.
        /// </summary>
        private AjusteDeCompetenciaEntity ajusteEntity;
        private int id;
        private byte[] timeStamp;
        private int idEmpresa;
        private string nomeDaEmpresa;
        private int idContaContabil;
        private string nomeDaContaContabil;
        private int? idUnidadeDeNegocio;
        private string nomeDaUnidadeDeNegocio;
        private decimal valor;
        private string numeroDocumento;
        private int? idLancamento;
        private string observacoes;

        /// <summary>
        /// Excluded from data-contract serialization, so a serialized copy arrives with
        /// AjusteEntity null.
        /// </summary>
        [IgnoreDataMember]
        public AjusteDeCompetenciaEntity AjusteEntity
        {
            get { return ajusteEntity; }
            set
            {
                // Compares references only, so assigning a different entity instance with equal
                // contents still raises notification.
                if (ReferenceEquals(ajusteEntity, value)) return;
                ajusteEntity = value;
                OnPropertyChanged("AjusteEntity");
            }
        }

        public int Id
        {
            get { return id; }
            set
            {
                if (id == value) return;
                id = value;
                OnPropertyChanged("Id");
            }
        }

        /// <summary>
        /// There is no equality check, so every assignment raises notification, even when the same
        /// array is assigned again.
        /// </summary>
        public byte[] TimeStamp
        {
            get { return timeStamp; }
            set
            {
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        public int IdEmpresa
        {
            get { return idEmpresa; }
            set
            {
                if (idEmpresa == value) return;
                idEmpresa = value;
                OnPropertyChanged("IdEmpresa");
            }
        }

        public string NomeDaEmpresa
        {
            get { return nomeDaEmpresa; }
            set
            {
                // string.Equals is ordinal and treats two nulls as equal, so only a real text
                // change notifies.
                if (string.Equals(nomeDaEmpresa, value)) return;
                nomeDaEmpresa = value;
                OnPropertyChanged("NomeDaEmpresa");
            }
        }

        public int IdContaContabil
        {
            get { return idContaContabil; }
            set
            {
                if (idContaContabil == value) return;
                idContaContabil = value;
                OnPropertyChanged("IdContaContabil");
            }
        }

        public string NomeDaContaContabil
        {
            get { return nomeDaContaContabil; }
            set
            {
                if (string.Equals(nomeDaContaContabil, value)) return;
                nomeDaContaContabil = value;
                OnPropertyChanged("NomeDaContaContabil");
            }
        }

        public int? IdUnidadeDeNegocio
        {
            get { return idUnidadeDeNegocio; }
            set
            {
                // Nullable.Equals treats null and null as equal but null and 0 as different, so
                // clearing the unit notifies.
                if (Nullable.Equals(idUnidadeDeNegocio, value)) return;
                idUnidadeDeNegocio = value;
                OnPropertyChanged("IdUnidadeDeNegocio");
            }
        }

        public string NomeDaUnidadeDeNegocio
        {
            get { return nomeDaUnidadeDeNegocio; }
            set
            {
                if (string.Equals(nomeDaUnidadeDeNegocio, value)) return;
                nomeDaUnidadeDeNegocio = value;
                OnPropertyChanged("NomeDaUnidadeDeNegocio");
            }
        }

        public decimal Valor
        {
            get { return valor; }
            set
            {
                if (Decimal.Equals(valor, value)) return;
                valor = value;
                OnPropertyChanged("Valor");
            }
        }

        /// <summary>
        /// Keeps only year and month: a value on the 17th at 14:30 is stored as day 1 at midnight
        /// of the same month and year, with Kind set to Utc.
        /// </summary>
        public DateTime DataDeReferenciaOriginal
        {
            get { return dataDeReferenciaOriginal; }
            set
            {
                // Compares the raw incoming value with the already normalized stored one, and
                // DateTime equality ignores Kind. A repeated mid-month value therefore passes the
                // check and notifies again, while day 1 at midnight returns early.
                if (DateTime.Equals(dataDeReferenciaOriginal, value)) return;
                var data = new DateTime(value.Year, value.Month, 1);
                dataDeReferenciaOriginal = DateTime.SpecifyKind(data.Date, DateTimeKind.Utc);
                OnPropertyChanged("DataDeReferenciaOriginal");
            }
        }

        public DateTime DataDeReferenciaAjustada
        {
            get { return dataDeReferenciaAjustada; }
            set
            {
                // Same comparison as in DataDeReferenciaOriginal, so only a value already at
                // midnight on day 1 returns early.
                if (DateTime.Equals(dataDeReferenciaAjustada, value)) return;

                var data = new DateTime(value.Year, value.Month, 1);
                dataDeReferenciaAjustada = DateTime.SpecifyKind(data.Date, DateTimeKind.Utc);
                OnPropertyChanged("DataDeReferenciaAjustada");
            }
        }

        public string NumeroDocumento
        {
            get { return numeroDocumento; }
            set
            {
                if (string.Equals(numeroDocumento, value)) return;
                numeroDocumento = value;
                OnPropertyChanged("NumeroDocumento");
            }
        }

        public int? IdLancamento
        {
            get { return idLancamento; }
            set
            {
                if (Nullable.Equals(idLancamento, value)) return;
                idLancamento = value;
                OnPropertyChanged("IdLancamento");
            }
        }

        public string Observacoes
        {
            get { return observacoes; }
            set
            {
                if (string.Equals(observacoes, value)) return;
                observacoes = value;
                OnPropertyChanged("Observacoes");
            }
        }

        /// <summary>
        /// Collects every failing check before throwing, so the caller gets all the messages in one
        /// exception, one per line. When all checks pass it returns normally and changes nothing.
        /// exigeUnidadeDeNegocio decides whether a missing business unit counts as an error.
        /// </summary>
        public void Valida(bool exigeCentroDeCustos, bool exigeUnidadeDeNegocio)
        {
            var sb = new StringBuilder();

            // Because both setters normalize to day 1, comparing month and year is the same as
            // comparing the stored dates: a day in March moved to another day in March is still
            // rejected.
            if (DataDeReferenciaAjustada.Month == DataDeReferenciaOriginal.Month &&
                DataDeReferenciaAjustada.Year == DataDeReferenciaOriginal.Year)
                sb.AppendLine("A competência ajustada é igual à original!");

            if (IdEmpresa == 0)
                sb.AppendLine("Empresa não informada!");

            if (IdContaContabil == 0)
                sb.AppendLine("Conta contábil não informada!");

            // The business unit is required only when the caller asks for it; otherwise a null
            // IdUnidadeDeNegocio passes.
            if (exigeUnidadeDeNegocio)
            {
                if (!(IdUnidadeDeNegocio.HasValue))
                    sb.AppendLine("Unidade de negócios não informada!");
            }

            // Zero and negative amounts are both rejected, so the amount moved is always strictly
            // positive.
            if (Valor <= 0)
                sb.AppendLine("Valor incorreto!");

            if (sb.Length > 0)
                throw new Exception(sb.ToString());
        }
    }
}

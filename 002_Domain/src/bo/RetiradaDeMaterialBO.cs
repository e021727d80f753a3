/*
 * Holds a material withdrawal: its date, storage location, the requisition it serves with that
 * requisition's timestamp, and the stock movements to post. Setters raise a change notification
 * through OnPropertyChanged, and Valida gathers every broken rule before throwing once. The nested
 * Movimento class is shared with returns, its Natureza telling the two apart.
 */
namespace Domain.bo {
    using RENRAVO.Infra;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    public class RetiradaDeMaterialBO : BusinessObjectBase {

        private DateTime data;
        private int idLocalDeArmazenagem;
        private int idRequisicaoDeMaterial;
        private byte[] timeStampDaRequisicao;
        private List<Movimento> movimentos;

        public DateTime Data {
            get { return this.data; }
            set {
                // The equality test runs before the kind is changed, and DateTime.Equals compares
                // ticks only, so a value differing just in Kind raises no notification.
                if (DateTime.Equals(this.data, value)) return;
                // SpecifyKind relabels without converting: a local 10:00 is stored as 10:00 UTC.
                this.data = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                this.OnPropertyChanged("Data");
            }
        }

        public int IdLocalDeArmazenagem {
            get { return this.idLocalDeArmazenagem; }
            set {
                if (this.idLocalDeArmazenagem == value)
                    return;
                this.idLocalDeArmazenagem = value;
                this.OnPropertyChanged("IdLocalDeArmazenagem");
            }
        }

        public int IdRequisicaoDeMaterial {
            get { return this.idRequisicaoDeMaterial; }
            set {
                if (this.idRequisicaoDeMaterial == value)
                    return;
                this.idRequisicaoDeMaterial = value;
                this.OnPropertyChanged("IdRequisicaoDeMaterial");
            }
        }

        public byte[] TimeStampDaRequisicao {
            get { return this.timeStampDaRequisicao; }
            set {
                // There is no equality check here, so every assignment raises the notification,
                // even with the same array.
                this.timeStampDaRequisicao = value;
                this.OnPropertyChanged("TimeStampDaRequisicao");
            }
        }

        public List<Movimento> Movimentos {
            get { return this.movimentos; }
            set {
                // Only replacing the list is noticed; adding or removing movements inside it
                // raises nothing.
                if (ReferenceEquals(this.movimentos, value))
                    return;
                this.movimentos = value;
                this.OnPropertyChanged("Movimentos");
            }
        }

        public void Valida() {
            var log = new StringBuilder();

            // Catches a date that was never set, since the default DateTime equals MinValue.
            if (this.Data <= DateTime.MinValue)
                log.AppendLine("Data inválida!");

            // Compares the calendar date with the local today, so any time later today is still
            // accepted.
            if (this.Data.Date > DateTime.Today)
                log.AppendLine("Data está no futuro!");

            if (!this.Movimentos.Any())
                log.AppendLine("Nenhuma retirada foi informada!");

            if (this.Movimentos.Any(m => m.Quantidade <= 0))
                log.AppendLine("Há itens sem quantidade a retirar!");

            // All broken rules go into one exception, one message per line.
            if (log.Length > 0)
                throw new Exception(log.ToString());
        }

        public class Movimento {

            public int IdItem { get; set; }
            public DateTime DataEHora { get; set; }
            public string Natureza { get; set; }
            public decimal Quantidade { get; set; }
            public string Operacao {
                get {
                    // Any value other than ENTRADA, including null, reads as a withdrawal.
                    return Natureza == "ENTRADA" ? "Devolução" : "Retirada";
                }
            }
            public string NomeDoItem { get; set; }
            public string NomeDoUsuario { get; set; }
            public string NomeDaUnidade { get; set; }
            public string EnderecoDeEstoque { get; set; }
            public int? IdPesagem { get; set; }
            public string DescricaoDaPesagem { get; set; }
            public decimal? PesoLiquido { get; set; }
            public int IdContaDebito { get; set; }
        }
    }
}

/*
 * Holds report filter values (a date range, company and account id lists, and a flag for opening
 * and closing terms), with each setter calling OnPropertyChanged only when the value differs.
 * Copia and Clona copy one filter into another through those setters.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.dto {
    public class FiltroDoLivroRazaoIRPFDTO : DTOBase {
        private DateTime dataInicial;
        private DateTime dataFinal;
        private List<int> idsEmpresas;
        private List<int> idsContas;
        private bool incluirTermosDeAberturaEEncerramento;

        public DateTime DataInicial {
            get { return dataInicial; }
            set {
                // DateTime.Equals compares ticks only, so a value with equal ticks but another
                // Kind returns here and keeps the stored Kind.
                if (DateTime.Equals(dataInicial, value)) {
                    return;
                }
                // SpecifyKind only relabels the value as UTC without converting ticks, so 10:00
                // local is stored as 10:00 UTC.
                dataInicial = DateTime.SpecifyKind(value, DateTimeKind.Utc);;
                OnPropertyChanged("DataInicial");
            }
        }

        public DateTime DataFinal {
            get { return dataFinal; }
            set {
                if (DateTime.Equals(dataFinal, value)) {
                    return;
                }
                dataFinal = DateTime.SpecifyKind(value, DateTimeKind.Utc);;
                OnPropertyChanged("DataFinal");
            }
        }

        public List<int> IdsEmpresas {
            get { return idsEmpresas; }
            set {
                // Reference comparison: a different list with the same items still notifies, while
                // editing the current list in place does not.
                if (idsEmpresas == value) {
                    return;
                }
                idsEmpresas = value;
                OnPropertyChanged("IdsEmpresas");
            }
        }

        public List<int> IdsContas {
            get { return idsContas; }
            set {
                if (idsContas == value) {
                    return;
                }
                idsContas = value;
                OnPropertyChanged("IdsContas");
            }
        }

        public bool IncluirTermosDeAberturaEEncerramento {
            get { return incluirTermosDeAberturaEEncerramento; }
            set {
                if (incluirTermosDeAberturaEEncerramento == value) {
                    return;
                }
                incluirTermosDeAberturaEEncerramento = value;
                OnPropertyChanged("IncluirTermosDeAberturaEEncerramento");
            }
        }

        public static void Copia(
            FiltroDoLivroRazaoIRPFDTO origem,
            FiltroDoLivroRazaoIRPFDTO destino) {
            // Assigning through the setters raises notifications on destino for each field that
            // changes.
            destino.DataInicial = origem.DataInicial;
            destino.DataFinal = origem.DataFinal;
            // ToList gives destino its own list, so later edits to origem's lists don't reach it;
            // a null list in origem throws here.
            destino.IdsEmpresas = origem.IdsEmpresas.ToList();
            destino.IdsContas = origem.IdsContas.ToList();
            destino.IncluirTermosDeAberturaEEncerramento = origem.IncluirTermosDeAberturaEEncerramento;
        }

        public FiltroDoLivroRazaoIRPFDTO Clona() {
            FiltroDoLivroRazaoIRPFDTO c = new FiltroDoLivroRazaoIRPFDTO();
            Copia(this, c);
            return c;
        }
    }
}

/*
 * Holds the filter for a stock balance report: a reference date, two flags and two id lists, each
 * raising a change notification through DTOBase only when the assigned value differs. Copia fills
 * one filter from another, giving the destination new copies of both id lists, and Clona builds a
 * fresh filter through Copia.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Domain.dto {
    /// <summary>
    /// Filtro para consulta do saldo do estoque
    /// </summary>
    public class FiltroDoRelatorioDeEstoqueDTO : DTOBase {

        /// <summary>
        /// Identificador da data de referência do filtro.
        /// </summary>
        private DateTime dataReferencia;

        public DateTime DataReferencia {
            get { return dataReferencia; }
            set {
                if(dataReferencia == value) {
                    return;
                }

                // SpecifyKind only relabels the value as UTC and keeps its ticks, so 10:00 local
                // is stored as 10:00 UTC; the check above ignores Kind, since DateTime equality
                // compares ticks only.
                dataReferencia = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("DataReferencia");
            }
        }

        /// <summary>
		/// Identificador se lista itens com saldo ou não.
		/// </summary>
		private bool listarItensSemSaldo;

        public bool IsListarItensSemSaldo {
            get { return listarItensSemSaldo; }
            set {
                if(listarItensSemSaldo == value) {
                    return;
                }

                listarItensSemSaldo = value;
                OnPropertyChanged("IsListarItensSemSaldo");
            }
        }

        /// <summary>
		/// Identificador se trás ou não as Ordens de Compra a receber.
		/// </summary>
		private bool incluirComprasAReceber;

        public bool IsIncluirComprasAReceber {
            get { return incluirComprasAReceber; }
            set {
                if(incluirComprasAReceber == value) {
                    return;
                }

                incluirComprasAReceber = value;
                OnPropertyChanged("IsIncluirComprasAReceber");
            }
        }

        /// <summary>
        /// Conjunto de identificadores de locais de armazenagem.
        /// </summary>
        private List<int> idsLocaisDeArmazenagem;

        public List<int> IdsLocaisDeArmazenagem {
            get { return idsLocaisDeArmazenagem; }
            set {
                // Reference comparison: a different list with the same contents still replaces the
                // field and notifies, while edits inside the current list raise nothing.
                if(idsLocaisDeArmazenagem == value) {
                    return;
                }

                idsLocaisDeArmazenagem = value;
                OnPropertyChanged("IdsLocaisDeArmazenagem");
            }
        }

        /// <summary>
        /// Conjunto de identificadores de grupos de estoque.
        /// </summary>
        private List<int> idsGruposDeEstoque;

        public List<int> IdsGruposDeEstoque {
            get { return idsGruposDeEstoque; }
            set {
                if(idsGruposDeEstoque == value) {
                    return;
                }

                idsGruposDeEstoque = value;
                OnPropertyChanged("IdsGruposDeEstoque");
            }
        }

        /// <summary>
        /// Both id lists in origem must be non-null because ToList is called on them; the new lists
        /// mean later edits in destino do not reach origem. Setters run, so destino notifies for
        /// changed values.
        /// </summary>
        public static void Copia(FiltroDoRelatorioDeEstoqueDTO origem, FiltroDoRelatorioDeEstoqueDTO destino) {
            destino.DataReferencia = origem.DataReferencia;
            destino.IdsGruposDeEstoque = origem.IdsGruposDeEstoque.ToList<int>();
            destino.IdsLocaisDeArmazenagem = origem.IdsLocaisDeArmazenagem.ToList<int>();
            destino.IsListarItensSemSaldo = origem.IsListarItensSemSaldo;
            destino.IsIncluirComprasAReceber = origem.IsIncluirComprasAReceber;
        }

        /// <summary>
        /// The clone starts with default fields and is filled by Copia, so the same non-null list
        /// rule applies.
        /// </summary>
        public FiltroDoRelatorioDeEstoqueDTO Clona() {
            FiltroDoRelatorioDeEstoqueDTO clonado = new FiltroDoRelatorioDeEstoqueDTO();
            FiltroDoRelatorioDeEstoqueDTO.Copia(this, clonado);
            return clonado;
        }
    }
}

/*
 * Filter of a date range and two id lists, for fornecedores and itens de estoque, that reports
 * changes through the inherited OnPropertyChanged. The list setters also announce the derived
 * Contem flags, which are read from those lists. Copia assigns through the public setters, so the
 * destination notifies for each changed value. Clona fills a fresh instance with Copia.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.dto {
    public class FiltroDoHistoricoDeComprasDTO : DTOBase{
        private DateTime _dataInicial;
        private DateTime _dataFinal;
        private List<int> _idsFornecedores;
        private List<int> _idsItensDeEstoque;

        /// <summary>
        /// ContemFornecedores is notified first because its value follows from the list just
        /// stored.
        /// </summary>
        public List<int> IdsFornecedores{ get { return _idsFornecedores; } set { if (_idsFornecedores == value) return; _idsFornecedores = value; OnPropertyChanged("ContemFornecedores");OnPropertyChanged("IdsFornecedores");}}

        public List<int> IdsItensDeEstoque{ get { return _idsItensDeEstoque; } set { if (_idsItensDeEstoque == value) return; _idsItensDeEstoque = value; OnPropertyChanged("ContemItensDeEstoque");OnPropertyChanged("IdsItensDeEstoque");}}

        public DateTime DataInicial{
            get{ return _dataInicial; }

            set{
                // DateTime.Equals compares ticks only, so the same instant with another Kind is
                // skipped; SpecifyKind relabels without shifting, so 10:00 Local is stored as
                // 10:00 Utc.
                if (DateTime.Equals(_dataInicial, value)) return;
                _dataInicial = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("DataInicial");
            }
        }

        public DateTime DataFinal{
            get { return _dataFinal; }

            set{
                if (DateTime.Equals(_dataFinal, value)) return;
                _dataFinal = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("DataFinal");
            }
        }

        public bool ContemFornecedores{get { return IdsFornecedores != null && IdsFornecedores.Any(); }}

        public bool ContemItensDeEstoque{get { return IdsItensDeEstoque != null && IdsItensDeEstoque.Any(); }}

        public static void Copia(FiltroDoHistoricoDeComprasDTO origem, FiltroDoHistoricoDeComprasDTO destino) {
            destino.DataInicial       = origem.DataInicial;
            destino.DataFinal         = origem.DataFinal;
            // ToList gives the destination its own list; a null list in origem throws
            // ArgumentNullException.
            destino.IdsFornecedores   = origem.IdsFornecedores.ToList();
            destino.IdsItensDeEstoque = origem.IdsItensDeEstoque.ToList();
        }

        public FiltroDoHistoricoDeComprasDTO Clona(){
            FiltroDoHistoricoDeComprasDTO c = new FiltroDoHistoricoDeComprasDTO();
            Copia(this, c);
            return c;
        }
    }
}

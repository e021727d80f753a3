/*
 * Holds a current-account statement for binding: the filter that produced it, account, holder and
 * period texts, the company id and the list of financial movements. Each of the four editing
 * methods changes Movimentacoes, reruns calculaSaldos to carry the running balance down the list,
 * then resets the list's bindings. Movimentacoes must be assigned before any of them is called.
 */
using System.ComponentModel;

namespace Domain.dto
{
    public class ExtratoDeContaCorrente : System.ComponentModel.INotifyPropertyChanged
    {
        private FiltroDoExtratoDeContaCorrente filtro;
        public FiltroDoExtratoDeContaCorrente Filtro
        {
            get { return this.filtro; }
            set
            {
                if (filtro != value)
                {
                    filtro = value;
                    OnPropertyChanged("Filtro");
                }
            }
        }

        private string descricaoDaConta;
        public string DescricaoDaConta
        {
            get { return this.descricaoDaConta; }
            set
            {
                if (!string.Equals(descricaoDaConta, value, System.StringComparison.Ordinal))
                {
                    descricaoDaConta = value;
                    OnPropertyChanged("DescricaoDaConta");
                }
            }
        }

        private string tipoDeConta;
        public string TipoDeConta
        {
            get { return this.tipoDeConta; }
            set
            {
                if (!string.Equals(tipoDeConta, value, System.StringComparison.Ordinal))
                {
                    tipoDeConta = value;
                    OnPropertyChanged("TipoDeConta");
                }
            }
        }

        private int idEmpresa;
        public int IdEmpresa
        {
            get { return this.idEmpresa; }
            set
            {
                if (idEmpresa != value)
                {
                    idEmpresa = value;
                    OnPropertyChanged("IdEmpresa");
                }
            }
        }

        private string nomeDoTitular;
        public string NomeDoTitular
        {
            get { return this.nomeDoTitular; }
            set
            {
                if (!string.Equals(nomeDoTitular, value, System.StringComparison.Ordinal))
                {
                    nomeDoTitular = value;
                    OnPropertyChanged("NomeDoTitular");
                }
            }
        }

        private string periodo;
        public string Periodo
        {
            get { return this.periodo; }
            set
            {
                if (!string.Equals(periodo, value, System.StringComparison.Ordinal))
                {
                    periodo = value;
                    OnPropertyChanged("Periodo");
                }
            }
        }

        private BindingList<Domain.entity.MovimentacaoFinanceira> movimentacoes;
        public BindingList<Domain.entity.MovimentacaoFinanceira> Movimentacoes
        {
            get { return this.movimentacoes; }
            set
            {
                if (movimentacoes != value)
                {
                    movimentacoes = value;
                    OnPropertyChanged("Movimentacoes");
                }
            }
        }
        public void IncluiLancamento(Domain.entity.MovimentacaoFinanceira movimentacao)
        {
            // Appends at the end; the new row's ValorSaldo is overwritten by calculaSaldos unless
            // it is a conciliation row.
            this.Movimentacoes.Add(movimentacao);
            this.calculaSaldos();
            // ResetBindings raises one reset notification so bound controls reread every row,
            // including the saldos calculaSaldos just changed on existing items.
            this.Movimentacoes.ResetBindings();
        }

        public void IncluiLancamento(int posicao, Domain.entity.MovimentacaoFinanceira movimentacao)
        {
            // posicao may equal Count to append; outside 0..Count the BindingList throws before
            // any balance is recomputed.
            this.Movimentacoes.Insert(posicao, movimentacao);
            this.calculaSaldos();
            this.Movimentacoes.ResetBindings();
        }

        public void SubstituiLancamento(int posicao, Domain.entity.MovimentacaoFinanceira movimentacao)
        {
            this.Movimentacoes[posicao] = movimentacao;
            this.calculaSaldos();
            this.Movimentacoes.ResetBindings();
        }

        public void ExcluiLancamento(int posicao)
        {
            this.Movimentacoes.RemoveAt(posicao);
            this.calculaSaldos();
            this.Movimentacoes.ResetBindings();
        }

        private void calculaSaldos()
        {
            // With no rows there is no seed balance to read, so nothing is recalculated.
            if (Movimentacoes.Count == 0) return;

            // The first row's stored saldo seeds the running total, and the loop then applies that
            // same row's entrada and saida to it too. Example: first row saldo 100 with neither
            // amount stays 100; a next row with entrada 50 gets 150; a following one with saida 30
            // gets 120.
            decimal saldoAnterior = Movimentacoes[0].ValorSaldo;

            //recalcula todos os itens
            foreach (Domain.entity.MovimentacaoFinanceira movimentacao in this.Movimentacoes)
            {
                // Conciliation rows keep their saldo and do not move the running total, so the row
                // after one continues from the last non-conciliation balance.
                if (movimentacao.IsConciliacao) continue;
                // A missing entrada or saida counts as zero.
                movimentacao.ValorSaldo = saldoAnterior
                    + (movimentacao.ValorEntrada.HasValue ? movimentacao.ValorEntrada.Value : 0)
                    - (movimentacao.ValorSaida.HasValue ? movimentacao.ValorSaida.Value : 0);

                saldoAnterior = movimentacao.ValorSaldo;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate first means a subscriber that detaches between the null check
            // and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

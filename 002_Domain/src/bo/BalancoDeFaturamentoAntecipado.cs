/*
 * Holds one row per company and client for an advance billing balance, plus a final total row. The
 * total row's credits and debits are recomputed, as sums over all other rows, whenever the list is
 * loaded or replaced. Filtro carries the selection criteria and raises change notifications,
 * including for a summary text derived from the two balance flags. Detalhe adds to the mapped view
 * row a flag marking the total row and a computed balance. The constructor seeds the total row,
 * and both loading methods assume that the last item of Detalhes is that row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Domain;
using Domain.view;
using System.Data.Linq;

namespace Domain.bo
{
    public class BalancoDeFaturamentoAntecipado
    {
        #region Submodels

        public class Filtro : System.ComponentModel.INotifyPropertyChanged
        {
            #region Variáveis

            private List<int> idsEmpresas;
            private string nomesDasEmpresas;
            private Boolean considerarComSaldo;
            private Boolean considerarSemSaldo;

            #endregion
            #region Propriedades
            public List<int> IdsEmpresas
            {
                get
                {
                    return idsEmpresas;
                }
                set
                {
                    // Lists are compared by reference, so changing the contents of the same list
                    // instance raises no notification.
                    if (idsEmpresas == value)
                        return;

                    this.idsEmpresas = value;
                    this.OnPropertyChanged("IdsEmpresas");
                }
            }

            public string NomesDasEmpresas
            {
                get { return nomesDasEmpresas; }
                set
                {
                    if (nomesDasEmpresas == value)
                        return;

                    this.nomesDasEmpresas = value;
                    this.OnPropertyChanged("NomesDasEmpresas");
                }
            }

            public bool ConsiderarComSaldo
            {
                get { return considerarComSaldo; }
                set
                {
                    if (considerarComSaldo == value)
                        return;

                    this.considerarComSaldo = value;
                    // TextoSituacao is derived from both flags, so its listeners are told too,
                    // even though it has no setter.
                    this.OnPropertyChanged("TextoSituacao");
                    this.OnPropertyChanged("ConsiderarComSaldo");
                }
            }

            public bool ConsiderarSemSaldo
            {
                get { return considerarSemSaldo; }
                set
                {
                    if (considerarSemSaldo == value)
                        return;

                    this.considerarSemSaldo = value;
                    // Same reason as in ConsiderarComSaldo: the summary text changes whenever
                    // either flag does.
                    this.OnPropertyChanged("TextoSituacao");
                    this.OnPropertyChanged("ConsiderarSemSaldo");
                }
            }

            public string TextoSituacao
            {
                get
                {
                    string texto = string.Empty;

                    if (ConsiderarComSaldo)
                        texto += "Com saldo, ";

                    if (ConsiderarSemSaldo)
                        texto += "Sem saldo, ";

                    // Drops the trailing ", " from the last part. With both flags on, "Com saldo,
                    // Sem saldo, " becomes "Com saldo, Sem saldo"; with neither flag on, the
                    // result is the empty string.
                    if (texto.Length > 0)
                        texto = texto.Substring(0, texto.Length - 2);

                    return texto;
                }
            }
            #endregion

            #region NotifyPropertyChanges

            public event PropertyChangedEventHandler PropertyChanged;

            public virtual void OnPropertyChanged(string propertyName)
            {
                // Copying the delegate to a local first means a handler removed between the null
                // check and the call cannot cause a null invocation.
                PropertyChangedEventHandler handler = PropertyChanged;
                if (handler != null)
                    handler(this, new PropertyChangedEventArgs(propertyName));
            }
            #endregion
        }

        public class Detalhe : Domain.view.BalancoDeFaturamentoAntecipadoView
        {
            #region Variáveis

            private bool isTotal;
            #endregion
            #region Propriedades

            public bool IsTotal
            {
                get { return isTotal; }
                set
                {
                    if (isTotal == value)
                        return;

                    this.isTotal = value;
                    this.OnPropertyChanged("IsTotal");
                }
            }

            /// <summary>
            /// Computed on each read, and no PropertyChanged is raised for it when credits or
            /// debits change. For example, credits 100 and debits 40 give 60; on the total row it
            /// is the overall balance.
            /// </summary>
            public decimal ValorSaldo
            {
                get
                {
                    return this.ValorCreditos - this.ValorDebitos;
                }
            }
            #endregion
        }
        #endregion

        #region Propriedades

        public BindingList<Detalhe> Detalhes { get; set; }

        #endregion

        #region Construtores

        public BalancoDeFaturamentoAntecipado()
        {
            this.Detalhes = new BindingList<Detalhe>();
            // Seeds the invariant that the total row is the last item, which CarregaDetalhes,
            // SubstituiDetalhes and calculaTotais all rely on.
            this.Detalhes.Add(new Detalhe { NomeDaEmpresa = "TOTAL", IsTotal = true });
        }
        #endregion

        #region Métodos

        public void CarregaDetalhes(List<Detalhe> detalhes)
        {
            // Keeps the existing total row object, so it is carried into the new list rather than
            // recreated.
            Detalhe ultimaLinha = this.Detalhes.Last();

            // Replaces the list instance, so anything bound to the old BindingList does not see
            // the new rows. BindingList wraps the given list, so appending the total row also adds
            // it to the caller's list.
            this.Detalhes = new BindingList<Detalhe>(detalhes);
            this.Detalhes.Add(ultimaLinha);

            this.calculaTotais();
        }

        public void SubstituiDetalhes(IEnumerable<Detalhe> detalhes)
        {
            // Unlike CarregaDetalhes, this keeps the same BindingList instance and refills it, so
            // bound controls receive change events.
            Detalhe ultimaLinha = this.Detalhes.Last();

            this.Detalhes.Clear();
            foreach (Detalhe d in detalhes)
            {
                this.Detalhes.Add(d);
            }

            this.Detalhes.Add(ultimaLinha);

            this.calculaTotais();
        }

        private void calculaTotais()
        {
            // Only rows without IsTotal are summed, so the total row never counts itself. With no
            // detail rows, both sums are 0.
            Detalhe ultimaLinha = this.Detalhes.Last();

            ultimaLinha.ValorCreditos = (from d in this.Detalhes
                                         where !d.IsTotal
                                         select d.ValorCreditos).Sum();

            ultimaLinha.ValorDebitos = (from d in this.Detalhes
                                        where !d.IsTotal
                                        select d.ValorDebitos).Sum();
        }
        #endregion
    }
}

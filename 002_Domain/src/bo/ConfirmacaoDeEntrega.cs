/*
 * Models a delivery confirmation that compares what left with what arrived, both per line item and
 * per package, and keeps the differences current as values are entered. Each nested Item and
 * Volume holds outgoing ("Saida") figures beside incoming ("Entrada") ones. Every setter that
 * touches either side reruns the matching calcula method. That method writes an absolute
 * difference and a percentage back through other setters, so each derived property raises its own
 * change event. The outer object owns one BindingList of each kind and listens to the item list,
 * so an edit inside any item surfaces as a change of the aggregated ValorTotalEntrada. Every
 * setter except TimeStamp's returns early on an unchanged value, which keeps these recalculation
 * chains from firing redundant notifications.
 */
using System;
using System.Linq;
using System.ComponentModel;

namespace Domain.bo
{
    public class ConfirmacaoDeEntrega : BusinessObjectBase
    {
        /// <summary>
        /// One line of the confirmation. The outgoing side is non-nullable and always has a value.
        /// The incoming side is nullable, and while an incoming value is null its differences are
        /// null too. ValorTotalEntrada is normally derived from incoming quantity times incoming
        /// unit price.
        /// </summary>
        public class Item : INotifyPropertyChanged
        {
            private int id;
            private int idConfirmacao;
            private int idItemDeNota;
            private string nomeDoItemDeEstoque;
            private string abreviaturaDaUnidadeDeMedida;
            private decimal quantidadeSaida;
            private decimal valorUnitarioSaida;
            private decimal valorTotalSaida;
            /// <summary>
            /// Incoming counterparts of the outgoing values above; null means the value has not
            /// been informed, not zero.
            /// </summary>
            private decimal? quantidadeEntrada;
            private decimal? valorUnitarioEntrada;
            private decimal? valorTotalEntrada;

            /// <summary>
            /// The calcula methods write these derived results through their property setters so
            /// that each change is notified. Their public setters can overwrite them, but the next
            /// recalculation replaces such values.
            /// </summary>
            private decimal? diferencaQuantidade;
            private decimal? diferencaValorUnitario;
            private decimal? diferencaValorTotal;
            private decimal? diferencaQuantidadePerc;
            private decimal? diferencaValorUnitarioPerc;
            private decimal? diferencaValorTotalPerc;

            public int Id
            {
                get { return id; }
                set
                {
                    // The equality guard stops a same-value assignment from raising
                    // PropertyChanged.
                    if (id == value) return;
                    id = value;
                    OnPropertyChanged("Id");
                }
            }

            public int IdConfirmacao
            {
                get { return idConfirmacao; }
                set
                {
                    if (idConfirmacao == value) return;
                    idConfirmacao = value;
                    OnPropertyChanged("IdConfirmacao");
                }
            }

            public int IdItemDeNota
            {
                get { return idItemDeNota; }
                set
                {
                    if (idItemDeNota == value) return;
                    idItemDeNota = value;
                    OnPropertyChanged("IdItemDeNota");
                }
            }

            public string NomeDoItemDeEstoque
            {
                get { return nomeDoItemDeEstoque;}
                set
                {
                    // An ordinal comparison means a change in letter case alone still counts as a
                    // change and is notified.
                    if (string.Equals(nomeDoItemDeEstoque, value, StringComparison.Ordinal)) return;
                    nomeDoItemDeEstoque = value;
                    // DescricaoDoItemDeEstoque has no setter and is built from this name, so its
                    // event is raised here for bound views to re-read it. The unit abbreviation
                    // setter does the same.
                    OnPropertyChanged("DescricaoDoItemDeEstoque");
                    OnPropertyChanged("NomeDoItemDeEstoque");
                }
            }

            public string AbreviaturaDaUnidadeDeMedida
            {
                get { return abreviaturaDaUnidadeDeMedida; }
                set
                {
                    if (string.Equals(abreviaturaDaUnidadeDeMedida, value, StringComparison.Ordinal)) return;
                    abreviaturaDaUnidadeDeMedida = value;
                    OnPropertyChanged("DescricaoDoItemDeEstoque");
                    OnPropertyChanged("AbreviaturaDaUnidadeDeMedida");
                }
            }

            /// <summary>
            /// Built on every read. For example, name "A" and abbreviation "KG" give "A - KG"; a
            /// null part formats as empty, giving " - KG".
            /// </summary>
            public string DescricaoDoItemDeEstoque { get { return string.Format("{0} - {1}", NomeDoItemDeEstoque, AbreviaturaDaUnidadeDeMedida); } }

            public decimal QuantidadeSaida
            {
                get { return quantidadeSaida; }
                set 
                {
                    // decimal.Equals compares by value, so replacing 1.0 with 1.00 counts as no
                    // change and skips the recalculation.
                    if (decimal.Equals(quantidadeSaida, value)) return; 
                    quantidadeSaida = value;
                    OnPropertyChanged("QuantidadeSaida");
                    // Only the quantity difference depends on this value. ValorTotalSaida is not
                    // derived from it and must be set separately.
                    calculaDiferencaQuantidade();
                }
            }

            public decimal ValorUnitarioSaida
            {
                get { return valorUnitarioSaida; }
                set 
                {
                    if (decimal.Equals(valorUnitarioSaida, value)) return; 
                    valorUnitarioSaida = value;
                    OnPropertyChanged("ValorUnitarioSaida");
                    calculaDiferencaValorUnitario();
                }
            }

            public decimal ValorTotalSaida
            {
                get { return valorTotalSaida; }
                set 
                {
                    if (decimal.Equals(valorTotalSaida, value)) return; 
                    valorTotalSaida = value;
                    OnPropertyChanged("ValorTotalSaida");
                    calculaDiferencaValorTotal();
                }
            }

            public decimal? QuantidadeEntrada
            {
                get { return quantidadeEntrada; }
                set 
                {
                    if (Nullable.Equals(quantidadeEntrada, value)) return; 
                    quantidadeEntrada = value;
                    OnPropertyChanged("QuantidadeEntrada");
                    // The quantity difference is updated first, then the incoming total. The
                    // total's setter in turn reruns calculaDiferencaValorTotal, so one assignment
                    // here can update up to five derived properties.
                    calculaDiferencaQuantidade();
                    calculaValorTotalEntrada();
                }
            }

            public decimal? ValorUnitarioEntrada
            {
                get { return valorUnitarioEntrada; }
                set 
                {
                    if (Nullable.Equals(valorUnitarioEntrada, value)) return; 
                    valorUnitarioEntrada = value;
                    OnPropertyChanged("ValorUnitarioEntrada");
                    // The unit price difference comes first; the incoming total is then recomputed
                    // from the new price and the current incoming quantity.
                    calculaDiferencaValorUnitario();
                    calculaValorTotalEntrada();
                }
            }

            public decimal? ValorTotalEntrada
            {
                get { return valorTotalEntrada; }
                set 
                {
                    // A value assigned directly stays only until the next change to
                    // QuantidadeEntrada or ValorUnitarioEntrada. That change replaces it with the
                    // computed product, or with null when either factor is missing.
                    if (Nullable.Equals(valorTotalEntrada, value)) return; 
                    valorTotalEntrada = value;
                    OnPropertyChanged("ValorTotalEntrada");
                    calculaDiferencaValorTotal();
                }
            }

            /// <summary>
            /// Incoming minus outgoing quantity, so a positive value means more arrived than left.
            /// </summary>
            public decimal? DiferencaQuantidade
            {
                get { return diferencaQuantidade; }
                set 
                {
                    if (Nullable.Equals(diferencaQuantidade, value)) return; 
                    diferencaQuantidade = value;
                    OnPropertyChanged("DiferencaQuantidade");
                }
            }

            public decimal? DiferencaValorUnitario
            {
                get { return diferencaValorUnitario; }
                set 
                {
                    if (Nullable.Equals(diferencaValorUnitario, value)) return; 
                    diferencaValorUnitario = value;
                    OnPropertyChanged("DiferencaValorUnitario");
                }
            }

            public decimal? DiferencaValorTotal
            {
                get { return diferencaValorTotal; }
                set 
                {
                    if (Nullable.Equals(diferencaValorTotal, value)) return; 
                    diferencaValorTotal = value;
                    OnPropertyChanged("DiferencaValorTotal");
                }
            }

            /// <summary>
            /// Percentage relative to the outgoing quantity, rounded to two places. It is 0, not
            /// null, when the outgoing quantity is zero.
            /// </summary>
            public decimal? DiferencaQuantidadePerc
            {
                get { return diferencaQuantidadePerc; }
                set 
                {
                    if (Nullable.Equals(diferencaQuantidadePerc, value)) return; 
                    diferencaQuantidadePerc = value;
                    OnPropertyChanged("DiferencaQuantidadePerc");
                }
            }

            public decimal? DiferencaValorUnitarioPerc
            {
                get { return diferencaValorUnitarioPerc; }
                set 
                {
                    if (Nullable.Equals(diferencaValorUnitarioPerc, value)) return; 
                    diferencaValorUnitarioPerc = value;
                    OnPropertyChanged("DiferencaValorUnitarioPerc");
                }
            }

            public decimal? DiferencaValorTotalPerc
            {
                get { return diferencaValorTotalPerc; }
                set 
                {
                    if (Nullable.Equals(diferencaValorTotalPerc, value)) return; 
                    diferencaValorTotalPerc = value;
                    OnPropertyChanged("DiferencaValorTotalPerc");
                }
            }

            /// <summary>
            /// With QuantidadeSaida 10 and QuantidadeEntrada 12, this yields DiferencaQuantidade 2
            /// and a percentage of 2 / 10 * 100 = 20.00. An entrada of 9 gives -1 and -10.00. A
            /// missing entrada clears both results to null instead of leaving stale numbers.
            /// </summary>
            private void calculaDiferencaQuantidade()
            {
                if (!QuantidadeEntrada.HasValue)
                {
                    DiferencaQuantidade = null;
                    DiferencaQuantidadePerc = null;
                    return;
                }
                DiferencaQuantidade = QuantidadeEntrada.Value - QuantidadeSaida;
                // The zero test avoids a DivideByZeroException. decimal.Round uses banker's
                // rounding by default, so an exact midpoint such as 12.345 becomes 12.34.
                DiferencaQuantidadePerc = QuantidadeSaida == 0 ? 0 : decimal.Round((DiferencaQuantidade.Value / QuantidadeSaida) * 100, 2);
            }

            /// <summary>
            /// Same pattern for unit price: saida 3.00 and entrada 2.50 give -0.50, and -0.5 / 3 *
            /// 100 = -16.666… rounds to -16.67.
            /// </summary>
            private void calculaDiferencaValorUnitario()
            {
                if (!ValorUnitarioEntrada.HasValue)
                {
                    DiferencaValorUnitario = null;
                    DiferencaValorUnitarioPerc = null;
                    return;
                }
                DiferencaValorUnitario = ValorUnitarioEntrada.Value - ValorUnitarioSaida;
                DiferencaValorUnitarioPerc = ValorUnitarioSaida == 0 ? 0 : decimal.Round((DiferencaValorUnitario.Value / ValorUnitarioSaida) * 100, 2);
            }

            /// <summary>
            /// Reached from ValorTotalSaida's setter and from ValorTotalEntrada's setter. That
            /// includes the case where calculaValorTotalEntrada assigns the total, so totals stay
            /// compared whichever side changes.
            /// </summary>
            private void calculaDiferencaValorTotal()
            {
                if (!ValorTotalEntrada.HasValue)
                {
                    DiferencaValorTotal = null;
                    DiferencaValorTotalPerc = null;
                    return;
                }
                DiferencaValorTotal = ValorTotalEntrada.Value - ValorTotalSaida;
                DiferencaValorTotalPerc = ValorTotalSaida == 0 ? 0 : decimal.Round((DiferencaValorTotal.Value / ValorTotalSaida) * 100, 2);
            }

            /// <summary>
            /// With QuantidadeEntrada 12 and ValorUnitarioEntrada 2.50, the total is 30.00; against
            /// a ValorTotalSaida of 30.00 that leaves a total difference of 0 and 0. If either
            /// factor is missing, the total becomes null, and through the setter the total
            /// differences become null as well.
            /// </summary>
            private void calculaValorTotalEntrada()
            {
                if (!QuantidadeEntrada.HasValue || !ValorUnitarioEntrada.HasValue)
                {
                    ValorTotalEntrada = null;
                    return;
                }
                // The product is rounded to two places before storage, so the total difference
                // compares already-rounded amounts.
                ValorTotalEntrada = decimal.Round(QuantidadeEntrada.Value * ValorUnitarioEntrada.Value, 2);
            }

            public event PropertyChangedEventHandler PropertyChanged;

            public virtual void OnPropertyChanged(string propertyName)
            {
                // The delegate is copied to a local so a handler removed on another thread between
                // the null check and the call cannot cause a NullReferenceException.
                PropertyChangedEventHandler tempEvent = PropertyChanged;
                if (tempEvent != null)
                {
                    tempEvent(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }

        /// <summary>
        /// One package line. Unlike Item, both sides are nullable and quantities are whole numbers.
        /// No total is derived: quantity, gross weight and net weight are each compared
        /// independently.
        /// </summary>
        public class Volume : INotifyPropertyChanged
        {
            private int id;
            private int idConfirmacao;
            private int idNota;
            private int idVolumeDeNota;
            private string especie;
            private int? quantidadeSaida;
            private decimal? pesoBrutoSaida;
            private decimal? pesoLiquidoSaida;
            private int? quantidadeEntrada;
            private decimal? pesoBrutoEntrada;
            private decimal? pesoLiquidoEntrada;
            /// <summary>
            /// The quantity difference stays a whole number, while all three percentages are
            /// decimal.
            /// </summary>
            private int? diferencaQuantidade;
            private decimal? diferencaPesoBruto;
            private decimal? diferencaPesoLiquido;
            private decimal? diferencaQuantidadePerc;
            private decimal? diferencaPesoBrutoPerc;
            private decimal? diferencaPesoLiquidoPerc;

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

            public int IdConfirmacao
            {
                get { return idConfirmacao; }
                set
                {
                    if (idConfirmacao == value) return;
                    idConfirmacao = value;
                    OnPropertyChanged("IdConfirmacao");
                }
            }

            public int IdNota
            {
                get { return idNota; }
                set
                {
                    if (idNota == value) return;
                    idNota = value;
                    OnPropertyChanged("IdNota");
                }
            }

            public int IdVolumeDeNota
            {
                get { return idVolumeDeNota; }
                set
                {
                    if (idVolumeDeNota == value) return;
                    idVolumeDeNota = value;
                    OnPropertyChanged("IdVolumeDeNota");
                }
            }

            public string Especie
            {
                get { return especie;}
                set
                {
                    if (string.Equals(especie, value, StringComparison.Ordinal)) return;
                    especie = value;
                    OnPropertyChanged("Especie");
                }
            }

            public int? QuantidadeSaida
            {
                get { return quantidadeSaida; }
                set 
                {
                    if (Nullable.Equals(quantidadeSaida, value)) return; 
                    quantidadeSaida = value;
                    OnPropertyChanged("QuantidadeSaida");
                    // Recomputed here and from QuantidadeEntrada, since the difference needs both
                    // sides.
                    calculaDiferencaQuantidade();
                }
            }

            public decimal? PesoBrutoSaida
            {
                get { return pesoBrutoSaida; }
                set 
                {
                    if (Nullable.Equals(pesoBrutoSaida, value)) return; 
                    pesoBrutoSaida = value;
                    OnPropertyChanged("PesoBrutoSaida");
                    calculaDiferencaPesoBruto();
                }
            }

            public decimal? PesoLiquidoSaida
            {
                get { return pesoLiquidoSaida; }
                set 
                {
                    if (Nullable.Equals(pesoLiquidoSaida, value)) return;
                    pesoLiquidoSaida = value;
                    OnPropertyChanged("PesoLiquidoSaida");
                    calculaDiferencaPesoLiquido();
                }
            }
            
            public int? QuantidadeEntrada
            {
                get { return quantidadeEntrada; }
                set 
                {
                    if (Nullable.Equals(quantidadeEntrada, value)) return; 
                    quantidadeEntrada = value;
                    OnPropertyChanged("QuantidadeEntrada");
                    calculaDiferencaQuantidade();
                }
            }

            public decimal? PesoBrutoEntrada
            {
                get { return pesoBrutoEntrada; }
                set 
                {
                    if (Nullable.Equals(pesoBrutoEntrada, value)) return; 
                    pesoBrutoEntrada = value;
                   OnPropertyChanged("PesoBrutoEntrada");
                   calculaDiferencaPesoBruto();
                }
            }

            public decimal? PesoLiquidoEntrada
            {
                get { return pesoLiquidoEntrada; }
                set 
                {
                    if (Nullable.Equals(pesoLiquidoEntrada, value)) return; 
                    pesoLiquidoEntrada = value;
                    OnPropertyChanged("PesoLiquidoEntrada");
                    calculaDiferencaPesoLiquido();
                }
            }

            public int? DiferencaQuantidade
            {
                get { return diferencaQuantidade; }
                set 
                {
                    if (Nullable.Equals(diferencaQuantidade, value)) return; 
                    diferencaQuantidade = value;
                    OnPropertyChanged("DiferencaQuantidade");
                }
            }

            public decimal? DiferencaPesoBruto
            {
                get { return diferencaPesoBruto; }
                set 
                {
                    if (Nullable.Equals(diferencaPesoBruto, value)) return; 
                    diferencaPesoBruto = value;
                    OnPropertyChanged("DiferencaPesoBruto");
                }
            }

            public decimal? DiferencaPesoLiquido
            {
                get { return diferencaPesoLiquido; }
                set 
                {
                    if (Nullable.Equals(diferencaPesoLiquido, value)) return; 
                    diferencaPesoLiquido = value;
                    OnPropertyChanged("DiferencaPesoLiquido");
                }
            }

            public decimal? DiferencaQuantidadePerc
            {
                get { return diferencaQuantidadePerc; }
                set 
                {
                    if (Nullable.Equals(diferencaQuantidadePerc, value)) return; 
                    diferencaQuantidadePerc = value;
                    OnPropertyChanged("DiferencaQuantidadePerc");
                }
            }

            public decimal? DiferencaPesoBrutoPerc
            {
                get { return diferencaPesoBrutoPerc; }
                set
                {
                    if (Nullable.Equals(diferencaPesoBrutoPerc, value)) return;
                    diferencaPesoBrutoPerc = value;
                    OnPropertyChanged("DiferencaPesoBrutoPerc");
                }
            }

            public decimal? DiferencaPesoLiquidoPerc
            {
                get { return diferencaPesoLiquidoPerc; }
                set
                {
                    if (Nullable.Equals(diferencaPesoLiquidoPerc, value)) return;
                    diferencaPesoLiquidoPerc = value;
                    OnPropertyChanged("DiferencaPesoLiquidoPerc");
                }
            }

            /// <summary>
            /// Both sides must be present; with only the outgoing quantity set, both results stay
            /// null.
            /// </summary>
            private void calculaDiferencaQuantidade()
            {
                if (!QuantidadeEntrada.HasValue || !QuantidadeSaida.HasValue)
                {
                    DiferencaQuantidade = null;
                    DiferencaQuantidadePerc = null;
                    return;
                }
                DiferencaQuantidade = QuantidadeEntrada.Value - QuantidadeSaida.Value;
                // The casts to decimal matter. With saida 4 and entrada 5, the difference is 1,
                // and integer division would truncate 1 / 4 to 0. In decimal it is 0.25 * 100 =
                // 25.00. The comparison with 0 on the nullable is safe because both values were
                // checked above.
                DiferencaQuantidadePerc = QuantidadeSaida == 0 ? 0 : decimal.Round(((decimal) DiferencaQuantidade.Value / (decimal) QuantidadeSaida.Value) * 100, 2);
            }
            
            /// <summary>
            /// Gross weight: saida 100.0 and entrada 98.5 give -1.5 and a percentage of -1.50. A
            /// zero outgoing weight yields 0 rather than a division.
            /// </summary>
            private void calculaDiferencaPesoBruto()
            {
                if (!PesoBrutoEntrada.HasValue || !PesoBrutoSaida.HasValue)
                {
                    DiferencaPesoBruto = null;
                    DiferencaPesoBrutoPerc = null;
                    return;
                }
                DiferencaPesoBruto = PesoBrutoEntrada.Value - PesoBrutoSaida.Value;
                DiferencaPesoBrutoPerc = PesoBrutoSaida==0 ? 0 : decimal.Round((DiferencaPesoBruto.Value / PesoBrutoSaida.Value) * 100,2);
            }

            /// <summary>
            /// Net weight follows the same rule and does not depend on gross weight.
            /// </summary>
            private void calculaDiferencaPesoLiquido()
            {
                if (!PesoLiquidoEntrada.HasValue || !PesoLiquidoSaida.HasValue)
                {
                    DiferencaPesoLiquido = null;
                    DiferencaPesoLiquidoPerc = null;
                    return;
                }
                DiferencaPesoLiquido = PesoLiquidoEntrada.Value - PesoLiquidoSaida.Value;
                DiferencaPesoLiquidoPerc = PesoLiquidoSaida == 0 ? 0 : decimal.Round((DiferencaPesoLiquido.Value / PesoLiquidoSaida.Value) * 100, 2);
            }

            public event PropertyChangedEventHandler PropertyChanged;

            public virtual void OnPropertyChanged(string propertyName)
            {
                PropertyChangedEventHandler tempEvent = PropertyChanged;
                if (tempEvent != null)
                {
                    tempEvent(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }

        public int Id { get { return id; } set { if (id == value) return; id = value; OnPropertyChanged("Id"); } }

        /// <summary>
        /// No equality guard here: every assignment raises TimeStamp, even with the same array.
        /// </summary>
        public byte[] TimeStamp { get { return timeStamp; } set { timeStamp = value; OnPropertyChanged("TimeStamp"); } }

        public int IdNota { get { return idNota; } set { if (idNota == value) return; idNota = value; OnPropertyChanged("IdNota"); } }

        /// <summary>
        /// DateTime.Equals compares ticks only and ignores Kind, so a value with the same ticks but
        /// a different Kind is treated as unchanged. SpecifyKind relabels without converting: a
        /// local 10:00 is stored as 10:00 UTC.
        /// </summary>
        public DateTime DataDeEmissao { get { return dataDeEmissao; } set { if (DateTime.Equals(dataDeEmissao, value)) return; dataDeEmissao = DateTime.SpecifyKind(value, DateTimeKind.Utc); OnPropertyChanged("DataDeEmissao"); } }

        public DateTime DataDaEntrega { get { return dataDaEntrega; } set { if (DateTime.Equals(dataDaEntrega, value)) return; dataDaEntrega = DateTime.SpecifyKind(value, DateTimeKind.Utc); OnPropertyChanged("DataDaEntrega"); } }

        /// <summary>
        /// String properties compare ordinally, so any difference in case or characters counts as a
        /// change.
        /// </summary>
        public string NumeroNFSaida { get { return numeroNFSaida; } set { if (string.Equals(numeroNFSaida, value, StringComparison.Ordinal)) return; numeroNFSaida = value; OnPropertyChanged("NumeroNFSaida"); } }

        public string NomeDaEmpresa { get { return nomeDaEmpresa; } set { if (string.Equals(nomeDaEmpresa, value, StringComparison.Ordinal)) return; nomeDaEmpresa = value; OnPropertyChanged("NomeDaEmpresa"); } }

        public string NomeDoCliente { get { return nomeDoCliente; } set { if (string.Equals(nomeDoCliente, value, StringComparison.Ordinal)) return; nomeDoCliente = value; OnPropertyChanged("NomeDoCliente"); } }

        public string NumeroNFEntrada { get { return numeroNFEntrada; } set { if (string.Equals(numeroNFEntrada, value, StringComparison.Ordinal)) return; numeroNFEntrada = value; OnPropertyChanged("NumeroNFEntrada"); } }

        public string NumeroRomaneioEntrada { get { return numeroRomaneioEntrada; } set { if (string.Equals(numeroRomaneioEntrada, value, StringComparison.Ordinal)) return; numeroRomaneioEntrada = value; OnPropertyChanged("NumeroRomaneioEntrada"); } }

        public string NumeroTicketEntrada { get { return numeroTicketEntrada; } set { if (string.Equals(numeroTicketEntrada, value, StringComparison.Ordinal)) return; numeroTicketEntrada = value; OnPropertyChanged("NumeroTicketEntrada"); } }

        public string Observacoes { get { return observacoes; } set { if (string.Equals(observacoes, value, StringComparison.Ordinal)) return; observacoes = value; OnPropertyChanged("Observacoes"); } }

        private int id;
        private DateTime dataDeEmissao;
        private DateTime dataDaEntrega;
        private int idNota;
        private byte[] timeStamp;
        private string numeroNFSaida;
        private string nomeDaEmpresa;
        private string nomeDoCliente;
        private string numeroNFEntrada;
        private string numeroRomaneioEntrada;
        private string numeroTicketEntrada;
        private string observacoes;

        /// <summary>
        /// Recomputed on each read from the items. For example, item totals 30.00, null and 12.50
        /// give 42.50, because items without an incoming total add nothing. A null or empty list
        /// gives 0. With no backing field, change notices come from the Itens setter and
        /// itens_ListChanged.
        /// </summary>
        public decimal ValorTotalEntrada
        {
            get
            {
                return Itens == null || !Itens.Any() ? 0 : Itens.Where(i => i.ValorTotalEntrada.HasValue).Sum(i => i.ValorTotalEntrada.Value);
            }
        }

        private BindingList<Item> itens;

        public BindingList<Item> Itens
        {
            get { return itens; }
            set
            {
                // The old list is detached first, so edits in a list this object no longer holds
                // stop raising notifications here. Attaching the new list keeps the aggregate
                // live.
                if (itens == value) return;
                if (itens != null) itens.ListChanged -= itens_ListChanged;
                itens = value;
                if (itens != null) itens.ListChanged += itens_ListChanged;
                // Replacing the list changes the whole set of items, so the aggregate is announced
                // together with Itens.
                OnPropertyChanged("ValorTotalEntrada");
                OnPropertyChanged("Itens");
            }
        }

        /// <summary>
        /// BindingList raises ListChanged on add, remove and reset. It also raises ItemChanged when
        /// a contained Item raises PropertyChanged, so editing one item's QuantidadeEntrada ends up
        /// here. The notice fires for any such change, even one such as a name edit that leaves the
        /// total unchanged.
        /// </summary>
        private void itens_ListChanged(object sender, ListChangedEventArgs e)
        {
            OnPropertyChanged("ValorTotalEntrada");
        }

        private BindingList<Volume> volumes;

        /// <summary>
        /// No ListChanged subscription here, because nothing on the outer object aggregates
        /// volumes.
        /// </summary>
        public BindingList<Volume> Volumes
        {
            get { return volumes; }
            set
            {
                if (volumes == value) return;
                volumes = value;
                OnPropertyChanged("Volumes");
            }
        }

        /// <summary>
        /// Both lists are assigned through their properties so the item list handler gets attached.
        /// Right after construction neither list is null, though the setters accept null later.
        /// </summary>
        public ConfirmacaoDeEntrega()
            : base()
        {
            Itens = new BindingList<Item>();
            Volumes = new BindingList<Volume>();
        }

    }
}

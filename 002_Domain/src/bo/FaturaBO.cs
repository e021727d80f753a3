/*
 * Holds an invoice as a data contract whose setters call OnPropertyChanged, most of them only when
 * the value changes. Setting Itens or Descontos moves a ListChanged handler from the old list to
 * the new one. That handler, the commercial-discount and freight setters and the Observing setter
 * all call recalcula, which rewrites the totals and the value of each percentage discount. While
 * Observing is false, recalcula does nothing, so values can be filled first and the totals worked
 * out once it is turned on. The Vincula methods stamp one value on every parcel, and the Contem
 * methods test the items' origin types.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using Domain.entity;

namespace Domain.bo
{
    /// <summary>
    /// An invoice (sales or services) with its items, its discounts and its parcels (duplicatas),
    /// each parcel becoming a receivable. While Observing is on, the totals follow the items, the
    /// discounts, the commercial discount and the freight: the items' net values form the base of
    /// the percentage discounts, and the net total is that base less the discounts plus freight.
    /// </summary>
    [DataContract]
    public class FaturaBO : BusinessObjectBase
    {
        private int _id;
        [DataMember]
        public int Id
        {
            get { return _id; }
            set { if (_id == value) return; _id = value; OnPropertyChanged("Id"); }
        }

        /// <summary>
        /// Unlike the other setters, this one has no equality check, so every assignment, even of
        /// the same array, calls OnPropertyChanged.
        /// </summary>
        private byte[] _timeStamp;
        [DataMember]
        public byte[] TimeStamp
        {
            get { return _timeStamp; }
            set { _timeStamp = value; OnPropertyChanged("TimeStamp"); }
        }

        private string _tipoDeFatura;
        [DataMember]
        public string TipoDeFatura
        {
            get { return _tipoDeFatura; }
            set { if (_tipoDeFatura == value) return; _tipoDeFatura = value; OnPropertyChanged("TipoDeFatura"); }
        }

        private DateTime _dataDeEmissao;
        [DataMember]
        public DateTime DataDeEmissao
        {
            get { return _dataDeEmissao; }
            set { if (_dataDeEmissao == value) return; _dataDeEmissao = value; OnPropertyChanged("DataDeEmissao"); }
        }

        private int _idEmpresa;
        [DataMember]
        public int IdEmpresa
        {
            get { return _idEmpresa; }
            set { if (_idEmpresa == value) return; _idEmpresa = value; OnPropertyChanged("IdEmpresa"); }
        }

        private string _nomeDaEmpresa;
        [DataMember]
        public string NomeDaEmpresa
        {
            get { return _nomeDaEmpresa; }
            set { if (_nomeDaEmpresa == value) return; _nomeDaEmpresa = value; OnPropertyChanged("NomeDaEmpresa"); }
        }

        private int _idCliente;
        [DataMember]
        public int IdCliente
        {
            get { return _idCliente; }
            set { if (_idCliente == value) return; _idCliente = value; OnPropertyChanged("IdCliente"); }
        }

        private string _nomeDoCliente;
        [DataMember]
        public string NomeDoCliente
        {
            get { return _nomeDoCliente; }
            set { if (_nomeDoCliente == value) return; _nomeDoCliente = value; OnPropertyChanged("NomeDoCliente"); }
        }

        private int? _idAnoAgricola;
        [DataMember]
        public int? IdAnoAgricola
        {
            get { return _idAnoAgricola; }
            set { if (_idAnoAgricola == value) return; _idAnoAgricola = value; OnPropertyChanged("IdAnoAgricola"); }
        }

        private string _nomeDoAnoAgricola;
        [DataMember]
        public string NomeDoAnoAgricola
        {
            get { return _nomeDoAnoAgricola; }
            set { if (_nomeDoAnoAgricola == value) return; _nomeDoAnoAgricola = value; OnPropertyChanged("NomeDoAnoAgricola"); }
        }

        private int? _idUnidadeDeNegocio;
        [DataMember]
        public int? IdUnidadeDeNegocio
        {
            get { return _idUnidadeDeNegocio; }
            set { if (_idUnidadeDeNegocio == value) return; _idUnidadeDeNegocio = value; OnPropertyChanged("IdUnidadeDeNegocio"); }
        }

        private int? _idFaturaPadrao;
        [DataMember]
        public int? IdFaturaPadrao
        {
            get { return _idFaturaPadrao; }
            set { if (_idFaturaPadrao == value) return; _idFaturaPadrao = value; OnPropertyChanged("IdFaturaPadrao"); }
        }

        private string _nomeDaFaturaPadrao;
        [DataMember]
        public string NomeDaFaturaPadrao
        {
            get { return _nomeDaFaturaPadrao; }
            set { if (_nomeDaFaturaPadrao == value) return; _nomeDaFaturaPadrao = value; OnPropertyChanged("NomeDaFaturaPadrao"); }
        }

        private string _observacoes;
        [DataMember]
        public string Observacoes
        {
            get { return _observacoes; }
            set { if (_observacoes == value) return; _observacoes = value; OnPropertyChanged("Observacoes"); }
        }

        private DateTime? _dataDeVencimentoSugerida;
        [DataMember]
        public DateTime? DataDeVencimentoSugerida
        {
            get { return _dataDeVencimentoSugerida; }
            set { if (_dataDeVencimentoSugerida == value) return; _dataDeVencimentoSugerida = value; OnPropertyChanged("DataDeVencimentoSugerida"); }
        }

        /// <summary>
        /// Written by recalcula as the sum of the items' ValorBruto; it is reported but takes no
        /// part in ValorTotalLiquido.
        /// </summary>
        private decimal _valorTotalBruto;
        [DataMember]
        public decimal ValorTotalBruto
        {
            get { return _valorTotalBruto; }
            set { if (_valorTotalBruto == value) return; _valorTotalBruto = value; OnPropertyChanged("ValorTotalBruto"); }
        }

        /// <summary>
        /// Written by recalcula as the sum of the items' ValorLiquido; it is both the base of the
        /// percentage discounts and the starting point of ValorTotalLiquido.
        /// </summary>
        private decimal _valorLiquidoDosItens;
        [DataMember]
        public decimal ValorLiquidoDosItens
        {
            get { return _valorLiquidoDosItens; }
            set { if (_valorLiquidoDosItens == value) return; _valorLiquidoDosItens = value; OnPropertyChanged("ValorLiquidoDosItens"); }
        }

        /// <summary>
        /// This is public, but while observing, recalcula overwrites it with ValorLiquidoDosItens,
        /// so a value set from outside lasts only until the next recalculation.
        /// </summary>
        private decimal _baseDeCalculoDosDescontos;
        [DataMember]
        public decimal BaseDeCalculoDosDescontos
        {
            get { return _baseDeCalculoDosDescontos; }
            set { if (_baseDeCalculoDosDescontos == value) return; _baseDeCalculoDosDescontos = value; OnPropertyChanged("BaseDeCalculoDosDescontos"); }
        }

        /// <summary>
        /// This is the sum of every discount's Valor, fixed and percentage alike, as set by
        /// recalcula; it is 0 when Descontos is null.
        /// </summary>
        private decimal _valorDescontoCalculado;
        [DataMember]
        public decimal ValorDescontoCalculado
        {
            get { return _valorDescontoCalculado; }
            set { if (_valorDescontoCalculado == value) return; _valorDescontoCalculado = value; OnPropertyChanged("ValorDescontoCalculado"); }
        }

        /// <summary>
        /// Like the other computed totals, this stays in step with the items only while Observing
        /// is on; with it off, nothing updates it.
        /// </summary>
        private decimal _valorTotalLiquido;
        [DataMember]
        public decimal ValorTotalLiquido
        {
            get { return _valorTotalLiquido; }
            set { if (_valorTotalLiquido == value) return; _valorTotalLiquido = value; OnPropertyChanged("ValorTotalLiquido"); }
        }

        private decimal _valorDescontoComercial;
        [DataMember]
        public decimal ValorDescontoComercial
        {
            get { return _valorDescontoComercial; }
            // After notifying, this triggers a recalculation. The commercial discount is
            // subtracted as a flat amount and is not part of the base that the percentage
            // discounts use.
            set { if (_valorDescontoComercial == value) return; _valorDescontoComercial = value; OnPropertyChanged("ValorDescontoComercial"); recalcula(); }
        }

        private decimal _valorDoFrete;
        [DataMember]
        public decimal ValorDoFrete
        {
            get { return _valorDoFrete; }
            // This also triggers a recalculation. Freight is added after all discounts, so no
            // discount percentage applies to it.
            set { if (_valorDoFrete == value) return; _valorDoFrete = value; OnPropertyChanged("ValorDoFrete"); recalcula(); }
        }

        private string _formasDeCobranca;
        [DataMember]
        public string FormasDeCobranca
        {
            get { return _formasDeCobranca; }
            set { if (_formasDeCobranca == value) return; _formasDeCobranca = value; OnPropertyChanged("FormasDeCobranca"); }
        }

        private BindingList<Item> _itens;
        [DataMember]
        public BindingList<Item> Itens
        {
            get { return _itens; }
            set
            {
                // Assigning the list already held does nothing, which keeps the handler from being
                // subscribed twice to the same list.
                if (ReferenceEquals(_itens, value)) return;
                // The old list loses the handler first, so edits to a list no longer held cannot
                // rewrite this invoice's totals.
                if (_itens != null) _itens.ListChanged -= lista_ListChanged;
                _itens = value;
                if (_itens != null) _itens.ListChanged += lista_ListChanged;
                OnPropertyChanged("Itens");
                // Recalculates against the new list; if it is null, recalcula returns early and
                // the totals keep their last values.
                recalcula();
            }
        }

        private BindingList<Desconto> _descontos;
        [DataMember]
        public BindingList<Desconto> Descontos
        {
            get { return _descontos; }
            set
            {
                if (ReferenceEquals(_descontos, value)) return;
                // This is the same handler swap as for Itens; a null list makes recalcula count
                // the discounts as 0 while still computing the item totals.
                if (_descontos != null) _descontos.ListChanged -= lista_ListChanged;
                _descontos = value;
                if (_descontos != null) _descontos.ListChanged += lista_ListChanged;
                OnPropertyChanged("Descontos");
                recalcula();
            }
        }

        private BindingList<Duplicata> _duplicatas;
        [DataMember]
        public BindingList<Duplicata> Duplicatas
        {
            get { return _duplicatas; }
            // There is no ListChanged handler here: parcels never feed the totals, and nothing in
            // this class derives them from ValorTotalLiquido.
            set { if (ReferenceEquals(_duplicatas, value)) return; _duplicatas = value; OnPropertyChanged("Duplicatas"); }
        }

        /// <summary>
        /// Turns the recalculation of the totals on or off; turning it on recalculates at once.
        /// </summary>
        [DataMember]
        public bool Observing
        {
            // This reads the observing flag that recalcula tests on entry; being a data member, it
            // is serialized with the invoice.
            get { return observing; }
            set
            {
                // The same value returns early, so assigning true again does not force a
                // recalculation; only a real change reaches recalcula.
                if (observing == value) return;
                observing = value;
                // When Observing is switched off, recalcula returns at once and the totals keep
                // the values last computed.
                recalcula();
            }
        }

        /// <summary>
        /// The stored row while new invoices are being inserted, so the generated Id can be read
        /// back after the submit.
        /// </summary>
        [IgnoreDataMember]
        public FaturaEntity Entity { get; set; }

        public bool ContemNotasFiscaisDeSaida()
        {
            // String == is an exact ordinal comparison, so case, accents and spacing must match; a
            // null Itens gives false.
            return Itens != null && Itens.Any(i => i.TipoDeOrigem == "NF DE SAÍDA");
        }

        public bool ContemNotasDeDebito()
        {
            return Itens != null && Itens.Any(i => i.TipoDeOrigem == "NOTA DE DÉBITO");
        }

        public bool ContemRecibosDeServicos()
        {
            return Itens != null && Itens.Any(i => i.TipoDeOrigem == "RECIBO DE SERVIÇOS");
        }

        /// <summary>
        /// As on the outgoing invoice, each parcel gets the parent unit (IdUnidadeMae) of the given
        /// unit; null clears the unit on every parcel.
        /// </summary>
        public void VinculaDuplicatasAUnidadeDeNegocio(UnidadeDeNegocioBO unidadeDeNegocio)
        {
            // Duplicatas must not be null here, as foreach would throw; an empty list changes
            // nothing.
            foreach (var duplicata in Duplicatas)
                duplicata.IdUnidadeDeNegocio = unidadeDeNegocio == null ? (int?)null : unidadeDeNegocio.IdUnidadeMae;
        }

        /// <summary>
        /// Gives every parcel the numbers of the outgoing invoices billed ("number/series", joined
        /// with ", ") as its document number. Without invoices the parcels are left as they are.
        /// </summary>
        public void VinculaDuplicatasANFsDeSaida(IEnumerable<NotaFiscalDeSaida> notas)
        {
            // The early return runs before Duplicatas is read, so with no invoices a null
            // Duplicatas is never touched; otherwise it must not be null.
            if (notas == null || !notas.Any())
                return;

            // Each note becomes number/series with the series trimmed, and a null series leaves
            // the slash with nothing after it; Distinct then drops repeats after formatting.
            // Example: (123, "1 "), (124, null) and (123, "1") give "123/1", "124/" and "123/1",
            // which are joined as "123/1, 124/".
            var numeroDocumento = string.Join(", ", notas.Select(n => string.Format("{0}/{1}", n.NumeroNotaFiscal, n.SerieNotaFiscal == null ? string.Empty : n.SerieNotaFiscal.Trim())).Distinct());

            foreach (var duplicata in Duplicatas)
                duplicata.NumeroDocumento = numeroDocumento;
        }

        /// <summary>
        /// Gives every parcel the numbers of the customer's incoming invoices taken from the
        /// delivery confirmations (distinct, joined with ", "). Without confirmations the parcels
        /// are left as they are.
        /// </summary>
        public void VinculaDuplicatasANFsDeEntrada(IEnumerable<ConfirmacaoDeEntrega> confirmacoes)
        {
            if (confirmacoes == null || !confirmacoes.Any())
                return;

            // Null or empty numbers are skipped and the rest are trimmed before Distinct. If no
            // confirmation has a number, the joined text is empty and every parcel still gets that
            // empty string; the early return covers only a null or empty sequence. Example: "55 ",
            // "55" and null give "55".
            var nfEntrada = string.Join(", ", confirmacoes.Where(c => !string.IsNullOrEmpty(c.NumeroNFEntrada)).Select(c => c.NumeroNFEntrada.Trim()).Distinct());

            foreach (var duplicata in Duplicatas)
                duplicata.NFEntrada = nfEntrada;
        }

        /// <summary>
        /// Every change to Itens or Descontos, of whatever kind, leads to a full recalculation.
        /// </summary>
        private void lista_ListChanged(object sender, ListChangedEventArgs e)
        {
            recalcula();
        }

        /// <summary>
        /// Only while observing. Discounts with a percentage take it over the base; the others keep
        /// the value typed in.
        /// </summary>
        private void recalcula()
        {
            // Without items, nothing is recomputed, not even the discounts, so totals from an
            // earlier list stay as they were.
            if (!observing || Itens == null)
                return;

            // The item values are read as they stand. The item setters do not call recalcula, so
            // an item edit reaches these sums only through a ListChanged event or another trigger.
            ValorTotalBruto = Itens.Sum(i => i.ValorBruto);
            ValorLiquidoDosItens = Itens.Sum(i => i.ValorLiquido);
            // The discount base is always the items' net sum; commercial discount and freight play
            // no part in it.
            BaseDeCalculoDosDescontos = ValorLiquidoDosItens;

            if (Descontos != null)
            {
                // Percentage discounts are rounded to two places with Math.Round's default
                // banker's rounding: a base of 12.50 at 1% gives 0.125, which becomes 0.12, not
                // 0.13. A discount with Percentagem 0 keeps whatever Valor it was given. Setting
                // Valor goes through its setter, which returns early when the rounded value is
                // unchanged.
                foreach (var desconto in Descontos.Where(d => d.Percentagem != 0))
                    desconto.Valor = Math.Round(BaseDeCalculoDosDescontos * desconto.Percentagem / 100, 2);
            }

            // This is computed after the loop, so it includes the values just rewritten.
            ValorDescontoCalculado = Descontos == null ? 0 : Descontos.Sum(d => d.Valor);
            // Example: items with net values of 1000.00 and 500.00 give a base of 1500.00. A 2.5%
            // discount becomes 37.50 and a fixed one is 10.00, so the discounts total 47.50. With
            // a commercial discount of 20.00 and freight of 30.00, the net total is 1500.00 -
            // 47.50 - 20.00 + 30.00 = 1462.50.
            ValorTotalLiquido = ValorLiquidoDosItens - ValorDescontoCalculado - ValorDescontoComercial + ValorDoFrete;
        }

        /// <summary>
        /// One invoice line: TipoDeOrigem is what the three Contem methods compare, and ValorBruto
        /// and ValorLiquido are what recalcula sums.
        /// </summary>
        [DataContract]
        public class Item : BusinessObjectBase
        {
            private int _id;
            [DataMember]
            public int Id
            {
                get { return _id; }
                set { if (_id == value) return; _id = value; OnPropertyChanged("Id"); }
            }

            private int _idFatura;
            [DataMember]
            public int IdFatura
            {
                get { return _idFatura; }
                set { if (_idFatura == value) return; _idFatura = value; OnPropertyChanged("IdFatura"); }
            }

            private string _tipoDeOrigem;
            [DataMember]
            public string TipoDeOrigem
            {
                get { return _tipoDeOrigem; }
                set { if (_tipoDeOrigem == value) return; _tipoDeOrigem = value; OnPropertyChanged("TipoDeOrigem"); }
            }

            private int _idOrigem;
            [DataMember]
            public int IdOrigem
            {
                get { return _idOrigem; }
                set { if (_idOrigem == value) return; _idOrigem = value; OnPropertyChanged("IdOrigem"); }
            }

            private int? _idContrato;
            [DataMember]
            public int? IdContrato
            {
                get { return _idContrato; }
                set { if (_idContrato == value) return; _idContrato = value; OnPropertyChanged("IdContrato"); }
            }

            private string _especificacao;
            [DataMember]
            public string Especificacao
            {
                get { return _especificacao; }
                set { if (_especificacao == value) return; _especificacao = value; OnPropertyChanged("Especificacao"); }
            }

            /// <summary>
            /// None of the item setters call the invoice's recalcula; the invoice only sees their
            /// new values on its next recalculation.
            /// </summary>
            private decimal _quantidade;
            [DataMember]
            public decimal Quantidade
            {
                get { return _quantidade; }
                set { if (_quantidade == value) return; _quantidade = value; OnPropertyChanged("Quantidade"); }
            }

            private string _unidadeDeMedida;
            [DataMember]
            public string UnidadeDeMedida
            {
                get { return _unidadeDeMedida; }
                set { if (_unidadeDeMedida == value) return; _unidadeDeMedida = value; OnPropertyChanged("UnidadeDeMedida"); }
            }

            private decimal _precoUnitario;
            [DataMember]
            public decimal PrecoUnitario
            {
                get { return _precoUnitario; }
                set { if (_precoUnitario == value) return; _precoUnitario = value; OnPropertyChanged("PrecoUnitario"); }
            }

            private decimal _valorBruto;
            [DataMember]
            public decimal ValorBruto
            {
                get { return _valorBruto; }
                set { if (_valorBruto == value) return; _valorBruto = value; OnPropertyChanged("ValorBruto"); }
            }

            private decimal _valorAcrescimosEDescontos;
            [DataMember]
            public decimal ValorAcrescimosEDescontos
            {
                get { return _valorAcrescimosEDescontos; }
                set { if (_valorAcrescimosEDescontos == value) return; _valorAcrescimosEDescontos = value; OnPropertyChanged("ValorAcrescimosEDescontos"); }
            }

            /// <summary>
            /// This is summed into ValorLiquidoDosItens, so it, not ValorBruto, drives the
            /// discounts and the net total.
            /// </summary>
            private decimal _valorLiquido;
            [DataMember]
            public decimal ValorLiquido
            {
                get { return _valorLiquido; }
                set { if (_valorLiquido == value) return; _valorLiquido = value; OnPropertyChanged("ValorLiquido"); }
            }

            private int _numeroDaNotaFiscal;
            [DataMember]
            public int NumeroDaNotaFiscal
            {
                get { return _numeroDaNotaFiscal; }
                set { if (_numeroDaNotaFiscal == value) return; _numeroDaNotaFiscal = value; OnPropertyChanged("NumeroDaNotaFiscal"); }
            }

            private string _codigoDeVerificacaoDaNotaFiscal;
            [DataMember]
            public string CodigoDeVerificacaoDaNotaFiscal
            {
                get { return _codigoDeVerificacaoDaNotaFiscal; }
                set { if (_codigoDeVerificacaoDaNotaFiscal == value) return; _codigoDeVerificacaoDaNotaFiscal = value; OnPropertyChanged("CodigoDeVerificacaoDaNotaFiscal"); }
            }

            /// <summary>
            /// The stored row while new items are being inserted.
            /// </summary>
            [IgnoreDataMember]
            public ItemDeFaturaEntity Entity { get; set; }
        }

        /// <summary>
        /// A discount line: either a percentage of the items' net total or a fixed value.
        /// </summary>
        [DataContract]
        public class Desconto : BusinessObjectBase
        {
            private int _id;
            [DataMember]
            public int Id
            {
                get { return _id; }
                set { if (_id == value) return; _id = value; OnPropertyChanged("Id"); }
            }

            private int _idFatura;
            [DataMember]
            public int IdFatura
            {
                get { return _idFatura; }
                set { if (_idFatura == value) return; _idFatura = value; OnPropertyChanged("IdFatura"); }
            }

            private int _idContaContabil;
            [DataMember]
            public int IdContaContabil
            {
                get { return _idContaContabil; }
                set { if (_idContaContabil == value) return; _idContaContabil = value; OnPropertyChanged("IdContaContabil"); }
            }

            private string _nomeDoDesconto;
            [DataMember]
            public string NomeDoDesconto
            {
                get { return _nomeDoDesconto; }
                set { if (_nomeDoDesconto == value) return; _nomeDoDesconto = value; OnPropertyChanged("NomeDoDesconto"); }
            }

            private decimal _percentagem;
            [DataMember]
            public decimal Percentagem
            {
                get { return _percentagem; }
                // A non-zero value makes recalcula overwrite Valor from the base. This setter does
                // not recalculate itself, so a new percentage shows up only when something else
                // triggers recalcula.
                set { if (_percentagem == value) return; _percentagem = value; OnPropertyChanged("Percentagem"); }
            }

            private decimal _valor;
            [DataMember]
            public decimal Valor
            {
                get { return _valor; }
                // For a fixed discount, this is the typed amount; for a percentage discount, it is
                // replaced whenever recalcula runs while observing.
                set { if (_valor == value) return; _valor = value; OnPropertyChanged("Valor"); }
            }
        }

        /// <summary>
        /// A parcel of the invoice; IdContaAReceber is 0 until its receivable is stored.
        /// </summary>
        [DataContract]
        public class Duplicata : BusinessObjectBase
        {
            private int _idFatura;
            [DataMember]
            public int IdFatura
            {
                get { return _idFatura; }
                set { if (_idFatura == value) return; _idFatura = value; OnPropertyChanged("IdFatura"); }
            }

            private int _idContaAReceber;
            [DataMember]
            public int IdContaAReceber
            {
                get { return _idContaAReceber; }
                set { if (_idContaAReceber == value) return; _idContaAReceber = value; OnPropertyChanged("IdContaAReceber"); }
            }

            /// <summary>
            /// VinculaDuplicatasANFsDeSaida fills this for all parcels at once.
            /// </summary>
            private string _numeroDocumento;
            [DataMember]
            public string NumeroDocumento
            {
                get { return _numeroDocumento; }
                set { if (_numeroDocumento == value) return; _numeroDocumento = value; OnPropertyChanged("NumeroDocumento"); }
            }

            private string _numeroParcela;
            [DataMember]
            public string NumeroParcela
            {
                get { return _numeroParcela; }
                set { if (_numeroParcela == value) return; _numeroParcela = value; OnPropertyChanged("NumeroParcela"); }
            }

            private DateTime _dataVencimento;
            [DataMember]
            public DateTime DataVencimento
            {
                get { return _dataVencimento; }
                set { if (_dataVencimento == value) return; _dataVencimento = value; OnPropertyChanged("DataVencimento"); }
            }

            /// <summary>
            /// This string is kept apart from DataVencimento: its setter does not follow the date,
            /// so both must be set together.
            /// </summary>
            private string _dataVencimentoFormatada;
            [DataMember]
            public string DataVencimentoFormatada
            {
                get { return _dataVencimentoFormatada; }
                set { if (_dataVencimentoFormatada == value) return; _dataVencimentoFormatada = value; OnPropertyChanged("DataVencimentoFormatada"); }
            }

            private decimal _valor;
            [DataMember]
            public decimal Valor
            {
                get { return _valor; }
                set { if (_valor == value) return; _valor = value; OnPropertyChanged("Valor"); }
            }

            private decimal _valorRecebido;
            [DataMember]
            public decimal ValorRecebido
            {
                get { return _valorRecebido; }
                set { if (_valorRecebido == value) return; _valorRecebido = value; OnPropertyChanged("ValorRecebido"); }
            }

            /// <summary>
            /// VinculaDuplicatasAUnidadeDeNegocio sets this for all parcels, either to the parent
            /// unit of the given unit or to null.
            /// </summary>
            private int? _idUnidadeDeNegocio;
            [DataMember]
            public int? IdUnidadeDeNegocio
            {
                get { return _idUnidadeDeNegocio; }
                set { if (_idUnidadeDeNegocio == value) return; _idUnidadeDeNegocio = value; OnPropertyChanged("IdUnidadeDeNegocio"); }
            }

            /// <summary>
            /// VinculaDuplicatasANFsDeEntrada sets this for all parcels, possibly to an empty
            /// string.
            /// </summary>
            private string _nFEntrada;
            [DataMember]
            public string NFEntrada
            {
                get { return _nFEntrada; }
                set { if (_nFEntrada == value) return; _nFEntrada = value; OnPropertyChanged("NFEntrada"); }
            }
        }
    }
}

/*
 * Holds one contract record mapped to a database table through LINQ to SQL attributes, together
 * with values that are not mapped and must be filled in by other code: names, delivered and
 * in-transit volumes, billed and received amounts, fixing volumes and averages, and child lists.
 * Each setter skips its work when the new value equals the current one. Otherwise it stores the
 * value and passes the property's name to OnPropertyChanged, along with the names of any computed
 * properties that read it. The computed properties (TextoPreco, SaldoAEntregar, the Sacas and
 * Valor amounts, the percentage, Caption and Descricao) store nothing. They are worked out again
 * from the current fields on every read, so they stay right only if every setter they depend on
 * reports them.
 */
using Domain.constants;
using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    /// <summary>
    /// With no Name given, LINQ to SQL maps this class to a table named after the class. Only
    /// properties marked [Column] are read from or written to it.
    /// </summary>
    [Table]
    public class ContratoDeVendaDeGraos : BasicEntity
    {
        /// <summary>
        /// These are the backing fields for the mapped columns. No column sets a Storage member, so
        /// LINQ to SQL loads rows through the public setters, and a loaded row runs the same
        /// equality checks, Kind conversion and change reports as an edit does.
        /// </summary>
        private DateTime dataDoContrato;
        private int id;
        private byte[] timeStamp;
        private int idAnoAgricola;
        private string tipo;
        private string criterio;
        private string responsabilidadeDoFrete;
        private string numero;
        private int idEmpresa;
        private int idCliente;
        private int idItemDeEstoque;
        private string localDeEntrega;
        private int volumeNegociado;
        private decimal precoDeVenda;
        private decimal custos;
        private string observacoes;
        private string numeroDoContratoDoCliente;
        private string situacao;
        private int idUnidadeDeNegocio;
        private bool dispensaFatura;

        /// <summary>
        /// The database generates the key on insert. LINQ to SQL writes the new value back through
        /// this setter after the insert succeeds, so the setter must stay public and assignable.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get
            {
                return this.id;
            }
            set
            {
                if (this.id == value)
                    return;
                this.id = value;
                this.OnPropertyChanged("Id");
            }
        }

        /// <summary>
        /// IsVersion makes LINQ to SQL use this column in its update and delete conditions for
        /// optimistic concurrency, and it refreshes the value after each write. The setter has no
        /// equality check because arrays compare by reference, so it reports the change on every
        /// assignment.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get
            {
                return this.timeStamp;
            }
            set
            {
                this.timeStamp = value;
                this.OnPropertyChanged("TimeStamp");
            }
        }

        [Column]
        public int IdAnoAgricola
        {
            get
            {
                return this.idAnoAgricola;
            }
            set
            {
                if (this.idAnoAgricola == value)
                    return;
                this.idAnoAgricola = value;
                this.OnPropertyChanged("IdAnoAgricola");
            }
        }

        [Column]
        public DateTime DataDoContrato
        {
            get
            {
                return this.dataDoContrato;
            }
            set
            {
                // DateTime.Equals compares only ticks and ignores Kind. A value with the same
                // clock time but a different Kind is therefore skipped and keeps the stored Kind.
                if (DateTime.Equals(this.dataDoContrato, value))
                    return;
                // SpecifyKind only relabels the value and does not convert it: 10:00 Local is
                // stored as 10:00 Utc. Every date that enters through this setter, including one
                // loaded from the database, therefore carries Utc.
                this.dataDoContrato = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                this.OnPropertyChanged("DataDoContrato");
            }
        }

        [Column]
        public string Tipo
        {
            get
            {
                return this.tipo;
            }
            set
            {
                // The ordinal comparison treats two nulls as equal, and it is case sensitive, so a
                // change only in letter case still counts as a change.
                if (string.Equals(this.tipo, value, StringComparison.Ordinal))
                    return;
                this.tipo = value;
                // TextoPreco and the three Valor amounts each branch on Tipo, so a change of
                // contract type must also refresh them.
                this.OnPropertyChanged("TextoPreco");
                this.OnPropertyChanged("ValorNegociado");
                this.OnPropertyChanged("ValorEntregue");
                this.OnPropertyChanged("ValorEmTransito");
                this.OnPropertyChanged("Tipo");
            }
        }

        [Column]
        public string Criterio
        {
            get
            {
                return this.criterio;
            }
            set
            {
                if (string.Equals(this.criterio, value, StringComparison.Ordinal))
                    return;
                this.criterio = value;
                this.OnPropertyChanged("Criterio");
            }
        }

        [Column]
        public string ResponsabilidadeDoFrete
        {
            get
            {
                return this.responsabilidadeDoFrete;
            }
            set
            {
                if (string.Equals(this.responsabilidadeDoFrete, value, StringComparison.Ordinal))
                    return;
                this.responsabilidadeDoFrete = value;
                this.OnPropertyChanged("ResponsabilidadeDoFrete");
            }
        }

        [Column]
        public string Numero
        {
            get
            {
                return this.numero;
            }
            set
            {
                if (string.Equals(this.numero, value, StringComparison.Ordinal))
                    return;
                this.numero = value;
                // Caption and Descricao are both built from Numero, so they are reported before
                // Numero itself.
                this.OnPropertyChanged("Caption");
                this.OnPropertyChanged("Descricao");
                this.OnPropertyChanged("Numero");
            }
        }

        [Column]
        public int IdEmpresa
        {
            get
            {
                return this.idEmpresa;
            }
            set
            {
                if (this.idEmpresa == value)
                    return;
                this.idEmpresa = value;
                this.OnPropertyChanged("IdEmpresa");
            }
        }

        [Column]
        public int IdCliente
        {
            get
            {
                return this.idCliente;
            }
            set
            {
                if (this.idCliente == value)
                    return;
                this.idCliente = value;
                this.OnPropertyChanged("IdCliente");
            }
        }

        [Column]
        public int IdItemDeEstoque
        {
            get
            {
                return this.idItemDeEstoque;
            }
            set
            {
                if (this.idItemDeEstoque == value)
                    return;
                this.idItemDeEstoque = value;
                this.OnPropertyChanged("IdItemDeEstoque");
            }
        }

        [Column]
        public string LocalDeEntrega
        {
            get
            {
                return this.localDeEntrega;
            }
            set
            {
                if (string.Equals(this.localDeEntrega, value, StringComparison.Ordinal))
                    return;
                this.localDeEntrega = value;
                this.OnPropertyChanged("LocalDeEntrega");
            }
        }

        [Column]
        public int VolumeNegociado
        {
            get
            {
                return this.volumeNegociado;
            }
            set
            {
                if (this.volumeNegociado == value)
                    return;
                this.volumeNegociado = value;
                // VolumeNegociado feeds the balance, the percentage, the description, the Sacas
                // conversion and the negotiated value, and every one of them is reported here.
                this.OnPropertyChanged("SaldoAEntregar");
                this.OnPropertyChanged("SaldoAEntregarEmPercentagem");
                this.OnPropertyChanged("Descricao");
                this.OnPropertyChanged("VolumeNegociadoSacas");
                this.OnPropertyChanged("ValorNegociado");
                this.OnPropertyChanged("VolumeNegociado");
            }
        }

        [Column]
        public decimal PrecoDeVenda
        {
            get
            {
                return this.precoDeVenda;
            }
            set
            {
                if (decimal.Equals(this.precoDeVenda, value))
                    return;
                this.precoDeVenda = value;
                // The price is used by the formatted price text and by all three Valor amounts.
                this.OnPropertyChanged("TextoPreco");
                this.OnPropertyChanged("ValorNegociado");
                this.OnPropertyChanged("ValorEntregue");
                this.OnPropertyChanged("ValorEmTransito");
                this.OnPropertyChanged("PrecoDeVenda");
            }
        }

        [Column]
        public decimal Custos
        {
            get
            {
                return this.custos;
            }
            set
            {
                if (decimal.Equals(this.custos, value))
                    return;
                this.custos = value;
                this.OnPropertyChanged("Custos");
            }
        }

        [Column]
        public string Observacoes
        {
            get
            {
                return this.observacoes;
            }
            set
            {
                if (string.Equals(this.observacoes, value, StringComparison.Ordinal))
                    return;
                this.observacoes = value;
                this.OnPropertyChanged("Observacoes");
            }
        }

        [Column]
        public string NumeroDoContratoDoCliente
        {
            get
            {
                return this.numeroDoContratoDoCliente;
            }
            set
            {
                if (string.Equals(this.numeroDoContratoDoCliente, value, StringComparison.Ordinal))
                    return;
                this.numeroDoContratoDoCliente = value;
                // Caption appends this number and Descricao falls back to it, so both are
                // refreshed along with it.
                this.OnPropertyChanged("Caption");
                this.OnPropertyChanged("Descricao");
                this.OnPropertyChanged("NumeroDoContratoDoCliente");
            }
        }

        [Column]
        public string Situacao
        {
            get
            {
                return this.situacao;
            }
            set
            {
                if (string.Equals(this.situacao, value, StringComparison.Ordinal))
                    return;
                this.situacao = value;
                this.OnPropertyChanged("Situacao");
            }
        }

        [Column]
        public int IdUnidadeDeNegocio
        {
            get
            {
                return this.idUnidadeDeNegocio;
            }
            set
            {
                if (this.idUnidadeDeNegocio == value)
                    return;
                this.idUnidadeDeNegocio = value;
                this.OnPropertyChanged("IdUnidadeDeNegocio");
            }
        }

        /// <summary>
        /// The bool is stored in a smallint column. LINQ to SQL converts between the two when it
        /// reads and writes the row.
        /// </summary>
        [Column(DbType = "smallint")]
        public bool DispensaFatura
        {
            get
            {
                return this.dispensaFatura;
            }
            set
            {
                if (this.dispensaFatura == value)
                    return;
                this.dispensaFatura = value;
                this.OnPropertyChanged("DispensaFatura");
            }
        }

        /// <summary>
        /// Returns Numero, or an empty string if it is null, followed by " - " and the client's
        /// number whenever that number is not null, even if it is empty. For example, Numero "15"
        /// with client number "A7" gives "15 - A7". A null Numero with "A7" gives " - A7", and "15"
        /// with "" gives "15 - ".
        /// </summary>
        public override string Caption
        {
            get
            {
                string str = this.Numero ?? string.Empty;
                if (this.NumeroDoContratoDoCliente != null)
                {
                    str += " - ";
                    str += this.NumeroDoContratoDoCliente;
                }
                return str;
            }
        }

        /// <summary>
        /// These private auto-properties act as backing storage for values that have no [Column].
        /// They are never loaded or saved by the mapping, so they stay at their defaults until some
        /// other code assigns the public properties.
        /// </summary>
        private string nomeDoAnoAgricola { get; set; }


        public string NomeDoAnoAgricola
        {
            get
            {
                return this.nomeDoAnoAgricola;
            }
            set
            {
                if (string.Equals(this.nomeDoAnoAgricola, value, StringComparison.Ordinal))
                    return;
                this.nomeDoAnoAgricola = value;
                // Descricao shows this name as the harvest (Safra) part of its text, so it is
                // reported too.
                this.OnPropertyChanged("Descricao");
                this.OnPropertyChanged("NomeDoAnoAgricola");
            }
        }

        private string nomeDaEmpresa { get; set; }

        public string NomeDaEmpresa
        {
            get
            {
                return this.nomeDaEmpresa;
            }
            set
            {
                if (string.Equals(this.nomeDaEmpresa, value, StringComparison.Ordinal))
                    return;
                this.nomeDaEmpresa = value;
                this.OnPropertyChanged("NomeDaEmpresa");
            }
        }

        private string nomeDoCliente { get; set; }

        public string NomeDoCliente
        {
            get
            {
                return this.nomeDoCliente;
            }
            set
            {
                if (string.Equals(this.nomeDoCliente, value, StringComparison.Ordinal))
                    return;
                this.nomeDoCliente = value;
                this.OnPropertyChanged("NomeDoCliente");
            }
        }

        private string nomeDoProduto { get; set; }

        public string NomeDoProduto
        {
            get
            {
                return this.nomeDoProduto;
            }
            set
            {
                if (string.Equals(this.nomeDoProduto, value, StringComparison.Ordinal))
                    return;
                this.nomeDoProduto = value;
                this.OnPropertyChanged("NomeDoProduto");
            }
        }

        private string nomeDoItemDeEstoque { get; set; }

        public string NomeDoItemDeEstoque
        {
            get
            {
                return this.nomeDoItemDeEstoque;
            }
            set
            {
                if (string.Equals(this.nomeDoItemDeEstoque, value, StringComparison.Ordinal))
                    return;
                this.nomeDoItemDeEstoque = value;
                this.OnPropertyChanged("NomeDoItemDeEstoque");
            }
        }

        /// <summary>
        /// Returns the literal "A fixar" when Tipo matches the price-to-fix constant. Otherwise it
        /// formats the price with two decimals and the current culture's separator, so 125.5
        /// becomes "125.50" or "125,50".
        /// </summary>
        public string TextoPreco
        {
            get
            {
                // The == operator on strings compares values ordinally. A Tipo differing only in
                // case or spacing does not match and falls through to the numeric price.
                if (this.Tipo == TipoDeContratoDeVendaDeGraos.PrecoAFixar)
                    return "A fixar";
                return this.PrecoDeVenda.ToString("#0.00");
            }
        }

        /// <summary>
        /// The delivered, in-transit and billed volumes are integers in the same unit as
        /// VolumeNegociado, which Descricao labels Kg.
        /// </summary>
        private int volumeEntregue { get; set; }

        public int VolumeEntregue
        {
            get
            {
                return this.volumeEntregue;
            }
            set
            {
                if (this.volumeEntregue == value)
                    return;
                this.volumeEntregue = value;
                // The delivered volume lowers the balance, so the balance, its percentage, the
                // description, the Sacas conversion and the delivered value all have to be
                // refreshed.
                this.OnPropertyChanged("SaldoAEntregar");
                this.OnPropertyChanged("SaldoAEntregarEmPercentagem");
                this.OnPropertyChanged("Descricao");
                this.OnPropertyChanged("VolumeEntregueSacas");
                this.OnPropertyChanged("ValorEntregue");
                this.OnPropertyChanged("VolumeEntregue");
            }
        }

        private int volumeEmTransito { get; set; }

        public int VolumeEmTransito
        {
            get
            {
                return this.volumeEmTransito;
            }
            set
            {
                if (this.volumeEmTransito == value)
                    return;
                this.volumeEmTransito = value;
                // The in-transit volume is subtracted from the balance just as the delivered
                // volume is, so it reports the same set of dependents.
                this.OnPropertyChanged("SaldoAEntregar");
                this.OnPropertyChanged("SaldoAEntregarEmPercentagem");
                this.OnPropertyChanged("Descricao");
                this.OnPropertyChanged("VolumeEmTransitoSacas");
                this.OnPropertyChanged("ValorEmTransito");
                this.OnPropertyChanged("VolumeEmTransito");
            }
        }

        /// <summary>
        /// Subtracts both delivered and in-transit volume from the negotiated volume. For example,
        /// 60000 − 30000 − 6000 = 24000. Nothing clamps the result, so it goes negative when
        /// deliveries exceed the contract.
        /// </summary>
        public int SaldoAEntregar
        {
            get
            {
                return this.VolumeNegociado - this.VolumeEntregue - this.VolumeEmTransito;
            }
        }

        /// <summary>
        /// Converts the volume by dividing by 60 in decimal arithmetic, so no fraction is lost. For
        /// example, 60000 gives 1000 and 1000 gives 16.666…67.
        /// </summary>
        public decimal VolumeNegociadoSacas
        {
            get
            {
                return (decimal)this.VolumeNegociado / new decimal(60);
            }
        }

        public decimal VolumeEntregueSacas
        {
            get
            {
                return (decimal)this.VolumeEntregue / new decimal(60);
            }
        }

        public decimal VolumeEmTransitoSacas
        {
            get
            {
                return (decimal)this.VolumeEmTransito / new decimal(60);
            }
        }

        /// <summary>
        /// Returns null for a price-to-fix contract because it has no fixed price to multiply by.
        /// Otherwise it multiplies the Sacas volume by the price and rounds to two places with
        /// Math.Round's default banker's rounding. For example, 1000 Sacas × 125.50 = 125500.00.
        /// </summary>
        public decimal? ValorNegociado
        {
            get
            {
                if (this.Tipo == TipoDeContratoDeVendaDeGraos.PrecoAFixar)
                    return new decimal?();
                // The multiplication uses the unrounded Sacas value, so for 1000 kg at 120 the
                // result is 16.666…67 × 120, which rounds to 2000.00.
                return new decimal?(Math.Round(this.VolumeNegociadoSacas * this.PrecoDeVenda, 2));
            }
        }

        /// <summary>
        /// Uses the same rule as ValorNegociado, applied to the delivered volume: null when the
        /// price is still to be fixed, otherwise rounded to two places.
        /// </summary>
        public decimal? ValorEntregue
        {
            get
            {
                if (this.Tipo == TipoDeContratoDeVendaDeGraos.PrecoAFixar)
                    return new decimal?();
                return new decimal?(Math.Round(this.VolumeEntregueSacas * this.PrecoDeVenda, 2));
            }
        }

        /// <summary>
        /// Uses the same rule again for the volume in transit.
        /// </summary>
        public decimal? ValorEmTransito
        {
            get
            {
                if (this.Tipo == TipoDeContratoDeVendaDeGraos.PrecoAFixar)
                    return new decimal?();
                return new decimal?(Math.Round(this.VolumeEmTransitoSacas * this.PrecoDeVenda, 2));
            }
        }

        /// <summary>
        /// Gives the share of the negotiated volume still to deliver, rounded to two places. For
        /// example, 24000 / 60000 × 100 = 40.00. A zero negotiated volume returns 0 instead of
        /// dividing by zero, and a negative balance gives a negative percentage.
        /// </summary>
        public decimal SaldoAEntregarEmPercentagem
        {
            get
            {
                if (this.VolumeNegociado != 0)
                    return Math.Round((decimal)this.SaldoAEntregar / (decimal)this.VolumeNegociado * new decimal(100), 2);
                return new decimal(0);
            }
        }

        /// <summary>
        /// The billed volume and the amounts below it are only stored and reported. No computed
        /// property in this class reads them, so each setter reports just its own name.
        /// </summary>
        private int volumeFaturado { get; set; }

        public int VolumeFaturado
        {
            get
            {
                return this.volumeFaturado;
            }
            set
            {
                if (this.volumeFaturado == value)
                    return;
                this.volumeFaturado = value;
                this.OnPropertyChanged("VolumeFaturado");
            }
        }

        private decimal valorAdiantamentos { get; set; }

        public decimal ValorAdiantamentos
        {
            get
            {
                return this.valorAdiantamentos;
            }
            set
            {
                if (decimal.Equals(this.valorAdiantamentos, value))
                    return;
                this.valorAdiantamentos = value;
                this.OnPropertyChanged("ValorAdiantamentos");
            }
        }

        private decimal valorBrutoFaturado { get; set; }

        public decimal ValorBrutoFaturado
        {
            get
            {
                return this.valorBrutoFaturado;
            }
            set
            {
                if (decimal.Equals(this.valorBrutoFaturado, value))
                    return;
                this.valorBrutoFaturado = value;
                this.OnPropertyChanged("ValorBrutoFaturado");
            }
        }

        private decimal valorLiquidoFaturado { get; set; }

        public decimal ValorLiquidoFaturado
        {
            get
            {
                return this.valorLiquidoFaturado;
            }
            set
            {
                if (decimal.Equals(this.valorLiquidoFaturado, value))
                    return;
                this.valorLiquidoFaturado = value;
                this.OnPropertyChanged("ValorLiquidoFaturado");
            }
        }

        private decimal valorPrincipalRecebido { get; set; }

        public decimal ValorPrincipalRecebido
        {
            get
            {
                return this.valorPrincipalRecebido;
            }
            set
            {
                if (decimal.Equals(this.valorPrincipalRecebido, value))
                    return;
                this.valorPrincipalRecebido = value;
                this.OnPropertyChanged("ValorPrincipalRecebido");
            }
        }

        private decimal valorLiquidoRecebido { get; set; }

        public decimal ValorLiquidoRecebido
        {
            get
            {
                return this.valorLiquidoRecebido;
            }
            set
            {
                if (decimal.Equals(this.valorLiquidoRecebido, value))
                    return;
                this.valorLiquidoRecebido = value;
                this.OnPropertyChanged("ValorLiquidoRecebido");
            }
        }

        /// <summary>
        /// The fixed volumes and average values come in pairs by component (CBOT, Premio, Custos,
        /// Cambio, FlatDolares, FlatReais). Each one is independent: no code here checks that they
        /// add up to the negotiated volume.
        /// </summary>
        private int volumeFixadoCBOT { get; set; }

        public int VolumeFixadoCBOT
        {
            get
            {
                return this.volumeFixadoCBOT;
            }
            set
            {
                if (this.volumeFixadoCBOT == value)
                    return;
                this.volumeFixadoCBOT = value;
                this.OnPropertyChanged("VolumeFixadoCBOT");
            }
        }

        private int volumeFixadoPremio { get; set; }

        public int VolumeFixadoPremio
        {
            get
            {
                return this.volumeFixadoPremio;
            }
            set
            {
                if (this.volumeFixadoPremio == value)
                    return;
                this.volumeFixadoPremio = value;
                this.OnPropertyChanged("VolumeFixadoPremio");
            }
        }

        private int volumeFixadoCustos { get; set; }

        public int VolumeFixadoCustos
        {
            get
            {
                return this.volumeFixadoCustos;
            }
            set
            {
                if (this.volumeFixadoCustos == value)
                    return;
                this.volumeFixadoCustos = value;
                this.OnPropertyChanged("VolumeFixadoCustos");
            }
        }

        private int volumeFixadoCambio { get; set; }

        public int VolumeFixadoCambio
        {
            get
            {
                return this.volumeFixadoCambio;
            }
            set
            {
                if (this.volumeFixadoCambio == value)
                    return;
                this.volumeFixadoCambio = value;
                this.OnPropertyChanged("VolumeFixadoCambio");
            }
        }

        private int volumeFixadoFlatDolares { get; set; }

        public int VolumeFixadoFlatDolares
        {
            get
            {
                return this.volumeFixadoFlatDolares;
            }
            set
            {
                if (this.volumeFixadoFlatDolares == value)
                    return;
                this.volumeFixadoFlatDolares = value;
                this.OnPropertyChanged("VolumeFixadoFlatDolares");
            }
        }

        private int volumeFixadoFlatReais { get; set; }

        public int VolumeFixadoFlatReais
        {
            get
            {
                return this.volumeFixadoFlatReais;
            }
            set
            {
                if (this.volumeFixadoFlatReais == value)
                    return;
                this.volumeFixadoFlatReais = value;
                this.OnPropertyChanged("VolumeFixadoFlatReais");
            }
        }

        private decimal valorMedioCBOT { get; set; }

        public decimal ValorMedioCBOT
        {
            get
            {
                return this.valorMedioCBOT;
            }
            set
            {
                if (decimal.Equals(this.valorMedioCBOT, value))
                    return;
                this.valorMedioCBOT = value;
                this.OnPropertyChanged("ValorMedioCBOT");
            }
        }

        private decimal valorMedioPremio { get; set; }

        public decimal ValorMedioPremio
        {
            get
            {
                return this.valorMedioPremio;
            }
            set
            {
                if (decimal.Equals(this.valorMedioPremio, value))
                    return;
                this.valorMedioPremio = value;
                this.OnPropertyChanged("ValorMedioPremio");
            }
        }

        private decimal valorMedioCustos { get; set; }

        public decimal ValorMedioCustos
        {
            get
            {
                return this.valorMedioCustos;
            }
            set
            {
                if (decimal.Equals(this.valorMedioCustos, value))
                    return;
                this.valorMedioCustos = value;
                this.OnPropertyChanged("ValorMedioCustos");
            }
        }

        private decimal valorMedioCambio { get; set; }

        public decimal ValorMedioCambio
        {
            get
            {
                return this.valorMedioCambio;
            }
            set
            {
                if (decimal.Equals(this.valorMedioCambio, value))
                    return;
                this.valorMedioCambio = value;
                this.OnPropertyChanged("ValorMedioCambio");
            }
        }

        private decimal valorMedioFlatDolares { get; set; }

        public decimal ValorMedioFlatDolares
        {
            get
            {
                return this.valorMedioFlatDolares;
            }
            set
            {
                if (decimal.Equals(this.valorMedioFlatDolares, value))
                    return;
                this.valorMedioFlatDolares = value;
                this.OnPropertyChanged("ValorMedioFlatDolares");
            }
        }

        private decimal valorMedioFlatReais { get; set; }

        public decimal ValorMedioFlatReais
        {
            get
            {
                return this.valorMedioFlatReais;
            }
            set
            {
                if (decimal.Equals(this.valorMedioFlatReais, value))
                    return;
                this.valorMedioFlatReais = value;
                this.OnPropertyChanged("ValorMedioFlatReais");
            }
        }

        /// <summary>
        /// Builds a one-line summary that names the contract, its harvest, its total volume and its
        /// remaining balance.
        /// </summary>
        public string Descricao
        {
            get
            {
                // Uses Numero when it has text and otherwise falls back to the client's number,
                // which may itself be null. string.Format renders a null as empty.
                string str = !string.IsNullOrEmpty(this.Numero) ? this.Numero : this.NumeroDoContratoDoCliente;
                // The space is added only when a number was found. A contract with neither number
                // therefore produces "Contrato  - Safra …".
                if (!string.IsNullOrEmpty(str))
                    str += " ";
                // The "#,##0" format drops decimals and groups thousands using the current
                // culture, so a total of 60000 and a balance of 24000 show as "60,000" and
                // "24,000" under a comma-grouping culture.
                return string.Format("Contrato {0} - Safra {1} - Total: {2} Kg, Saldo a entregar: {3} Kg", str, this.NomeDoAnoAgricola, this.VolumeNegociado.ToString("#,##0"), this.SaldoAEntregar.ToString("#,##0"));
            }
        }

        /// <summary>
        /// The child lists are not mapped. They stay null until other code assigns them.
        /// </summary>
        private List<EntregaDeContratoDeVendaDeGraos> entregas { get; set; }

        public List<EntregaDeContratoDeVendaDeGraos> Entregas
        {
            get
            {
                return this.entregas;
            }
            set
            {
                // The check compares references. Adding or removing items in the existing list
                // raises nothing, and only assigning a different list object reports Entregas.
                if (this.entregas == value)
                    return;
                this.entregas = value;
                this.OnPropertyChanged("Entregas");
            }
        }

        private List<VencimentoDeContratoDeVendaDeGraos> vencimentos { get; set; }

        public List<VencimentoDeContratoDeVendaDeGraos> Vencimentos
        {
            get
            {
                return this.vencimentos;
            }
            set
            {
                // This setter follows the same rule: only replacing the whole list object reports
                // Vencimentos, not changes to its items.
                if (this.vencimentos == value)
                    return;
                this.vencimentos = value;
                this.OnPropertyChanged("Vencimentos");
            }
        }
        
    }
}

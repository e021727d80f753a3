/*
 * Holds one record as a LINQ to SQL entity: each property marked [Column] maps to a database
 * column, and every setter stores the value and then calls OnPropertyChanged with the property's
 * name. Most setters compare the incoming value with the stored one first and return early when
 * they are equal, so no notification is raised. DateTime setters stamp the value as UTC without
 * converting it. The two lists and the three name strings carry no [Column], so LINQ to SQL
 * neither loads nor saves them; they live only on the object.
 */
namespace Domain.entity
{
    using System;
    using System.Collections.Generic;
    using System.Data.Linq.Mapping;

    /// <summary>
    /// With no Name given, [Table] maps the class to a table of the same name, and only members
    /// marked [Column] take part in reads and writes.
    /// </summary>
    [Table]
    public class OrdemDeServico : BasicEntity
    {
        /// <summary>
        /// Non-nullable dates start as default(DateTime), which is DateTime.MinValue with Kind
        /// Unspecified, until a setter assigns them and marks them Utc.
        /// </summary>
        private DateTime dataDeEmissao;
        private DateTime dataExecucaoInicial;
        private DateTime dataExecucaoFinal;
        /// <summary>
        /// These nullable dates stay null until set, and null is stored as is.
        /// </summary>
        private DateTime? dataLiquidacao;
        private DateTime? dataCancelamento;
        private DateTime? dataRealizacao;
        /// <summary>
        /// Zero until the database assigns a key on insert, since Id is marked IsDbGenerated.
        /// </summary>
        private int id;
        /// <summary>
        /// Version value for the row, read and written through TimeStamp.
        /// </summary>
        private byte[] timeStamp;
        private int idAnoAgricola;
        private string safra;
        private int idUsuario;
        private int idFazenda;
        private int idOperador;
        private int idOperacaoAgricola;
        private int idCultura;
        private string situacao;
        private int quantidadeDeLavouras;
        private decimal areaTotal;
        private string observacao;
        private string numero;
        private decimal? valorPorHa;
        private decimal? horimetroInicial;
        private int? idItemDeImobilizado;
        private int? idItemDeImobilizado2;
        private decimal? horimetroFinal;
        private decimal? horasTrabalhadas;
        private string motivoCancelamento;
        private int? idContratoDeServico;
        private int vazao;
        private int capacidadeDoTanque;
        private decimal numerodeTanques;
        private decimal? umidadeRelativa;
        private decimal? temperatura;
        private decimal? velocidadeDoVento;
        private int? idAutorizacaoDePagamento;
        /// <summary>
        /// Both lists start empty, so reading Lavouras or Insumos on a new instance gives an empty
        /// list rather than null, unless a caller assigns null.
        /// </summary>
        private List<LavouraDeOrdemDeServico> lavouras = new List<LavouraDeOrdemDeServico>();
        private List<InsumoDeOrdemDeServico> insumos = new List<InsumoDeOrdemDeServico>();
        /// <summary>
        /// These three names back unmapped properties and stay null until a caller assigns them.
        /// </summary>
        private string nomeDoContratoDeServico;
        private string nomeDoOperador;
        private string nomeDaCultura;

        /// <summary>
        /// IsDbGenerated lets the database supply the key on insert, and IsPrimaryKey makes it the
        /// identity LINQ to SQL uses to match this object to its row.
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
                // Returning on an equal value means assigning the same key twice raises only one
                // change notification; every other guarded setter in the class follows the same
                // pattern.
                if (this.id == value)
                {
                    return;
                }

                this.id = value;
                this.OnPropertyChanged("Id");
            }
        }

        /// <summary>
        /// IsVersion makes LINQ to SQL treat this column as the row version and use it to detect
        /// concurrent changes when it saves.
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
                // Unlike the other setters there is no equality check, so assigning any array,
                // even the same reference, always raises the notification.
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
                {
                    return;
                }

                this.idAnoAgricola = value;
                this.OnPropertyChanged("IdAnoAgricola");
            }
        }

        [Column]
        public string Safra
        {
            get
            {
                return this.safra;
            }

            set
            {
                // Ordinal comparison is case-sensitive, so "A" to "a" counts as a change, while
                // null to null counts as no change and returns early.
                if (string.Equals(this.safra, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.safra = value;
                this.OnPropertyChanged("Safra");
            }
        }

        [Column]
        public DateTime DataDeEmissao
        {
            get
            {
                return this.dataDeEmissao;
            }

            set
            {
                // DateTime.Equals compares ticks only and ignores Kind, so a value with the same
                // ticks but Kind Local is treated as unchanged and the stored Utc value is kept.
                if (DateTime.Equals(this.dataDeEmissao, value))
                {
                    return;
                }

                // SpecifyKind only relabels the value and does not convert it: a Local 10:00 is
                // stored as 10:00 Utc, so callers must pass a time that is already in UTC.
                this.dataDeEmissao = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                this.OnPropertyChanged("DataDeEmissao");
            }
        }

        [Column]
        public DateTime DataExecucaoInicial
        {
            get
            {
                return this.dataExecucaoInicial;
            }

            set
            {
                if (DateTime.Equals(this.dataExecucaoInicial, value))
                {
                    return;
                }

                // Same UTC relabelling as DataDeEmissao; this setter does not compare it with
                // DataExecucaoFinal, so any pair of dates is accepted.
                this.dataExecucaoInicial = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                this.OnPropertyChanged("DataExecucaoInicial");
            }
        }

        [Column]
        public DateTime DataExecucaoFinal
        {
            get
            {
                return this.dataExecucaoFinal;
            }

            set
            {
                if (DateTime.Equals(this.dataExecucaoFinal, value))
                {
                    return;
                }

                // Set independently of DataExecucaoInicial, with the same relabel-without-convert
                // rule.
                this.dataExecucaoFinal = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                this.OnPropertyChanged("DataExecucaoFinal");
            }
        }

        [Column]
        public int IdUsuario
        {
            get
            {
                return this.idUsuario;
            }

            set
            {
                if (this.idUsuario == value)
                {
                    return;
                }

                this.idUsuario = value;
                this.OnPropertyChanged("IdUsuario");
            }
        }

        [Column]
        public int IdFazenda
        {
            get
            {
                return this.idFazenda;
            }

            set
            {
                if (this.idFazenda == value)
                {
                    return;
                }

                this.idFazenda = value;
                this.OnPropertyChanged("IdFazenda");
            }
        }

        [Column]
        public int IdOperador
        {
            get
            {
                return this.idOperador;
            }

            set
            {
                if (this.idOperador == value)
                {
                    return;
                }

                this.idOperador = value;
                this.OnPropertyChanged("IdOperador");
            }
        }

        [Column]
        public int IdOperacaoAgricola
        {
            get
            {
                return this.idOperacaoAgricola;
            }

            set
            {
                if (this.idOperacaoAgricola == value)
                {
                    return;
                }

                this.idOperacaoAgricola = value;
                this.OnPropertyChanged("IdOperacaoAgricola");
            }
        }

        [Column]
        public int IdCultura
        {
            get
            {
                return this.idCultura;
            }

            set
            {
                if (this.idCultura == value)
                {
                    return;
                }

                this.idCultura = value;
                this.OnPropertyChanged("IdCultura");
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
                // Ordinal comparison, as in Safra; an empty string and null count as different
                // values, so changing one to the other raises a notification.
                if (string.Equals(this.situacao, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.situacao = value;
                this.OnPropertyChanged("Situacao");
            }
        }

        [Column]
        public int QuantidadeDeLavouras
        {
            get
            {
                return this.quantidadeDeLavouras;
            }

            set
            {
                if (this.quantidadeDeLavouras == value)
                {
                    return;
                }

                // Set on its own and never derived from the Lavouras list, so the two can differ
                // if a caller changes one without the other.
                this.quantidadeDeLavouras = value;
                this.OnPropertyChanged("QuantidadeDeLavouras");
            }
        }

        [Column]
        public decimal AreaTotal
        {
            get
            {
                return this.areaTotal;
            }

            set
            {
                // decimal.Equals compares numeric value and ignores scale, so changing 10.0 to
                // 10.00 returns early and keeps the old scale.
                if (decimal.Equals(this.areaTotal, value))
                {
                    return;
                }

                // Set on its own and not recalculated from the Lavouras list.
                this.areaTotal = value;
                this.OnPropertyChanged("AreaTotal");
            }
        }

        [Column]
        public string Observacao
        {
            get
            {
                return this.observacao;
            }

            set
            {
                if (string.Equals(this.observacao, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.observacao = value;
                this.OnPropertyChanged("Observacao");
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
                {
                    return;
                }

                this.numero = value;
                this.OnPropertyChanged("Numero");
            }
        }

        [Column]
        public decimal? ValorPorHa
        {
            get
            {
                return this.valorPorHa;
            }

            set
            {
                // Nullable.Equals treats two nulls as equal and otherwise compares the values as
                // decimals, so 5.0 and 5.00 count as the same.
                if (Nullable.Equals(this.valorPorHa, value))
                {
                    return;
                }

                this.valorPorHa = value;
                this.OnPropertyChanged("ValorPorHa");
            }
        }

        [Column]
        public DateTime? DataLiquidacao
        {
            get
            {
                return this.dataLiquidacao;
            }

            set
            {
                if (Nullable.Equals(this.dataLiquidacao, value))
                {
                    return;
                }

                // Null is stored without change, while a non-null value is relabelled as Utc
                // without conversion, the same as the non-nullable dates.
                this.dataLiquidacao = value == null ? (DateTime?)null : DateTime.SpecifyKind(value.Value, DateTimeKind.Utc);
                this.OnPropertyChanged("DataLiquidacao");
            }
        }

        [Column]
        public DateTime? DataCancelamento
        {
            get
            {
                return this.dataCancelamento;
            }

            set
            {
                if (Nullable.Equals(this.dataCancelamento, value))
                {
                    return;
                }

                // Same null-or-relabel rule as DataLiquidacao; this setter does not check or
                // change Situacao or MotivoCancelamento.
                this.dataCancelamento = value == null ? (DateTime?)null : DateTime.SpecifyKind(value.Value, DateTimeKind.Utc);
                this.OnPropertyChanged("DataCancelamento");
            }
        }

        [Column]
        public decimal? HorimetroInicial
        {
            get
            {
                return this.horimetroInicial;
            }

            set
            {
                if (Nullable.Equals(this.horimetroInicial, value))
                {
                    return;
                }

                // Stored as given; no relation to HorimetroFinal or HorasTrabalhadas is enforced
                // here.
                this.horimetroInicial = value;
                this.OnPropertyChanged("HorimetroInicial");
            }
        }

        [Column]
        public int? IdItemDeImobilizado
        {
            get
            {
                return this.idItemDeImobilizado;
            }

            set
            {
                if (Nullable.Equals(this.idItemDeImobilizado, value))
                {
                    return;
                }

                this.idItemDeImobilizado = value;
                this.OnPropertyChanged("IdItemDeImobilizado");
            }
        }

        [Column]
        public int? IdItemDeImobilizado2
        {
            get
            {
                return this.idItemDeImobilizado2;
            }

            set
            {
                if (Nullable.Equals(this.idItemDeImobilizado2, value))
                {
                    return;
                }

                // A second optional id with the same rules as IdItemDeImobilizado; the two are set
                // independently.
                this.idItemDeImobilizado2 = value;
                this.OnPropertyChanged("IdItemDeImobilizado2");
            }
        }

        [Column]
        public DateTime? DataRealizacao
        {
            get
            {
                return this.dataRealizacao;
            }

            set
            {
                if (Nullable.Equals(this.dataRealizacao, value))
                {
                    return;
                }

                // Null stays null, and a value is relabelled Utc without conversion.
                this.dataRealizacao = value == null ? (DateTime?)null : DateTime.SpecifyKind(value.Value, DateTimeKind.Utc);
                this.OnPropertyChanged("DataRealizacao");
            }
        }

        [Column]
        public decimal? HorimetroFinal
        {
            get
            {
                return this.horimetroFinal;
            }

            set
            {
                if (Nullable.Equals(this.horimetroFinal, value))
                {
                    return;
                }

                this.horimetroFinal = value;
                this.OnPropertyChanged("HorimetroFinal");
            }
        }

        [Column]
        public decimal? HorasTrabalhadas
        {
            get
            {
                return this.horasTrabalhadas;
            }

            set
            {
                if (Nullable.Equals(this.horasTrabalhadas, value))
                {
                    return;
                }

                // Not computed from the two Horimetro values: for example, HorimetroInicial 100
                // and HorimetroFinal 108 do not set this to 8 unless a caller does so.
                this.horasTrabalhadas = value;
                this.OnPropertyChanged("HorasTrabalhadas");
            }
        }

        [Column]
        public string MotivoCancelamento
        {
            get
            {
                return this.motivoCancelamento;
            }

            set
            {
                if (string.Equals(this.motivoCancelamento, value, StringComparison.Ordinal))
                {
                    return;
                }

                // Ordinal, case-sensitive comparison; null and empty count as different values.
                this.motivoCancelamento = value;
                this.OnPropertyChanged("MotivoCancelamento");
            }
        }

        [Column]
        public int? IdContratoDeServico
        {
            get
            {
                return this.idContratoDeServico;
            }

            set
            {
                if (Nullable.Equals(this.idContratoDeServico, value))
                {
                    return;
                }

                this.idContratoDeServico = value;
                this.OnPropertyChanged("IdContratoDeServico");
            }
        }

        [Column]
        public int Vazao
        {
            get
            {
                return this.vazao;
            }

            set
            {
                // Stored as a plain int, so fractional values cannot be kept here, unlike
                // NumerodeTanques.
                if (this.vazao == value)
                {
                    return;
                }

                this.vazao = value;
                this.OnPropertyChanged("Vazao");
            }
        }

        [Column]
        public int CapacidadeDoTanque
        {
            get
            {
                return this.capacidadeDoTanque;
            }

            set
            {
                if (this.capacidadeDoTanque == value)
                {
                    return;
                }

                this.capacidadeDoTanque = value;
                this.OnPropertyChanged("CapacidadeDoTanque");
            }
        }

        [Column]
        public decimal NumerodeTanques
        {
            get
            {
                return this.numerodeTanques;
            }

            set
            {
                // Declared decimal while CapacidadeDoTanque is int, so a fractional count such as
                // 2.5 can be stored; as with AreaTotal, 2.5 and 2.50 compare equal.
                if (decimal.Equals(this.numerodeTanques, value))
                {
                    return;
                }

                this.numerodeTanques = value;
                this.OnPropertyChanged("NumerodeTanques");
            }
        }

        [Column]
        public decimal? UmidadeRelativa
        {
            get
            {
                return this.umidadeRelativa;
            }

            set
            {
                if (Nullable.Equals(this.umidadeRelativa, value))
                {
                    return;
                }

                // This and the next two weather values are independent optional decimals, and null
                // is a valid stored state for each.
                this.umidadeRelativa = value;
                this.OnPropertyChanged("UmidadeRelativa");
            }
        }

        [Column]
        public decimal? Temperatura
        {
            get
            {
                return this.temperatura;
            }

            set
            {
                if (Nullable.Equals(this.temperatura, value))
                {
                    return;
                }

                this.temperatura = value;
                this.OnPropertyChanged("Temperatura");
            }
        }

        [Column]
        public decimal? VelocidadeDoVento
        {
            get
            {
                return this.velocidadeDoVento;
            }

            set
            {
                if (Nullable.Equals(this.velocidadeDoVento, value))
                {
                    return;
                }

                this.velocidadeDoVento = value;
                this.OnPropertyChanged("VelocidadeDoVento");
            }
        }

        [Column]
        public int? IdAutorizacaoDePagamento
        {
            get
            {
                return this.idAutorizacaoDePagamento;
            }

            set
            {
                if (Nullable.Equals(this.idAutorizacaoDePagamento, value))
                {
                    return;
                }

                // Null is allowed, and null to null returns early without a notification.
                this.idAutorizacaoDePagamento = value;
                this.OnPropertyChanged("IdAutorizacaoDePagamento");
            }
        }

        /// <summary>
        /// Carries no [Column], so LINQ to SQL neither loads nor saves this list.
        /// </summary>
        public List<LavouraDeOrdemDeServico> Lavouras
        {
            get
            {
                return this.lavouras;
            }

            set
            {
                // Compares references only: replacing the list with a different instance raises a
                // notification, while calling Add or Remove on the current list does not.
                if (this.lavouras == value)
                {
                    return;
                }

                this.lavouras = value;
                this.OnPropertyChanged("Lavouras");
            }
        }

        public List<InsumoDeOrdemDeServico> Insumos
        {
            get
            {
                return this.insumos;
            }

            set
            {
                // Same reference-only check as Lavouras, so changes made inside the existing list
                // raise no notification.
                if (this.insumos == value)
                {
                    return;
                }

                this.insumos = value;
                this.OnPropertyChanged("Insumos");
            }
        }

        /// <summary>
        /// Carries no [Column], so the value exists only on the object and is not read from or
        /// written to the table.
        /// </summary>
        public string NomeDoContratoDeServico
        {
            get
            {
                return this.nomeDoContratoDeServico;
            }

            set
            {
                // Ordinal comparison; this follows the same rule as the mapped string setters even
                // though the value is not persisted.
                if (string.Equals(this.nomeDoContratoDeServico, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.nomeDoContratoDeServico = value;
                this.OnPropertyChanged("NomeDoContratoDeServico");
            }
        }

        /// <summary>
        /// Not mapped, and never filled from IdOperador by this class.
        /// </summary>
        public string NomeDoOperador
        {
            get
            {
                return this.nomeDoOperador;
            }

            set
            {
                if (string.Equals(this.nomeDoOperador, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.nomeDoOperador = value;
                this.OnPropertyChanged("NomeDoOperador");
            }
        }

        /// <summary>
        /// Not mapped, and never derived from IdCultura here.
        /// </summary>
        public string NomeDaCultura
        {
            get
            {
                return this.nomeDaCultura;
            }

            set
            {
                if (string.Equals(this.nomeDaCultura, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.nomeDaCultura = value;
                this.OnPropertyChanged("NomeDaCultura");
            }
        }
    }
}

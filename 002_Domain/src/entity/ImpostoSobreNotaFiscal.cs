/*
 * Holds one tax line tied to a note (IdNota, TipoDeNota, IdImposto) with its rates, calculation
 * bases and amounts, mapped by LINQ to SQL to the table named after the class. Setters skip
 * unchanged values and raise OnPropertyChanged, and the ones that feed the computed Caption also
 * raise "Caption" so bound displays refresh. NomeDoImposto, ValorMinimoRetencao and IsTotal have
 * no Column attribute and exist only in memory. Copia moves the values of one instance into
 * another through the setters, and Clone builds a fresh instance and fills it with Copia.
 */
using System.Data.Linq.Mapping;
using System.Data.Linq;
using RENRAVO.Infra;

namespace Domain.entity
{
    [Table]
    public class ImpostoSobreNotaFiscal : BasicEntity
    {
        /// <summary>
        /// The database generates this key on insert; as the primary key, LINQ to SQL uses it to
        /// find the row for update and delete.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return this.id; }
            set
            {
                if (this.id == value) return;
                this.id = value;
                this.OnPropertyChanged("Id");
            }
        }

        /// <summary>
        /// Version column checked for optimistic concurrency; it is assigned without an equality
        /// test, so every set raises the event.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return this.timeStamp; }
            set
            {
                this.timeStamp = value;
                this.OnPropertyChanged("TimeStamp");
            }
        }

        [Column]
        public string TipoDeNota
        {
            get { return this.tipoDeNota; }
            set
            {
                if (this.tipoDeNota == value) return;
                this.tipoDeNota = value;
                this.OnPropertyChanged("TipoDeNota");
            }
        }

        [Column]
        public int IdNota
        {
            get { return this.idNota; }
            set
            {
                if (this.idNota == value) return;
                this.idNota = value;
                this.OnPropertyChanged("IdNota");
            }
        }

        [Column]
        public int IdImposto
        {
            get { return this.idImposto; }
            set
            {
                if (this.idImposto == value) return;
                this.idImposto = value;
                this.OnPropertyChanged("IdImposto");
            }
        }

        [Column]
        public decimal Aliquota
        {
            get { return this.aliquota; }
            set
            {
                if (this.aliquota == value) return;
                this.aliquota = value;
                this.OnPropertyChanged("Aliquota");
            }
        }

        [Column]
        public decimal PercentagemRetencao
        {
            get { return this.percentagemRetencao; }
            set
            {
                if (this.percentagemRetencao == value) return;
                this.percentagemRetencao = value;
                // Caption embeds this percentage, so its change is announced here as well;
                // otherwise a bound caption would keep showing the old figure.
                this.OnPropertyChanged("Caption");
                this.OnPropertyChanged("PercentagemRetencao");
            }
        }

        [Column]
        public decimal BaseDeCalculoDoImposto
        {
            get { return this.baseDeCalculoDoImposto; }
            set
            {
                if (this.baseDeCalculoDoImposto == value) return;
                this.baseDeCalculoDoImposto = value;
                this.OnPropertyChanged("BaseDeCalculoDoImposto");
            }
        }

        [Column]
        public decimal BaseDeCalculoDaRetencao
        {
            get { return this.baseDeCalculoDaRetencao; }
            set
            {
                if (this.baseDeCalculoDaRetencao == value) return;
                this.baseDeCalculoDaRetencao = value;
                this.OnPropertyChanged("BaseDeCalculoDaRetencao");
            }
        }

        [Column]
        public decimal ValorDevido
        {
            get { return this.valorDevido; }
            set
            {
                if (this.valorDevido == value) return;
                this.valorDevido = value;
                this.OnPropertyChanged("ValorDevido");
            }
        }

        [Column]
        public decimal ValorRetido
        {
            get { return this.valorRetido; }
            set
            {
                if (this.valorRetido == value) return;
                this.valorRetido = value;
                // ValorRetido is also shown inside Caption, so both names are raised.
                this.OnPropertyChanged("Caption");
                this.OnPropertyChanged("ValorRetido");
            }
        }

        [Column]
        public decimal AliquotaFormacaoDePreco
        {
            get { return aliquotaFormacaoDePreco; }
            set
            {
                if (aliquotaFormacaoDePreco == value)
                    return;

                this.aliquotaFormacaoDePreco = value;
                this.OnPropertyChanged("AliquotaFormacaoDePreco");
            }
        }

        [Column]
        public decimal ValorFormacaoDePreco
        {
            get { return this.valorFormacaoDePreco; }
            set
            {
                if (this.valorFormacaoDePreco == value) return;
                this.valorFormacaoDePreco = value;
                this.OnPropertyChanged("ValorFormacaoDePreco");
            }
        }

        /// <summary>
        /// Without a Column attribute this value is neither read from nor written to the table; it
        /// has to be set in code, and it also feeds Caption.
        /// </summary>
        public string NomeDoImposto
        {
            get { return this.nomeDoImposto; }
            set
            {
                if (this.nomeDoImposto == value) return;
                this.nomeDoImposto = value;
                this.OnPropertyChanged("Caption");
                this.OnPropertyChanged("NomeDoImposto");
            }
        }

        public decimal ValorMinimoRetencao
        {
            get { return this.valorMinimoRetencao; }
            set
            {
                if (this.valorMinimoRetencao == value) return;
                this.valorMinimoRetencao = value;
                this.OnPropertyChanged("ValorMinimoRetencao");
            }
        }

        public bool IsTotal
        {
            get { return this.isTotal; }
            set
            {
                if (this.isTotal == value) return;
                this.isTotal = value;
                this.OnPropertyChanged("IsTotal");
            }
        }

        public override string Caption
        {
            // Joins the name, the percentage formatted as N2 and the retained value formatted as
            // C2, both in the current culture. For example, "Imposto", 5 and 50 give "Imposto
            // (5.00%) - $50.00" under en-US. A null name yields an empty prefix rather than an
            // exception.
            get { return this.NomeDoImposto + " (" + this.PercentagemRetencao.ToString("N2") + "%) - " + this.ValorRetido.ToString("C2"); }
        }

        private int id;
        private byte[] timeStamp;
        private string tipoDeNota;
        private int idNota;
        private int idImposto;
        private decimal aliquota;
        private decimal percentagemRetencao;
        private decimal baseDeCalculoDoImposto;
        private decimal baseDeCalculoDaRetencao;
        private decimal valorDevido;
        private decimal valorRetido;
        private decimal valorMinimoRetencao;
        private bool isTotal;
        private string nomeDoImposto;
        private decimal aliquotaFormacaoDePreco;
        private decimal valorFormacaoDePreco;

        /// <summary>
        /// Copies each value through the public setters, so destino raises a change event for every
        /// property that differs. Id, TimeStamp and State are carried over too, which makes destino
        /// look like the same persisted row. TimeStamp is copied by reference, so both instances
        /// share one array. A null origem or destino throws NullReferenceException on the first
        /// assignment.
        /// </summary>
        public static void Copia(ImpostoSobreNotaFiscal origem, ImpostoSobreNotaFiscal destino)
        {
            destino.Aliquota = origem.Aliquota;
            destino.BaseDeCalculoDaRetencao = origem.BaseDeCalculoDaRetencao;
            destino.BaseDeCalculoDoImposto = origem.BaseDeCalculoDoImposto;
            destino.Caption = origem.Caption;
            destino.Id = origem.Id;
            destino.IdImposto = origem.IdImposto;
            destino.IdNota = origem.IdNota;
            destino.IsTotal = origem.IsTotal;
            destino.NomeDoImposto = origem.NomeDoImposto;
            destino.PercentagemRetencao = origem.PercentagemRetencao;
            // State is copied as is, so the copy reports the same State as the source.
            destino.State = origem.State;
            destino.TimeStamp = origem.TimeStamp;
            destino.TipoDeNota = origem.TipoDeNota;
            destino.ValorDevido = origem.ValorDevido;
            destino.ValorMinimoRetencao = origem.ValorMinimoRetencao;
            destino.ValorRetido = origem.ValorRetido;
            destino.AliquotaFormacaoDePreco = origem.AliquotaFormacaoDePreco;
            destino.ValorFormacaoDePreco = origem.ValorFormacaoDePreco;
        }

        /// <summary>
        /// Returns a new instance with the same values, Id and State as this one; it shares this
        /// instance's TimeStamp array rather than a copy of it.
        /// </summary>
        public ImpostoSobreNotaFiscal Clone()
        {
            ImpostoSobreNotaFiscal c = new ImpostoSobreNotaFiscal();
            ImpostoSobreNotaFiscal.Copia(this, c);
            return c;
        }
    }
}

/*
 * Maps a macro soil analysis row through LINQ to SQL, with every [Column] property persisted, a
 * database-generated Id and a row-version TimeStamp. Most setters return early on equal values,
 * then store the value and raise PropertyChanged with the property name. The Hal, K, Ca and Mg
 * setters write Ctc and V through their properties, so those raise their own notifications. C
 * writes the mo field directly and raises no "Mo" event. Talhao has no mapping attribute and feeds
 * the derived NomeDoTalhao.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity {
    /// <summary>
    /// Macro soil analysis; setting Hal, K, Ca or Mg recalculates Ctc and V;
    /// setting C recalculates Mo.
    /// </summary>
    [Table(Name="AnaliseDeSoloMacro")]
    public class AnaliseDeSoloMacro : BasicEntity {
        /// <summary>
        /// IsDbGenerated makes LINQ to SQL read Id back from the database after an insert; a new
        /// instance holds 0 until then.
        /// </summary>
        [Column(IsPrimaryKey=true, IsDbGenerated=true)]
        public override int Id {
      get { 
                return id; 
            }
      set {
                if(id == value) {
                    return;
                }
                id = value;
                OnPropertyChanged("Id");
            }
    }

        /// <summary>
        /// IsVersion makes LINQ to SQL add this value to the WHERE clause of updates and deletes,
        /// so a row changed elsewhere since it was loaded makes SubmitChanges report a change
        /// conflict.
        /// </summary>
        [Column(IsVersion=true)]
        public override Byte[] TimeStamp {
      get { return timeStamp; }
      set {
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
    }

        [Column]
        public int IdTalhao {
      get { 
                return idTalhao; 
            }
      set {
                if(idTalhao == value) {
                    return;
                }
                idTalhao = value;
                OnPropertyChanged("IdTalhao");
            }
    }

        [Column]
        public DateTime DataDaAmostragem {
      get { 
                return dataDaAmostragem; 
            }
      set {
                // DateTime.Equals compares ticks and ignores Kind, so only a different clock value
                // gets past this guard.
                if(DateTime.Equals(dataDaAmostragem, value)) {
                    return;
                }
                // The value is relabeled as UTC and not converted, so the stored ticks are exactly
                // the ticks passed in.
                dataDaAmostragem = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("DataDaAmostragem");
            }
    }

        [Column]
        public DateTime DataDoLaudo {
      get { 
                return dataDoLaudo; 
            }
      set {
                if(DateTime.Equals(dataDoLaudo, value)) {
                    return;
                }
                dataDoLaudo = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("DataDoLaudo");
            }
    }

        [Column]
        public int IdLaboratorio {
      get { 
                return idLaboratorio; 
            }
      set {
                if(idLaboratorio == value) {
                    return;
                }
                idLaboratorio = value;
                OnPropertyChanged("IdLaboratorio");
            }
    }

        [Column]
        public string NumeroDaAmostra {
      get { 
                return numeroDaAmostra; 
            }
      set {
                if(Equals(numeroDaAmostra, value)) {
                    return;
                }
                numeroDaAmostra = value;
                OnPropertyChanged("NumeroDaAmostra");
            }
    }

        [Column]
        public int Profundidade {
      get { 
                return profundidade; 
            }
      set {
                if(profundidade == value) {
                    return;
                }
                profundidade = value;
                OnPropertyChanged("Profundidade");
            }
    }

        [Column]
        public int NumeroDoLaboratorio {
      get { 
                return numeroDoLaboratorio; 
            }
      set {
                if(numeroDoLaboratorio == value) {
                    return;
                }
                numeroDoLaboratorio = value;
                OnPropertyChanged("NumeroDoLaboratorio");
            }
    }

        [Column]
        public decimal PhCaCl2 {
      get { 
                return phCaCl2; 
            }
      set {
                // Decimal Equals ignores scale, so 6.0 and 6.00 count as the same pH.
                if(Equals(phCaCl2, value)) {
                    return;
                }
                phCaCl2 = value;
                OnPropertyChanged("PhCaCl2");
            }
    }

        [Column]
        public decimal PhSmp {
      get { 
                return phSmp; 
            }
      set {
                if(Equals(phSmp, value)) {
                    return;
                }
                phSmp = value;
                OnPropertyChanged("PhSmp");
            }
    }

        /// <summary>
        /// hal is declared beside its property because the K, Ca and Mg setters read it too when
        /// they recompute Ctc.
        /// </summary>
        private decimal hal;

        [Column]
        public decimal Hal {
      get { 
                return hal; 
            }
      // Recalculates Ctc and then V from the new Ctc.
      set {
                // The != test compares decimal values, so 3.0 replacing 3.00 changes nothing and
                // recomputes nothing.
                if(hal != value) {
                    hal = value;
                    OnPropertyChanged("Hal");
                    // With hal 3, k 0.5, ca 4 and mg 1.5, Ctc becomes 9 and V becomes (6 / 9) *
                    // 100 = 66.66…, which is not rounded here.
                    this.Ctc = hal + k + ca + mg;
                    // V must be computed after Ctc is assigned because it reads the new Ctc; when
                    // Ctc is 0 the ternary sets V to 0 instead of dividing by zero.
                    this.V = (Ctc != 0) ? ((k + ca + mg) / Ctc) * 100 : 0;
                }
            }
    }

        [Column]
        public decimal Al {
      get { 
                return al; 
            }
      set {
                if(Equals(al, value)) {
                    return;
                }
                al = value;
                OnPropertyChanged("Al");
            }
    }

        private decimal c;

        [Column]
        public decimal C {
      get { 
                return c; 
            }
      set {
                // Uses decimal value equality like the Hal setter, so only a numerically different
                // C recomputes mo.
                if(c != value) {
                    c = value;
                    OnPropertyChanged("C");
                    // Setting C to 10 stores mo as 1.723; the field is written directly, so Mo's
                    // setter, its guard and its "Mo" notification are skipped.
                    this.mo = c * 0.1723M;
                }
            }
    }

        [Column]
        public decimal N {
      get { 
                return n; 
            }
      set {
                if(Equals(n, value)) {
                    return;
                }
                n = value;
                OnPropertyChanged("N");
            }
    }

        /// <summary>
        /// mo can be set through the Mo property or indirectly by the C setter, so whichever runs
        /// last wins.
        /// </summary>
        private decimal mo;

        [Column]
        public decimal Mo {
      get { 
                return mo; 
            }
      set {
                if(Equals(mo, value)) {
                    return;
                }
                mo = value;
                OnPropertyChanged("Mo");
            }
    }

        [Column]
        public decimal PMehlich {
      get { 
                return pMehlich; 
            }
      set {
                if(Equals(pMehlich, value)) {
                    return;
                }
                pMehlich = value;
                OnPropertyChanged("PMehlich");
            }
    }

        [Column]
        public decimal PResina {
      get { 
                return pResina; 
            }
      set {
                if(Equals(pResina, value)) {
                    return;
                }
                pResina = value;
                OnPropertyChanged("PResina");
            }
    }

        private decimal k;

        [Column]
        public decimal K {
      get { 
                return k; 
            }
      set {
                // The same Ctc and V formula appears in the Hal, K, Ca and Mg setters, so a change
                // to one copy has to be repeated in the other three.
                if(k != value) {
                    k = value;
                    OnPropertyChanged("K");
                    this.Ctc = hal + k + ca + mg;
                    this.V = (Ctc != 0) ? ((k + ca + mg) / Ctc) * 100 : 0;
                }
            }
    }

        private decimal ca;
        [Column]
        public decimal Ca {
      get { 
                return ca; 
            }
      set {
                if(ca != value) {
                    ca = value;
                    OnPropertyChanged("Ca");
                    this.Ctc = hal + k + ca + mg;
                    this.V = (Ctc != 0) ? ((k + ca + mg) / Ctc) * 100 : 0;
                }
            }
    }

        private decimal mg;
        [Column]
        public decimal Mg {
      get { 
                return mg; 
            }
      set {
                if(mg != value) {
                    mg = value;
                    OnPropertyChanged("Mg");
                    this.Ctc = hal + k + ca + mg;
                    this.V = (Ctc != 0) ? ((k + ca + mg) / Ctc) * 100 : 0;
                }
            }
    }

        /// <summary>
        /// S is not part of the Ctc sum, so setting it leaves Ctc and V as they are.
        /// </summary>
        [Column]
        public decimal S {
      get { 
                return s; 
            }
      set {
                if(Equals(s, value)) {
                    return;
                }
                s = value;
                OnPropertyChanged("S");
            }
    }

        /// <summary>
        /// Ctc can also be set directly; a direct set does not recompute V, and the next Hal, K, Ca
        /// or Mg change overwrites it with the sum.
        /// </summary>
        [Column]
        public decimal Ctc {
      get { 
                return ctc; 
            }
      set {
                if(Equals(ctc, value)) {
                    return;
                }
                ctc = value;
                OnPropertyChanged("Ctc");
            }
    }

        /// <summary>
        /// V is stored as a percentage from 0 to 100 when the four inputs are non-negative, for
        /// example 66.66… for the numbers traced at the Hal setter.
        /// </summary>
        [Column]
        public decimal V {
      get { 
                return v; 
            }
      set {
                if(Equals(v, value)) {
                    return;
                }
                v = value;
                OnPropertyChanged("V");
            }
    }



        /// <summary>
        /// Talhao has no Column attribute, so it is not persisted; it raises "NomeDoTalhao" before
        /// "Talhao" so displays bound to the name refresh as well.
        /// </summary>
        public Talhao Talhao {
      get { 
                return talhao; 
            }
      set {
                if(ReferenceEquals(talhao, value)) {
                    return;
                }
                talhao = value;
                OnPropertyChanged("NomeDoTalhao");
                OnPropertyChanged("Talhao");
            }
    }

        public string NomeDoTalhao {
            get {
                // Returns an empty string when no Talhao is attached; Talhao.Nome itself may still
                // return null.
                if(this.Talhao == null) return "";
                return this.Talhao.Nome;
            }
        }

        #region Atributos
        private int id;

        private byte[] timeStamp;

        private int idTalhao;

        /// <summary>
        /// The initializers take today's local midnight and mark it as UTC when each instance is
        /// built, so unset dates default to the day of construction.
        /// </summary>
        private DateTime dataDaAmostragem = System.DateTime.SpecifyKind(System.DateTime.Today, System.DateTimeKind.Utc);

        private DateTime dataDoLaudo = System.DateTime.SpecifyKind(System.DateTime.Today, System.DateTimeKind.Utc);

        private int idLaboratorio;

        private string numeroDaAmostra;

        private int profundidade;

        private int numeroDoLaboratorio;

        private decimal phCaCl2;

        private decimal phSmp;

        private decimal al;

        private decimal n;

        private decimal pMehlich;

        private decimal pResina;

        private decimal s;

        private decimal ctc;

        private decimal v;

        private Talhao talhao;
        #endregion //Atributos

    }
}

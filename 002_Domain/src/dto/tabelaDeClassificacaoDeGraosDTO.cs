/*
 * Defines a serializable grain classification table and its nested variable, parameter and
 * deduction objects. Every setter returns early when the value is unchanged and otherwise raises
 * OnPropertyChanged from DTOBase. Some setters also notify a computed property that depends on
 * them. VariaveisEmOrdemDePrecedencia orders the table's variables so that the variables a
 * variable's deductions point to come before it, walking those links recursively through
 * incluiPrecedentes. The Copia and Clona methods copy a variable, giving it new parameter and
 * deduction lists filled with cloned items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Domain.dto
{
    /// <summary>
    /// Members are serialized under the single-letter names given in DataMember, not under the
    /// property names, so renaming a property keeps the serialized form but changing a Name or the
    /// contract name does not.
    /// </summary>
    [DataContract(Name = "DC128")]
    public class TabelaDeClassificacaoDeGraosDTO : DTOBase
    {
        /// <summary>
        /// Backing fields are only written through the setters, which is what keeps change
        /// notifications in step with the stored values.
        /// </summary>
        private int _id;
        [DataMember(Name = "A")]
        public int Id
        {
            get { return _id; }
            set
            {
                if (_id == value) return;
                _id = value;
                OnPropertyChanged("Id");
            }
        }

        private byte[] _timeStamp;
        /// <summary>
        /// EmitDefaultValue is false, so a null TimeStamp is left out of the serialized output
        /// instead of being written as null.
        /// </summary>
        [DataMember(Name = "B", EmitDefaultValue = false)]
        public byte[] TimeStamp
        {
            get { return _timeStamp; }
            // This setter has no equality check, so assigning even the same array raises a
            // notification.
            set
            {
                _timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        private int _idCultura;
        [DataMember(Name = "C")]
        public int IdCultura
        {
            get { return _idCultura; }
            set
            {
                if (_idCultura == value) return;
                _idCultura = value;
                OnPropertyChanged("IdCultura");
            }
        }

        private string _nome;
        [DataMember(Name = "D")]
        public string Nome
        {
            get { return _nome; }
            set
            {
                // An ordinal comparison is case-sensitive, so changing "soja" to "Soja" counts as
                // a change, while two nulls count as equal and are skipped.
                if (String.Equals(_nome, value, StringComparison.Ordinal)) return;
                _nome = value;
                // Descricao is computed from Nome and has no setter, so it is notified here or
                // listeners bound to it would never refresh.
                OnPropertyChanged("Descricao");
                OnPropertyChanged("Nome");
            }
        }

        private bool _ativa;
        [DataMember(Name="E")]
        public bool Ativa
        {
            get { return _ativa; }
            set
            {
                if (_ativa == value) return;
                _ativa = value;
                OnPropertyChanged("Ativa");
            }
        }

        private string _nomeDaCultura;
        [DataMember(Name="F")]
        public string NomeDaCultura
        {
            get { return _nomeDaCultura; }
            set
            {
                if (String.Equals(_nomeDaCultura, value, StringComparison.Ordinal)) return;
                _nomeDaCultura = value;
                OnPropertyChanged("NomeDaCultura");
            }
        }

        /// <summary>
        /// Computed and not serialized: it uppercases Nome and adds a "TABELA " prefix unless the
        /// uppercased name already contains "TABELA". For example, "Soja" gives "TABELA SOJA" and
        /// "Tabela Milho" gives "TABELA MILHO". ToUpper uses the current culture.
        /// </summary>
        public string Descricao
        {
            get
            {
                if (!Nome.ToUpper().Contains("TABELA")) return string.Format("TABELA {0}", Nome.ToUpper());
                return Nome.ToUpper();
            }
        }

        private List<Variavel> _variaveis;
        [DataMember(Name = "G")]
        public List<Variavel> Variaveis
        {
            get { return _variaveis; }
            set
            {
                // This is a reference comparison, so adding items to the same list raises nothing;
                // only assigning a different list instance notifies.
                if (_variaveis == value) return;
                _variaveis = value;
                // The ordered view is derived from this list, so it is notified together with it.
                OnPropertyChanged("VariaveisEmOrdemDePrecedencia");
                OnPropertyChanged("Variaveis");
            }
        }

        /// <summary>
        /// Builds a new list on each read. Each variable is placed after the variables its
        /// deductions reference, transitively. Example: A (Id 1) deducts from 2, B (Id 2) deducts
        /// from 3, and C (Id 3) has no deductions. Visiting A recurses into B and then into C,
        /// which adds C, then B, then A, so the result is C, B, A. The later visits to B and C find
        /// them already present.
        /// </summary>
        public List<Variavel> VariaveisEmOrdemDePrecedencia
        {
            get
            {
                // Keyed by variable Id so that each Id appears once. If two variables share an Id,
                // only the first one reached is kept.
                var resultado = new Dictionary<int, Variavel>();

                foreach (var variavel in Variaveis)
                {
                    // Precedents are inserted before the variable itself, which is what produces
                    // the ordering. The result relies on the dictionary enumerating values in
                    // insertion order, which holds for Dictionary while nothing is removed.
                    incluiPrecedentes(variavel, resultado);
                    if (!resultado.ContainsKey(variavel.Id)) resultado.Add(variavel.Id, variavel);
                }

                foreach (var r in resultado.Values)
                {
                    // Debug.WriteLine is conditional on the DEBUG symbol, so release builds
                    // produce no output here.
                    System.Diagnostics.Debug.WriteLine(r.Nome);
                }


                return resultado.Values.ToList();
            }
        }

        /// <summary>
        /// Depth-first walk. For each deduction of the variable, it adds the referenced variable
        /// after first adding that variable's own precedents into the shared result dictionary.
        /// </summary>
        private void incluiPrecedentes(Variavel variavel, Dictionary<int, Variavel> result)
        {
            foreach (var d in variavel.Deducoes)
            {
                // Targets already placed are skipped, which avoids revisiting a variable reached
                // through several deductions.
                if (!result.ContainsKey(d.IdVariavelDeducao))
                {
                    // The search is linear over the table's Variaveis. A deduction whose target Id
                    // is not in this table yields null and is ignored.
                    var precedente = Variaveis.FirstOrDefault(v => v.Id == d.IdVariavelDeducao);
                    if (precedente != null)
                    {
                        incluiPrecedentes(precedente, result);
                        // The second containment check keeps Dictionary.Add from throwing if the
                        // recursive call has already added this Id.
                        if (!result.ContainsKey(precedente.Id)) result.Add(precedente.Id, precedente);
                    }
                }
            }
        }

        [DataContract(Name = "DC129")]
        public class Variavel : DTOBase
        {
            private int _id;
            [DataMember(Name = "A")]
            public int Id
            {
                get { return _id; }
                set
                {
                    if (_id == value) return;
                    _id = value;
                    OnPropertyChanged("Id");
                }
            }

            private int _idTabela;
            [DataMember(Name = "B")]
            public int IdTabela
            {
                get { return _idTabela; }
                set
                {
                    if (_idTabela == value) return;
                    _idTabela = value;
                    OnPropertyChanged("IdTabela");
                }
            }

            private int _sequencia;
            [DataMember(Name = "C")]
            public int Sequencia
            {
                get { return _sequencia; }
                set
                {
                    if (_sequencia == value) return;
                    _sequencia = value;
                    OnPropertyChanged("Sequencia");
                }
            }

            private string _nome;
            [DataMember(Name = "D")]
            public string Nome
            {
                get { return _nome; }
                set
                {
                    if (String.Equals(_nome, value, StringComparison.Ordinal)) return;
                    _nome = value;
                    OnPropertyChanged("Nome");
                }
            }

            private List<Parametro> _parametros;
            [DataMember(Name = "E")]
            public List<Parametro> Parametros
            {
                get { return _parametros; }
                set
                {
                    if (_parametros == value) return;
                    _parametros = value;
                    OnPropertyChanged("Parametros");
                }
            }

            private List<Deducao> _deducoes;
            [DataMember(Name = "F")]
            public List<Deducao> Deducoes
            {
                get { return _deducoes; }
                set
                {
                    if (_deducoes == value) return;
                    _deducoes = value;
                    OnPropertyChanged("Deducoes");
                }
            }

            /// <summary>
            /// Assigns through the destination's setters, so destination raises change
            /// notifications. Both lists are replaced with new lists of cloned items, so editing
            /// the copy's parameters or deductions leaves the origin's untouched. Any lists the
            /// destination already had are discarded.
            /// </summary>
            public static void Copia(Variavel origem, Variavel destino)
            {
                destino.Id = origem.Id;
                destino.IdTabela = origem.IdTabela;
                destino.Sequencia = origem.Sequencia;
                destino.Nome = origem.Nome;
                destino.Parametros = new List<Parametro>();
                foreach (Parametro par in origem.Parametros) destino.Parametros.Add(par.Clona());
                destino.Deducoes = new List<Deducao>();
                foreach (Deducao ded in origem.Deducoes) destino.Deducoes.Add(ded.Clona());
            }

            /// <summary>
            /// Returns a new Variavel filled by Copia.
            /// </summary>
            public Variavel Clona()
            {
                var r = new Variavel();
                Copia(this, r);
                return r;
            }
        }

        [DataContract(Name = "DC171")]
        public class Parametro : DTOBase
        {
            private int _id;
            [DataMember(Name = "A")]
            public int Id
            {
                get { return _id; }
                set
                {
                    if (_id == value) return;
                    _id = value;
                    OnPropertyChanged("Id");
                }
            }

            private int _idVariavel;
            [DataMember(Name="B")]
            public int IdVariavel
            {
                get { return _idVariavel; }
                set
                {
                    if (_idVariavel == value) return;
                    _idVariavel = value;
                    OnPropertyChanged("IdVariavel");
                }
            }

            private decimal _tolerancia;
            [DataMember(Name="C")]
            public decimal Tolerancia
            {
                get { return _tolerancia; }
                set
                {
                    // decimal.Equals compares numeric value and ignores scale, so changing 1.0 to
                    // 1.00 is treated as no change and raises nothing.
                    if (decimal.Equals(_tolerancia, value)) return;
                    _tolerancia = value;
                    OnPropertyChanged("Tolerancia");
                }
            }

            private decimal _desconto;
            [DataMember(Name="D")]
            public decimal Desconto
            {
                get { return _desconto; }
                set
                {
                    if (decimal.Equals(_desconto, value)) return;
                    _desconto = value;
                    OnPropertyChanged("Desconto");
                }
            }

            private int _idTabela;
            /// <summary>
            /// IgnoreDataMember keeps IdTabela out of serialization, so after deserialization it
            /// stays 0 until it is assigned; Copia still carries it between in-memory instances.
            /// </summary>
            [IgnoreDataMember]
            public int IdTabela
            {
                get { return _idTabela; }
                set
                {
                    if (_idTabela == value) return;
                    _idTabela = value;
                    OnPropertyChanged("IdTabela");
                }
            }

            /// <summary>
            /// Copies all five properties through the setters; no reference-type state is shared
            /// between origin and destination.
            /// </summary>
            public static void Copia(Parametro origem, Parametro destino)
            {
                destino.Id = origem.Id;
                destino.IdVariavel = origem.IdVariavel;
                destino.Tolerancia = origem.Tolerancia;
                destino.Desconto = origem.Desconto;
                destino.IdTabela = origem.IdTabela;
            }

            public Parametro Clona()
            {
                var r = new Parametro();
                Copia(this, r);
                return r;
            }
        }

        /// <summary>
        /// IdVariavelDeducao is the Id that incluiPrecedentes looks up among the table's variables
        /// to decide which variables must come first.
        /// </summary>
        public class Deducao : DTOBase
        {
            
            private int _id;
            [DataMember(Name="A")]
            public int Id
            {
                get { return _id; }
                set
                {
                    if (_id == value) return;
                    _id = value;
                    OnPropertyChanged("Id");
                }
            }

            private int _idVariavel;
            [DataMember(Name="B")]
            public int IdVariavel
            {
                get { return _idVariavel; }
                set
                {
                    if (_idVariavel == value) return;
                    _idVariavel = value;
                    OnPropertyChanged("IdVariavel");
                }
            }

            private int _idVariavelDeducao;
            [DataMember(Name="C")]
            public int IdVariavelDeducao
            {
                get { return _idVariavelDeducao; }
                set
                {
                    if (_idVariavelDeducao == value) return;
                    _idVariavelDeducao = value;
                    OnPropertyChanged("IdVariavelDeducao");
                }
            }

            private string _nomeVariavel;
            [DataMember(Name="D")]
            public string NomeVariavel
            {
                get { return _nomeVariavel; }
                set
                {
                    if (String.Equals(_nomeVariavel, value, StringComparison.Ordinal)) return;
                    _nomeVariavel = value;
                    OnPropertyChanged("NomeVariavel");
                }
            }

            private string _nomeVariavelDeducao;
            [DataMember(Name="E")]
            public string NomeVariavelDeducao
            {
                get { return _nomeVariavelDeducao; }
                set
                {
                    if (String.Equals(_nomeVariavelDeducao, value, StringComparison.Ordinal)) return;
                    _nomeVariavelDeducao = value;
                    OnPropertyChanged("NomeVariavelDeducao");
                }
            }

            private int _idTabela;
            [IgnoreDataMember]
            public int IdTabela
            {
                get { return _idTabela; }
                set
                {
                    if (_idTabela == value) return;
                    _idTabela = value;
                    OnPropertyChanged("IdTabela");
                }
            }

            /// <summary>
            /// Copies the Id fields and the two names through the setters.
            /// </summary>
            public static void Copia(Deducao origem, Deducao destino)
            {
                destino.Id = origem.Id;
                destino.IdVariavel = origem.IdVariavel;
                destino.IdVariavelDeducao = origem.IdVariavelDeducao;
                destino.NomeVariavel = origem.NomeVariavel;
                destino.NomeVariavelDeducao = origem.NomeVariavelDeducao;
            }

            /// <summary>
            /// Returns a new Deducao filled by Copia.
            /// </summary>
            public Deducao Clona()
            {
                var r = new Deducao();
                Copia(this, r);
                return r;
            }
        }
    }
}

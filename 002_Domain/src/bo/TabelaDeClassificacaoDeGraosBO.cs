/*
 * Models a grain classification table as a tree of change-notifying objects. The table holds an
 * ordered list of variables. Each variable holds parameters, which are tolerance and discount
 * pairs, and deductions that refer to another variable by name and by Id. Every setter stores the
 * value and raises a notification only when the value differs from the current one. Salva
 * renumbers the variables by list position and then passes the whole table to the repository. The
 * private propagaId helpers copy a parent's Id into its children's key fields, and for deductions
 * they turn a referenced variable's name into its Id.
 */
namespace Domain.bo
{
    using System;
    using System.Collections.Generic;

    public class TabelaDeClassificacaoDeGraosBO : BasicBO
    {
        private int IdCulturaField;

        private string NomeField;

        private bool AtivaField;

        private List<TabelaDeClassificacaoDeGraosBO.Variavel> VariaveisField;

        /// <summary>
        /// Overrides only the getter and returns the base Id unchanged; no setter is declared at
        /// this level.
        /// </summary>
        public override int Id
        {
            get
            {
                return base.Id;
            }
        }

        public int IdCultura
        {
            get
            {
                return IdCulturaField;
            }

            set
            {
                if (IdCulturaField == value)
                {
                    return;
                }

                IdCulturaField = value;
                OnPropertyChanged("IdCultura");
            }
        }

        public string Nome
        {
            get
            {
                return NomeField;
            }

            set
            {
                // Ordinal comparison, so "abc" and "ABC" are different values and switching
                // between them raises a notification; null and an empty string also count as
                // different.
                if (string.Equals(NomeField, value, StringComparison.Ordinal))
                {
                    return;
                }

                NomeField = value;
                OnPropertyChanged("Nome");
            }
        }

        public bool Ativa
        {
            get
            {
                return AtivaField;
            }

            set
            {
                if (AtivaField == value)
                {
                    return;
                }

                AtivaField = value;
                OnPropertyChanged("Ativa");
            }
        }

        public List<TabelaDeClassificacaoDeGraosBO.Variavel> Variaveis
        {
            get
            {
                return VariaveisField;
            }
            set
            {
                // List does not overload ==, so this compares references: assigning the same
                // instance does nothing, and adding or removing items inside the list raises no
                // Variaveis notification.
                if ((VariaveisField == value))
                {
                    return;
                }

                VariaveisField = value;
                this.OnPropertyChanged("Variaveis");
            }
        }

        /// <summary>
        /// Renumbering runs first so that the stored Sequencia values match the current list order,
        /// starting at 1. The repository receives the table object itself, variables included.
        /// Variaveis must be non-null here, because renumbering iterates it without a check.
        /// </summary>
        public void Salva()
        {
            this.renumeraVariaveis();
            this.repositorio.TabelasDeClassificacaoDeGraos.SalvaTabela(this);
        }

        #region Ajuste de Chaves Primárias nas Coleções

        /// <summary>
        /// Writes this table's Id into IdTabela on every variable, so each child points at its
        /// parent. A null Variaveis list is skipped rather than treated as an error.
        /// </summary>
        private void propagaId()
        {
            if (this.Variaveis == null)
            {
                return;
            }

            foreach (var variavel in this.Variaveis)
            {
                variavel.IdTabela = this.Id;
            }
        }

        #endregion
        
        #region Métodos não relacionados com Persistência

        /// <summary>
        /// Numbers the variables 1 to n in list order and overwrites any earlier value. For
        /// example, three variables whose Sequencia were 5, 2 and 9 become 1, 2 and 3. A variable
        /// already at its position raises no notification, and an empty list changes nothing.
        /// </summary>
        private void renumeraVariaveis()
        {
            int sequencia = 0;
            foreach (TabelaDeClassificacaoDeGraosBO.Variavel variavel in this.Variaveis)
            {
                sequencia++;
                variavel.Sequencia = sequencia;
            }
        }
        #endregion

        /// <summary>
        /// One variable of a table. It keeps a reference to its owning table so that its Id can be
        /// written into deductions held by sibling variables.
        /// </summary>
        public class Variavel : BasicBO
        {
            #region Atributos

            /// <summary>
            /// Set once by the constructor and read only by propagaId, which uses it to reach every
            /// variable of the same table.
            /// </summary>
            private readonly TabelaDeClassificacaoDeGraosBO tabela;

            private int IdTabelaField;

            private int SequenciaField;

            private string NomeField;

            private List<TabelaDeClassificacaoDeGraosBO.Parametro> ParametrosField;

            private List<TabelaDeClassificacaoDeGraosBO.Deducao> DeducoesField;

            #endregion

            public override int Id
            {
                get
                {
                    return base.Id;
                }
            }

            public int IdTabela
            {
                get
                {
                    return IdTabelaField;
                }

                set
                {
                    if (IdTabelaField == value)
                    {
                        return;
                    }

                    IdTabelaField = value;
                    OnPropertyChanged("IdTabela");
                }
            }

            /// <summary>
            /// Position of the variable within its table. Salva overwrites it from list order, so a
            /// value set by hand is replaced on save.
            /// </summary>
            public int Sequencia
            {
                get
                {
                    return SequenciaField;
                }

                set
                {
                    if (SequenciaField == value)
                    {
                        return;
                    }

                    SequenciaField = value;
                    OnPropertyChanged("Sequencia");
                }
            }

            public string Nome
            {
                get
                {
                    return NomeField;
                }

                set
                {
                    if (string.Equals(NomeField, value, StringComparison.Ordinal))
                    {
                        return;
                    }

                    NomeField = value;
                    OnPropertyChanged("Nome");
                }
            }

            public List<TabelaDeClassificacaoDeGraosBO.Parametro> Parametros
            {
                get
                {
                    return ParametrosField;
                }
                set
                {
                    if ((ParametrosField == value))
                    {
                        return;
                    }

                    ParametrosField = value;
                    this.OnPropertyChanged("Parametros");
                }
            }

            public List<TabelaDeClassificacaoDeGraosBO.Deducao> Deducoes
            {
                get
                {
                    return DeducoesField;
                }
                set
                {
                    if ((DeducoesField == value))
                    {
                        return;
                    }

                    DeducoesField = value;
                    this.OnPropertyChanged("Deducoes");
                }
            }

            /// <summary>
            /// The table passed here is the one whose variables propagaId later scans; no null
            /// check is made.
            /// </summary>
            public Variavel(TabelaDeClassificacaoDeGraosBO tabela)
            {
                this.tabela = tabela;
            }

            #region Ajuste de Chaves Primárias nas Coleções

            /// <summary>
            /// First writes this variable's Id into IdVariavel on its own parameters and
            /// deductions. It then walks every deduction of every variable in the owning table,
            /// including itself, and sets IdVariavelDeducao wherever NomeVariavelDeducao equals
            /// this Nome. The early return on a null Parametros list skips all of these steps,
            /// deductions included. Deducoes, and each sibling's Deducoes, are iterated without a
            /// null check, so they must be set.
            /// </summary>
            private void propagaId()
            {
                if (this.Parametros == null)
                {
                    return;
                }

                foreach (TabelaDeClassificacaoDeGraosBO.Parametro parametro in this.Parametros)
                {
                    parametro.IdVariavel = this.Id;
                }

                foreach (TabelaDeClassificacaoDeGraosBO.Deducao deducao in this.Deducoes)
                {
                    deducao.IdVariavel = this.Id;
                }

                foreach (TabelaDeClassificacaoDeGraosBO.Variavel variaveltabela in this.tabela.Variaveis)
                {
                    foreach (TabelaDeClassificacaoDeGraosBO.Deducao deducaoTabela in variaveltabela.Deducoes)
                    {
                        // The match is by name with ordinal comparison, so a deduction written
                        // with different case or spacing keeps its old IdVariavelDeducao. If two
                        // variables share a Nome, whichever runs propagaId last leaves its Id
                        // here.
                        if (deducaoTabela.NomeVariavelDeducao != this.Nome)
                        {
                            continue;
                        }

                        deducaoTabela.IdVariavelDeducao = this.Id;
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// A tolerance and discount pair attached to a variable through IdVariavel.
        /// </summary>
        public class Parametro : BasicBO
        {
            private int IdVariavelField;

            private decimal ToleranciaField;

            private decimal DescontoField;

            private int IdTabelaField;

            public int IdVariavel
            {
                get
                {
                    return IdVariavelField;
                }

                set
                {
                    if (IdVariavelField == value)
                    {
                        return;
                    }

                    IdVariavelField = value;
                    OnPropertyChanged("IdVariavel");
                }
            }

            public decimal Tolerancia
            {
                get
                {
                    return ToleranciaField;
                }

                set
                {
                    // decimal.Equals ignores scale, so changing 1.0 to 1.00 counts as no change.
                    // Nothing is notified, and the stored value keeps its old scale.
                    if (decimal.Equals(ToleranciaField, value))
                    {
                        return;
                    }

                    ToleranciaField = value;
                    OnPropertyChanged("Tolerancia");
                }
            }

            public decimal Desconto
            {
                get
                {
                    return DescontoField;
                }

                set
                {
                    if (decimal.Equals(DescontoField, value))
                    {
                        return;
                    }

                    DescontoField = value;
                    OnPropertyChanged("Desconto");
                }
            }

            public int IdTabela
            {
                get
                {
                    return IdTabelaField;
                }

                set
                {
                    if (IdTabelaField == value)
                    {
                        return;
                    }

                    IdTabelaField = value;
                    OnPropertyChanged("IdTabela");
                }
            }
        }

        /// <summary>
        /// Links a variable (IdVariavel, NomeVariavel) to the variable it deducts from
        /// (IdVariavelDeducao, NomeVariavelDeducao). Variavel.propagaId fills IdVariavelDeducao by
        /// matching NomeVariavelDeducao against variable names.
        /// </summary>
        public class Deducao : BasicBO
        {
            private int IdVariavelField;

            private int IdVariavelDeducaoField;

            private string NomeVariavelField;

            private string NomeVariavelDeducaoField;

            public int IdVariavel
            {
                get
                {
                    return IdVariavelField;
                }

                set
                {
                    if (IdVariavelField == value)
                    {
                        return;
                    }

                    IdVariavelField = value;
                    OnPropertyChanged("IdVariavel");
                }
            }

            public int IdVariavelDeducao
            {
                get
                {
                    return IdVariavelDeducaoField;
                }

                set
                {
                    if (IdVariavelDeducaoField == value)
                    {
                        return;
                    }

                    IdVariavelDeducaoField = value;
                    OnPropertyChanged("IdVariavelDeducao");
                }
            }

            public string NomeVariavel
            {
                get
                {
                    return NomeVariavelField;
                }

                set
                {
                    if (string.Equals(NomeVariavelField, value, StringComparison.Ordinal))
                    {
                        return;
                    }

                    NomeVariavelField = value;
                    OnPropertyChanged("NomeVariavel");
                }
            }

            public string NomeVariavelDeducao
            {
                get
                {
                    return NomeVariavelDeducaoField;
                }

                set
                {
                    if (string.Equals(NomeVariavelDeducaoField, value, StringComparison.Ordinal))
                    {
                        return;
                    }

                    NomeVariavelDeducaoField = value;
                    OnPropertyChanged("NomeVariavelDeducao");
                }
            }
        }
    }
}

/*
 * Holds one report that sets planned (Orcado) against realized (Realizado) amounts. It has header
 * text and dates, a list of month columns with visibility flags, and a bindable list of rows, each
 * with twelve monthly values of each kind. Calcula fills the derived figures in a fixed order:
 * account totals, then group rows summed from their children, then rows computed from other
 * groups, then monthly differences and percentages for every row. Totals count only months whose
 * column, matched by position in Colunas, is visible. RemoveVerbasZeradas reads the totals that
 * Calcula writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.type;

namespace Domain.bo
{
    /// <summary>
    /// Change notification comes from BusinessObjectBase through OnPropertyChanged. Every setter
    /// here compares the new value with the stored one first and returns early, so assigning an
    /// equal value stores nothing and raises no event.
    /// </summary>
    public class OrcadoRealizado : BusinessObjectBase
    {
        #region Declarations
        private string _numeroVersaoETitulo;
        /// <summary>
        /// Stored as given; nothing in this class checks that DataInicial precedes DataFinal or
        /// ties either date to the Colunas entries.
        /// </summary>
        private DateTime _dataInicial;
        private DateTime _dataFinal;
        private string _abrangencia;
        private string _nomesDasEmpresas;
        private string _nomesDasUnidadesDeNegocio;
        private string _nomesDosCentrosDeCustos;
        /// <summary>
        /// Entry i stands for month slot i+1 of every Verba, so index 0 pairs with the 01
        /// properties. At most the first twelve entries are read; further entries affect no
        /// calculation.
        /// </summary>
        private List<Coluna> _colunas;
        /// <summary>
        /// Group rows (Grupo null) and account rows (Grupo holding the DescricaoDaConta of their
        /// group row) live together in this one list, and Calcula walks the whole list.
        /// </summary>
        private ExtendedBindingList<Verba> _verbas;
        #endregion

        #region Properties
        public string NumeroVersaoETitulo
        {
            get { return _numeroVersaoETitulo; }
            set
            {
                // The static string.Equals is ordinal, case-sensitive and accepts null on either
                // side, so a change of letter case alone still counts as a change and raises the
                // event.
                if (string.Equals(_numeroVersaoETitulo, value)) return;
                _numeroVersaoETitulo = value;
                OnPropertyChanged("NumeroVersaoETitulo");
            }
        }
        public DateTime DataInicial
        {
            get { return _dataInicial; }
            set
            {
                // DateTime.Equals compares ticks only, so a value with the same ticks but a
                // different Kind counts as equal and the stored Kind is kept.
                if (DateTime.Equals(_dataInicial, value)) return;
                _dataInicial = value;
                OnPropertyChanged("DataInicial");
            }
        }
        public DateTime DataFinal
        {
            get { return _dataFinal; }
            set
            {
                if (DateTime.Equals(_dataFinal, value)) return;
                _dataFinal = value;
                OnPropertyChanged("DataFinal");
            }
        }
        public string Abrangencia
        {
            get { return _abrangencia; }
            set
            {
                if (string.Equals(_abrangencia, value)) return;
                _abrangencia = value;
                OnPropertyChanged("Abrangencia");
            }
        }
        public string NomesDasEmpresas
        {
            get { return _nomesDasEmpresas; }
            set
            {
                if (string.Equals(_nomesDasEmpresas, value)) return;
                _nomesDasEmpresas = value;
                OnPropertyChanged("NomesDasEmpresas");
            }
        }
        public string NomesDasUnidadesDeNegocio
        {
            get { return _nomesDasUnidadesDeNegocio; }
            set
            {
                if (string.Equals(_nomesDasUnidadesDeNegocio, value)) return;
                _nomesDasUnidadesDeNegocio = value;
                OnPropertyChanged("NomesDasUnidadesDeNegocio");
            }
        }
        public string NomesDosCentrosDeCustos
        {
            get { return _nomesDosCentrosDeCustos; }
            set
            {
                if (string.Equals(_nomesDosCentrosDeCustos, value)) return;
                _nomesDosCentrosDeCustos = value;
                OnPropertyChanged("NomesDosCentrosDeCustos");
            }
        }
        public List<Coluna> Colunas
        {
            get { return _colunas; }
            set
            {
                // Compared by reference. Assigning a different list instance notifies, but adding,
                // removing or editing Coluna entries inside the same list raises nothing here.
                // Totals only reflect such edits after the next Calcula.
                if (ReferenceEquals(_colunas, value)) return;
                _colunas = value;
                OnPropertyChanged("Colunas");
            }
        }
        public ExtendedBindingList<Verba> Verbas
        {
            get { return _verbas; }
            set
            {
                // Same reference rule as Colunas: rows added to or removed from the current list
                // are not reported through this property.
                if (ReferenceEquals(_verbas, value)) return;
                _verbas = value;
                OnPropertyChanged("Verbas");
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Drops account rows whose stored orçado and realizado totals are both zero; rows with
        /// IdConta 0 or below are always kept. It reads ValorOrcadoTotal and ValorRealizadoTotal as
        /// they stand, so run Calcula first when the totals must match the current visible columns.
        /// After Calcula, a row whose nonzero months all sit in hidden columns has zero totals and
        /// is removed.
        /// </summary>
        public void RemoveVerbasZeradas()
        {
            // ToList copies the matches before any removal, so the loop below does not enumerate
            // Verbas while it is being changed.
            var verbasParaExcluir =
                Verbas.Where(v => v.IdConta > 0 && v.ValorOrcadoTotal == 0 && v.ValorRealizadoTotal == 0).ToList();
            foreach (var verba in verbasParaExcluir)
            {
                Verbas.Remove(verba);
            }
        }
        /// <summary>
        /// Recomputes every derived figure in place, in a fixed order because later steps read
        /// values written by earlier ones. The CUSTOS and DESPESAS group rows are read without a
        /// presence check. The list must therefore hold a group row with each of those exact
        /// descriptions, or the dictionary indexer throws KeyNotFoundException. Colunas and Verbas
        /// must be non-null. Every property write inside raises its own change event.
        /// </summary>
        public void Calcula()
        {
            #region Totaliza cada verba
            foreach (var verba in Verbas)
            {
                // Rows with IdConta 0 are skipped here. The named group rows get their totals in
                // the group steps below; any other row with IdConta 0 keeps whatever totals it
                // already had.
                if (verba.IdConta == 0) continue;
                calculaTotalOrcadoDaVerba(verba);
                calculaTotalRealizadoDaVerba(verba);
            }
            #endregion

            #region Cria um dicionário com as descrições para todas as verbas que são grupos
            // Group rows are keyed by DescricaoDaConta. ToDictionary throws ArgumentException if
            // two group rows share a description and ArgumentNullException if one has a null
            // description, so group descriptions must be set and unique.
            var descricoesDosGrupos = Verbas.Where(d => d.Grupo == null).ToDictionary(d => d.DescricaoDaConta, d => d);
            // Account rows gathered under the description of their group, with any number of rows
            // per key. Indexing a lookup with a key that has no rows returns an empty sequence
            // instead of throwing, so a group with no accounts gets zero sums.
            var contasPorGrupo = Verbas.Where(d => d.Grupo != null).ToLookup(d => d.Grupo, d => d);
            #endregion

            #region Realiza os cálculos dos grupos
            // Calcula totais do grupo RECEITA BRUTA
            if (descricoesDosGrupos.ContainsKey("RECEITA BRUTA"))
            {
                var grupo = descricoesDosGrupos["RECEITA BRUTA"];
                // Months are summed from the children before the total is taken, because
                // calculaTotalOrcadoDaVerba reads the group row's own monthly values. Reversing
                // the two calls would total the previous month values. The realizado pair that
                // follows keeps the same order.
                calculaTotalOrcadoDoGrupo(grupo, contasPorGrupo[grupo.DescricaoDaConta]);
                calculaTotalOrcadoDaVerba(grupo);
                calculaTotalRealizadoDoGrupo(grupo, contasPorGrupo[grupo.DescricaoDaConta]);
                calculaTotalRealizadoDaVerba(grupo);
            }

            // Calcula totais do grupo DEDUÇÕES DA RECEITA BRUTA
            if (descricoesDosGrupos.ContainsKey("DEDUÇÕES DA RECEITA BRUTA"))
            {
                // Same four steps as RECEITA BRUTA. Its realizado months feed RECEITA LÍQUIDA just
                // below, so this block has to run first.
                var grupo = descricoesDosGrupos["DEDUÇÕES DA RECEITA BRUTA"];
                calculaTotalOrcadoDoGrupo(grupo, contasPorGrupo[grupo.DescricaoDaConta]);
                calculaTotalOrcadoDaVerba(grupo);
                calculaTotalRealizadoDoGrupo(grupo, contasPorGrupo[grupo.DescricaoDaConta]);
                calculaTotalRealizadoDaVerba(grupo);
            }

            // Calcula totais do grupo RECEITA LÍQUIDA
            if (descricoesDosGrupos.ContainsKey("RECEITA BRUTA") && descricoesDosGrupos.ContainsKey("DEDUÇÕES DA RECEITA BRUTA") && descricoesDosGrupos.ContainsKey("RECEITA LÍQUIDA"))
            {
                // Runs only when all three rows exist. If either input group is missing, RECEITA
                // LÍQUIDA keeps its previous values, and the LUCRO BRUTO step below still reads
                // them.
                var receitaBruta = descricoesDosGrupos["RECEITA BRUTA"];
                var deducoes = descricoesDosGrupos["DEDUÇÕES DA RECEITA BRUTA"];
                var receitaLiquida = descricoesDosGrupos["RECEITA LÍQUIDA"];
                // Only realizado months are derived here; for example, bruta 1000 and deduções 150
                // in month 1 give 850. The row's orçado months are not assigned, so its orçado
                // total below is built from the values it already holds.
                receitaLiquida.ValorRealizado01 = receitaBruta.ValorRealizado01 - deducoes.ValorRealizado01;
                receitaLiquida.ValorRealizado02 = receitaBruta.ValorRealizado02 - deducoes.ValorRealizado02;
                receitaLiquida.ValorRealizado03 = receitaBruta.ValorRealizado03 - deducoes.ValorRealizado03;
                receitaLiquida.ValorRealizado04 = receitaBruta.ValorRealizado04 - deducoes.ValorRealizado04;
                receitaLiquida.ValorRealizado05 = receitaBruta.ValorRealizado05 - deducoes.ValorRealizado05;
                receitaLiquida.ValorRealizado06 = receitaBruta.ValorRealizado06 - deducoes.ValorRealizado06;
                receitaLiquida.ValorRealizado07 = receitaBruta.ValorRealizado07 - deducoes.ValorRealizado07;
                receitaLiquida.ValorRealizado08 = receitaBruta.ValorRealizado08 - deducoes.ValorRealizado08;
                receitaLiquida.ValorRealizado09 = receitaBruta.ValorRealizado09 - deducoes.ValorRealizado09;
                receitaLiquida.ValorRealizado10 = receitaBruta.ValorRealizado10 - deducoes.ValorRealizado10;
                receitaLiquida.ValorRealizado11 = receitaBruta.ValorRealizado11 - deducoes.ValorRealizado11;
                receitaLiquida.ValorRealizado12 = receitaBruta.ValorRealizado12 - deducoes.ValorRealizado12;
                // Totals are taken only after all twelve months are set, with the same
                // visible-column filter as every other row.
                calculaTotalOrcadoDaVerba(receitaLiquida);
                calculaTotalRealizadoDaVerba(receitaLiquida);
            }

            // Calcula totais do grupo CUSTOS
            {
                // No presence check, so a list without a CUSTOS group row makes this indexer
                // throw. Only the realizado months are summed from the child accounts. The group
                // row's own orçado months are used as they stand when its orçado total is built.
                var grupo = descricoesDosGrupos["CUSTOS"];
                calculaTotalOrcadoDaVerba(grupo);
                calculaTotalRealizadoDoGrupo(grupo, contasPorGrupo[grupo.DescricaoDaConta]);
                calculaTotalRealizadoDaVerba(grupo);
            }

            // Calcula totais do grupo LUCRO BRUTO
            if (descricoesDosGrupos.ContainsKey("RECEITA LÍQUIDA") && descricoesDosGrupos.ContainsKey("LUCRO BRUTO"))
            {
                // CUSTOS is not in the condition. It is read directly, relying on the CUSTOS block
                // above having already required that row and rebuilt its realizado months.
                var receitaLiquida = descricoesDosGrupos["RECEITA LÍQUIDA"];
                var lucroBruto = descricoesDosGrupos["LUCRO BRUTO"];
                var custos = descricoesDosGrupos["CUSTOS"];
                // For example, líquida 850 and custos 500 in month 1 give a lucro bruto of 350.
                lucroBruto.ValorRealizado01 = receitaLiquida.ValorRealizado01 - custos.ValorRealizado01;
                lucroBruto.ValorRealizado02 = receitaLiquida.ValorRealizado02 - custos.ValorRealizado02;
                lucroBruto.ValorRealizado03 = receitaLiquida.ValorRealizado03 - custos.ValorRealizado03;
                lucroBruto.ValorRealizado04 = receitaLiquida.ValorRealizado04 - custos.ValorRealizado04;
                lucroBruto.ValorRealizado05 = receitaLiquida.ValorRealizado05 - custos.ValorRealizado05;
                lucroBruto.ValorRealizado06 = receitaLiquida.ValorRealizado06 - custos.ValorRealizado06;
                lucroBruto.ValorRealizado07 = receitaLiquida.ValorRealizado07 - custos.ValorRealizado07;
                lucroBruto.ValorRealizado08 = receitaLiquida.ValorRealizado08 - custos.ValorRealizado08;
                lucroBruto.ValorRealizado09 = receitaLiquida.ValorRealizado09 - custos.ValorRealizado09;
                lucroBruto.ValorRealizado10 = receitaLiquida.ValorRealizado10 - custos.ValorRealizado10;
                lucroBruto.ValorRealizado11 = receitaLiquida.ValorRealizado11 - custos.ValorRealizado11;
                lucroBruto.ValorRealizado12 = receitaLiquida.ValorRealizado12 - custos.ValorRealizado12;
                calculaTotalOrcadoDaVerba(lucroBruto);
                calculaTotalRealizadoDaVerba(lucroBruto);
            }

            // Calcula totais do grupo DESPESAS
            {
                // Also read without a presence check, so a DESPESAS group row is required. Unlike
                // CUSTOS, both orçado and realizado months are summed from its children.
                var grupo = descricoesDosGrupos["DESPESAS"];
                calculaTotalOrcadoDoGrupo(grupo, contasPorGrupo[grupo.DescricaoDaConta]);
                calculaTotalOrcadoDaVerba(grupo);
                calculaTotalRealizadoDoGrupo(grupo, contasPorGrupo[grupo.DescricaoDaConta]);
                calculaTotalRealizadoDaVerba(grupo);
            }

            // Calcula totais do grupo TOTAL DOS CUSTOS E DESPESAS 
            {
                // Optional row. It reads CUSTOS and DESPESAS, both already required and recomputed
                // above, so it must come after those blocks.
                if (descricoesDosGrupos.ContainsKey("TOTAL DOS CUSTOS E DESPESAS"))
                {
                    var totalCustosDespesas = descricoesDosGrupos["TOTAL DOS CUSTOS E DESPESAS"];
                    var custos = descricoesDosGrupos["CUSTOS"];
                    var despesas = descricoesDosGrupos["DESPESAS"];
                    // Adds instead of subtracting: custos 500 plus despesas 200 in month 1 give
                    // 700.
                    totalCustosDespesas.ValorRealizado01 = custos.ValorRealizado01 + despesas.ValorRealizado01;
                    totalCustosDespesas.ValorRealizado02 = custos.ValorRealizado02 + despesas.ValorRealizado02;
                    totalCustosDespesas.ValorRealizado03 = custos.ValorRealizado03 + despesas.ValorRealizado03;
                    totalCustosDespesas.ValorRealizado04 = custos.ValorRealizado04 + despesas.ValorRealizado04;
                    totalCustosDespesas.ValorRealizado05 = custos.ValorRealizado05 + despesas.ValorRealizado05;
                    totalCustosDespesas.ValorRealizado06 = custos.ValorRealizado06 + despesas.ValorRealizado06;
                    totalCustosDespesas.ValorRealizado07 = custos.ValorRealizado07 + despesas.ValorRealizado07;
                    totalCustosDespesas.ValorRealizado08 = custos.ValorRealizado08 + despesas.ValorRealizado08;
                    totalCustosDespesas.ValorRealizado09 = custos.ValorRealizado09 + despesas.ValorRealizado09;
                    totalCustosDespesas.ValorRealizado10 = custos.ValorRealizado10 + despesas.ValorRealizado10;
                    totalCustosDespesas.ValorRealizado11 = custos.ValorRealizado11 + despesas.ValorRealizado11;
                    totalCustosDespesas.ValorRealizado12 = custos.ValorRealizado12 + despesas.ValorRealizado12;
                    calculaTotalOrcadoDaVerba(totalCustosDespesas);
                    calculaTotalRealizadoDaVerba(totalCustosDespesas);
                }
            }

            // Calcula totais do grupo RESULTADO OPERACIONAL
            if (descricoesDosGrupos.ContainsKey("LUCRO BRUTO") && descricoesDosGrupos.ContainsKey("RESULTADO OPERACIONAL"))
            {
                // Needs both rows. If LUCRO BRUTO was not recomputed because RECEITA LÍQUIDA was
                // missing, its stored values are used here as they are.
                var resultadoOperacional = descricoesDosGrupos["RESULTADO OPERACIONAL"];
                var lucroBruto = descricoesDosGrupos["LUCRO BRUTO"];
                var despesas = descricoesDosGrupos["DESPESAS"];
                // For example, lucro bruto 350 minus despesas 200 in month 1 leaves 150.
                resultadoOperacional.ValorRealizado01 = lucroBruto.ValorRealizado01 - despesas.ValorRealizado01;
                resultadoOperacional.ValorRealizado02 = lucroBruto.ValorRealizado02 - despesas.ValorRealizado02;
                resultadoOperacional.ValorRealizado03 = lucroBruto.ValorRealizado03 - despesas.ValorRealizado03;
                resultadoOperacional.ValorRealizado04 = lucroBruto.ValorRealizado04 - despesas.ValorRealizado04;
                resultadoOperacional.ValorRealizado05 = lucroBruto.ValorRealizado05 - despesas.ValorRealizado05;
                resultadoOperacional.ValorRealizado06 = lucroBruto.ValorRealizado06 - despesas.ValorRealizado06;
                resultadoOperacional.ValorRealizado07 = lucroBruto.ValorRealizado07 - despesas.ValorRealizado07;
                resultadoOperacional.ValorRealizado08 = lucroBruto.ValorRealizado08 - despesas.ValorRealizado08;
                resultadoOperacional.ValorRealizado09 = lucroBruto.ValorRealizado09 - despesas.ValorRealizado09;
                resultadoOperacional.ValorRealizado10 = lucroBruto.ValorRealizado10 - despesas.ValorRealizado10;
                resultadoOperacional.ValorRealizado11 = lucroBruto.ValorRealizado11 - despesas.ValorRealizado11;
                resultadoOperacional.ValorRealizado12 = lucroBruto.ValorRealizado12 - despesas.ValorRealizado12;
                calculaTotalOrcadoDaVerba(resultadoOperacional);
                calculaTotalRealizadoDaVerba(resultadoOperacional);
            }

            // Calcula totais do grupo RECEITAS NÃO OPERACIONAIS
            {
                // Both non-operating groups are optional and summed from their children like
                // RECEITA BRUTA. They must be done before RESULTADO, which reads their realizado
                // months.
                if (descricoesDosGrupos.ContainsKey("RECEITAS NÃO OPERACIONAIS"))
                {
                    var grupo = descricoesDosGrupos["RECEITAS NÃO OPERACIONAIS"];
                    calculaTotalOrcadoDoGrupo(grupo, contasPorGrupo[grupo.DescricaoDaConta]);
                    calculaTotalOrcadoDaVerba(grupo);
                    calculaTotalRealizadoDoGrupo(grupo, contasPorGrupo[grupo.DescricaoDaConta]);
                    calculaTotalRealizadoDaVerba(grupo);
                }
            }

            // Calcula totais do grupo DESPESAS NÃO OPERACIONAIS
            {
                // Same pattern as the block above. Without this row the RESULTADO step below is
                // skipped entirely, since it requires all four of its rows.
                if (descricoesDosGrupos.ContainsKey("DESPESAS NÃO OPERACIONAIS"))
                {
                    var grupo = descricoesDosGrupos["DESPESAS NÃO OPERACIONAIS"];
                    calculaTotalOrcadoDoGrupo(grupo, contasPorGrupo[grupo.DescricaoDaConta]);
                    calculaTotalOrcadoDaVerba(grupo);
                    calculaTotalRealizadoDoGrupo(grupo, contasPorGrupo[grupo.DescricaoDaConta]);
                    calculaTotalRealizadoDaVerba(grupo);
                }
            }

            // Calcula totais do grupo RESULTADO
            if (descricoesDosGrupos.ContainsKey("RESULTADO OPERACIONAL") && descricoesDosGrupos.ContainsKey("RECEITAS NÃO OPERACIONAIS") && descricoesDosGrupos.ContainsKey("DESPESAS NÃO OPERACIONAIS") && descricoesDosGrupos.ContainsKey("RESULTADO"))
            {
                // RESULTADO is derived only when all four rows exist. If one non-operating group
                // is missing, RESULTADO keeps its old values even though the operating result was
                // computed.
                var resultado = descricoesDosGrupos["RESULTADO"];
                var resultadoOperacional = descricoesDosGrupos["RESULTADO OPERACIONAL"];
                var receitasNaoOperacionais = descricoesDosGrupos["RECEITAS NÃO OPERACIONAIS"];
                var despesasNaoOperacionais = descricoesDosGrupos["DESPESAS NÃO OPERACIONAIS"];
                // Adds non-operating income and subtracts non-operating expenses: 150 + 40 - 30
                // gives 190 for month 1.
                resultado.ValorRealizado01 = resultadoOperacional.ValorRealizado01 + receitasNaoOperacionais.ValorRealizado01 - despesasNaoOperacionais.ValorRealizado01;
                resultado.ValorRealizado02 = resultadoOperacional.ValorRealizado02 + receitasNaoOperacionais.ValorRealizado02 - despesasNaoOperacionais.ValorRealizado02;
                resultado.ValorRealizado03 = resultadoOperacional.ValorRealizado03 + receitasNaoOperacionais.ValorRealizado03 - despesasNaoOperacionais.ValorRealizado03;
                resultado.ValorRealizado04 = resultadoOperacional.ValorRealizado04 + receitasNaoOperacionais.ValorRealizado04 - despesasNaoOperacionais.ValorRealizado04;
                resultado.ValorRealizado05 = resultadoOperacional.ValorRealizado05 + receitasNaoOperacionais.ValorRealizado05 - despesasNaoOperacionais.ValorRealizado05;
                resultado.ValorRealizado06 = resultadoOperacional.ValorRealizado06 + receitasNaoOperacionais.ValorRealizado06 - despesasNaoOperacionais.ValorRealizado06;
                resultado.ValorRealizado07 = resultadoOperacional.ValorRealizado07 + receitasNaoOperacionais.ValorRealizado07 - despesasNaoOperacionais.ValorRealizado07;
                resultado.ValorRealizado08 = resultadoOperacional.ValorRealizado08 + receitasNaoOperacionais.ValorRealizado08 - despesasNaoOperacionais.ValorRealizado08;
                resultado.ValorRealizado09 = resultadoOperacional.ValorRealizado09 + receitasNaoOperacionais.ValorRealizado09 - despesasNaoOperacionais.ValorRealizado09;
                resultado.ValorRealizado10 = resultadoOperacional.ValorRealizado10 + receitasNaoOperacionais.ValorRealizado10 - despesasNaoOperacionais.ValorRealizado10;
                resultado.ValorRealizado11 = resultadoOperacional.ValorRealizado11 + receitasNaoOperacionais.ValorRealizado11 - despesasNaoOperacionais.ValorRealizado11;
                resultado.ValorRealizado12 = resultadoOperacional.ValorRealizado12 + receitasNaoOperacionais.ValorRealizado12 - despesasNaoOperacionais.ValorRealizado12;
                calculaTotalOrcadoDaVerba(resultado);
                calculaTotalRealizadoDaVerba(resultado);
            }
            #endregion

            #region Totaliza as diferênças e percentagens realizadas
            // Runs over every row, groups included, once all group values are final. The
            // difference is orçado minus realizado, so it is positive when realizado falls short;
            // orçado 200 and realizado 150 give 50.
            foreach (var verba in Verbas)
            {
                verba.ValorDiferenca01 = verba.ValorOrcado01 - verba.ValorRealizado01;
                verba.ValorDiferenca02 = verba.ValorOrcado02 - verba.ValorRealizado02;
                verba.ValorDiferenca03 = verba.ValorOrcado03 - verba.ValorRealizado03;
                verba.ValorDiferenca04 = verba.ValorOrcado04 - verba.ValorRealizado04;
                verba.ValorDiferenca05 = verba.ValorOrcado05 - verba.ValorRealizado05;
                verba.ValorDiferenca06 = verba.ValorOrcado06 - verba.ValorRealizado06;
                verba.ValorDiferenca07 = verba.ValorOrcado07 - verba.ValorRealizado07;
                verba.ValorDiferenca08 = verba.ValorOrcado08 - verba.ValorRealizado08;
                verba.ValorDiferenca09 = verba.ValorOrcado09 - verba.ValorRealizado09;
                verba.ValorDiferenca10 = verba.ValorOrcado10 - verba.ValorRealizado10;
                verba.ValorDiferenca11 = verba.ValorOrcado11 - verba.ValorRealizado11;
                verba.ValorDiferenca12 = verba.ValorOrcado12 - verba.ValorRealizado12;
                // The total difference uses the visible-only totals, while the monthly differences
                // above are taken for all twelve months. With hidden columns, the total can differ
                // from the sum of the monthly differences.
                verba.ValorDiferencaTotal = verba.ValorOrcadoTotal - verba.ValorRealizadoTotal;
            }

            // Each percentage is realizado over orçado times 100, rounded to two decimals. A zero
            // orçado yields 0 instead of dividing, since decimal division by zero throws
            // DivideByZeroException. Math.Round on decimal rounds midpoints to even by default.
            // Examples: 150 over 200 gives 75.00, and 1 over 3 gives 33.33.
            foreach (var verba in Verbas)
            {
                verba.PercentagemRealizada01 = verba.ValorOrcado01 == 0 ? 0 : Math.Round((verba.ValorRealizado01 / verba.ValorOrcado01) * 100, 2);
                verba.PercentagemRealizada02 = verba.ValorOrcado02 == 0 ? 0 : Math.Round((verba.ValorRealizado02 / verba.ValorOrcado02) * 100, 2);
                verba.PercentagemRealizada03 = verba.ValorOrcado03 == 0 ? 0 : Math.Round((verba.ValorRealizado03 / verba.ValorOrcado03) * 100, 2);
                verba.PercentagemRealizada04 = verba.ValorOrcado04 == 0 ? 0 : Math.Round((verba.ValorRealizado04 / verba.ValorOrcado04) * 100, 2);
                verba.PercentagemRealizada05 = verba.ValorOrcado05 == 0 ? 0 : Math.Round((verba.ValorRealizado05 / verba.ValorOrcado05) * 100, 2);
                verba.PercentagemRealizada06 = verba.ValorOrcado06 == 0 ? 0 : Math.Round((verba.ValorRealizado06 / verba.ValorOrcado06) * 100, 2);
                verba.PercentagemRealizada07 = verba.ValorOrcado07 == 0 ? 0 : Math.Round((verba.ValorRealizado07 / verba.ValorOrcado07) * 100, 2);
                verba.PercentagemRealizada08 = verba.ValorOrcado08 == 0 ? 0 : Math.Round((verba.ValorRealizado08 / verba.ValorOrcado08) * 100, 2);
                verba.PercentagemRealizada09 = verba.ValorOrcado09 == 0 ? 0 : Math.Round((verba.ValorRealizado09 / verba.ValorOrcado09) * 100, 2);
                verba.PercentagemRealizada10 = verba.ValorOrcado10 == 0 ? 0 : Math.Round((verba.ValorRealizado10 / verba.ValorOrcado10) * 100, 2);
                verba.PercentagemRealizada11 = verba.ValorOrcado11 == 0 ? 0 : Math.Round((verba.ValorRealizado11 / verba.ValorOrcado11) * 100, 2);
                verba.PercentagemRealizada12 = verba.ValorOrcado12 == 0 ? 0 : Math.Round((verba.ValorRealizado12 / verba.ValorOrcado12) * 100, 2);
                // Uses the visible-only totals, while the monthly percentages above are computed
                // for all twelve months whatever their visibility.
                verba.PercentagemRealizadaTotal = verba.ValorOrcadoTotal == 0 ? 0 : Math.Round(((verba.ValorRealizadoTotal / verba.ValorOrcadoTotal) * 100), 2);
            }
            #endregion
            
            // Called once, after every row holds its final values, so a refresh of the list sees a
            // consistent set of figures.
            Verbas.ResetBindings();
        }
        
        /// <summary>
        /// Rebuilds ValorOrcadoTotal as the sum of the months whose Coluna at the same position
        /// exists and is visible. For example, three Colunas with the second hidden give
        /// ValorOrcado01 + ValorOrcado03. Months four to twelve add nothing because their Count
        /// checks fail, which also keeps the indexer in range. Colunas must be non-null.
        /// </summary>
        private void calculaTotalOrcadoDaVerba(Verba verba)
        {
            // Reset first because the lines below accumulate with +=; without it, a second Calcula
            // would add onto the old total.
            verba.ValorOrcadoTotal = 0;
            verba.ValorOrcadoTotal += (this.Colunas.Count > 0 && this.Colunas[0].Visivel) ? verba.ValorOrcado01 : 0;
            verba.ValorOrcadoTotal += (this.Colunas.Count > 1 && this.Colunas[1].Visivel) ? verba.ValorOrcado02 : 0;
            verba.ValorOrcadoTotal += (this.Colunas.Count > 2 && this.Colunas[2].Visivel) ? verba.ValorOrcado03 : 0;
            verba.ValorOrcadoTotal += (this.Colunas.Count > 3 && this.Colunas[3].Visivel) ? verba.ValorOrcado04 : 0;
            verba.ValorOrcadoTotal += (this.Colunas.Count > 4 && this.Colunas[4].Visivel) ? verba.ValorOrcado05 : 0;
            verba.ValorOrcadoTotal += (this.Colunas.Count > 5 && this.Colunas[5].Visivel) ? verba.ValorOrcado06 : 0;
            verba.ValorOrcadoTotal += (this.Colunas.Count > 6 && this.Colunas[6].Visivel) ? verba.ValorOrcado07 : 0;
            verba.ValorOrcadoTotal += (this.Colunas.Count > 7 && this.Colunas[7].Visivel) ? verba.ValorOrcado08 : 0;
            verba.ValorOrcadoTotal += (this.Colunas.Count > 8 && this.Colunas[8].Visivel) ? verba.ValorOrcado09 : 0;
            verba.ValorOrcadoTotal += (this.Colunas.Count > 9 && this.Colunas[9].Visivel) ? verba.ValorOrcado10 : 0;
            verba.ValorOrcadoTotal += (this.Colunas.Count > 10 && this.Colunas[10].Visivel) ? verba.ValorOrcado11 : 0;
            verba.ValorOrcadoTotal += (this.Colunas.Count > 11 && this.Colunas[11].Visivel) ? verba.ValorOrcado12 : 0;
        }
        
        /// <summary>
        /// Overwrites each orçado month of the group row with that month's sum across the given
        /// rows, with no visibility filter, so values loaded into the group row are lost. An empty
        /// sequence gives 0. The sequence is enumerated once per month, twelve times in all.
        /// </summary>
        private void calculaTotalOrcadoDoGrupo(Verba grupo, IEnumerable<Verba> verbas)
        {
            grupo.ValorOrcado01 = verbas.Sum(d => d.ValorOrcado01);
            grupo.ValorOrcado02 = verbas.Sum(d => d.ValorOrcado02);
            grupo.ValorOrcado03 = verbas.Sum(d => d.ValorOrcado03);
            grupo.ValorOrcado04 = verbas.Sum(d => d.ValorOrcado04);
            grupo.ValorOrcado05 = verbas.Sum(d => d.ValorOrcado05);
            grupo.ValorOrcado06 = verbas.Sum(d => d.ValorOrcado06);
            grupo.ValorOrcado07 = verbas.Sum(d => d.ValorOrcado07);
            grupo.ValorOrcado08 = verbas.Sum(d => d.ValorOrcado08);
            grupo.ValorOrcado09 = verbas.Sum(d => d.ValorOrcado09);
            grupo.ValorOrcado10 = verbas.Sum(d => d.ValorOrcado10);
            grupo.ValorOrcado11 = verbas.Sum(d => d.ValorOrcado11);
            grupo.ValorOrcado12 = verbas.Sum(d => d.ValorOrcado12);
        }
        
        /// <summary>
        /// Realizado counterpart of calculaTotalOrcadoDaVerba, with the same reset, position
        /// matching and visibility filter. With twelve visible Colunas the total is the plain sum
        /// of the twelve realizado months.
        /// </summary>
        private void calculaTotalRealizadoDaVerba(Verba verba)
        {
            verba.ValorRealizadoTotal = 0;
            verba.ValorRealizadoTotal += (this.Colunas.Count > 0 && this.Colunas[0].Visivel) ? verba.ValorRealizado01 : 0;
            verba.ValorRealizadoTotal += (this.Colunas.Count > 1 && this.Colunas[1].Visivel) ? verba.ValorRealizado02 : 0;
            verba.ValorRealizadoTotal += (this.Colunas.Count > 2 && this.Colunas[2].Visivel) ? verba.ValorRealizado03 : 0;
            verba.ValorRealizadoTotal += (this.Colunas.Count > 3 && this.Colunas[3].Visivel) ? verba.ValorRealizado04 : 0;
            verba.ValorRealizadoTotal += (this.Colunas.Count > 4 && this.Colunas[4].Visivel) ? verba.ValorRealizado05 : 0;
            verba.ValorRealizadoTotal += (this.Colunas.Count > 5 && this.Colunas[5].Visivel) ? verba.ValorRealizado06 : 0;
            verba.ValorRealizadoTotal += (this.Colunas.Count > 6 && this.Colunas[6].Visivel) ? verba.ValorRealizado07 : 0;
            verba.ValorRealizadoTotal += (this.Colunas.Count > 7 && this.Colunas[7].Visivel) ? verba.ValorRealizado08 : 0;
            verba.ValorRealizadoTotal += (this.Colunas.Count > 8 && this.Colunas[8].Visivel) ? verba.ValorRealizado09 : 0;
            verba.ValorRealizadoTotal += (this.Colunas.Count > 9 && this.Colunas[9].Visivel) ? verba.ValorRealizado10 : 0;
            verba.ValorRealizadoTotal += (this.Colunas.Count > 10 && this.Colunas[10].Visivel) ? verba.ValorRealizado11 : 0;
            verba.ValorRealizadoTotal += (this.Colunas.Count > 11 && this.Colunas[11].Visivel) ? verba.ValorRealizado12 : 0;
        }
        
        /// <summary>
        /// Realizado counterpart of calculaTotalOrcadoDoGrupo. It sums each month over the child
        /// rows regardless of visibility and replaces the group row's own monthly values.
        /// </summary>
        private void calculaTotalRealizadoDoGrupo(Verba grupo, IEnumerable<Verba> verbas)
        {
            grupo.ValorRealizado01 = verbas.Sum(d => d.ValorRealizado01);
            grupo.ValorRealizado02 = verbas.Sum(d => d.ValorRealizado02);
            grupo.ValorRealizado03 = verbas.Sum(d => d.ValorRealizado03);
            grupo.ValorRealizado04 = verbas.Sum(d => d.ValorRealizado04);
            grupo.ValorRealizado05 = verbas.Sum(d => d.ValorRealizado05);
            grupo.ValorRealizado06 = verbas.Sum(d => d.ValorRealizado06);
            grupo.ValorRealizado07 = verbas.Sum(d => d.ValorRealizado07);
            grupo.ValorRealizado08 = verbas.Sum(d => d.ValorRealizado08);
            grupo.ValorRealizado09 = verbas.Sum(d => d.ValorRealizado09);
            grupo.ValorRealizado10 = verbas.Sum(d => d.ValorRealizado10);
            grupo.ValorRealizado11 = verbas.Sum(d => d.ValorRealizado11);
            grupo.ValorRealizado12 = verbas.Sum(d => d.ValorRealizado12);
        }
        #endregion

        #region Inner classes
        /// <summary>
        /// One month column of the report. The calculations match a Coluna to a month slot by its
        /// position in Colunas, not by Mes or Ano, so the list order must follow the month slots.
        /// </summary>
        public class Coluna
        {
            public int Mes { get; set; }
            public int Ano { get; set; }
            /// <summary>
            /// Only this flag affects the arithmetic. A hidden column's month is left out of the
            /// totals, but it still gets a monthly difference and percentage.
            /// </summary>
            public bool Visivel
            {
                get { return visivel; }
                set { visivel = value; }
            }
            public List<Subcoluna> Subcolunas { get; set; }

            /// <summary>
            /// Starts as true, so a new Coluna counts toward the totals unless it is hidden
            /// explicitly.
            /// </summary>
            private bool visivel = true;
        }

        public class Subcoluna
        {
            public string Cabecalho { get; set; }
        }
        
        /// <summary>
        /// One report row: a group row when Grupo is null, otherwise an account row linked to its
        /// group by description. It holds twelve monthly orçado, realizado, difference and
        /// percentage values plus a total for each. For account rows the monthly orçado and
        /// realizado values are inputs; Calcula recomputes the totals, differences and percentages.
        /// </summary>
        public class Verba : BusinessObjectBase
        {
            #region Declarations
            /// <summary>
            /// Null marks a group row. Otherwise it holds the DescricaoDaConta of the group row
            /// whose sums include this account.
            /// </summary>
            private string _grupo;
            /// <summary>
            /// A value of 0 makes Calcula skip the row's own totals, and only values above 0 let
            /// RemoveVerbasZeradas remove the row.
            /// </summary>
            private int _idConta;
            private bool _isContaAtiva;
            /// <summary>
            /// For group rows this is the dictionary key in Calcula. The fixed descriptions tested
            /// there must match it exactly, accents, spacing and case included.
            /// </summary>
            private string _descricaoDaConta;
            private decimal _valorOrcado01;
            private decimal _valorOrcado02;
            private decimal _valorOrcado03;
            private decimal _valorOrcado04;
            private decimal _valorOrcado05;
            private decimal _valorOrcado06;
            private decimal _valorOrcado07;
            private decimal _valorOrcado08;
            private decimal _valorOrcado09;
            private decimal _valorOrcado10;
            private decimal _valorOrcado11;
            private decimal _valorOrcado12;
            private decimal _valorOrcadoTotal;
            private decimal _ValorRealizado01;
            private decimal _ValorRealizado02;
            private decimal _ValorRealizado03;
            private decimal _ValorRealizado04;
            private decimal _ValorRealizado05;
            private decimal _ValorRealizado06;
            private decimal _ValorRealizado07;
            private decimal _ValorRealizado08;
            private decimal _ValorRealizado09;
            private decimal _ValorRealizado10;
            private decimal _ValorRealizado11;
            private decimal _ValorRealizado12;
            private decimal _ValorRealizadoTotal;
            private decimal _ValorDiferenca01;
            private decimal _ValorDiferenca02;
            private decimal _ValorDiferenca03;
            private decimal _ValorDiferenca04;
            private decimal _ValorDiferenca05;
            private decimal _ValorDiferenca06;
            private decimal _ValorDiferenca07;
            private decimal _ValorDiferenca08;
            private decimal _ValorDiferenca09;
            private decimal _ValorDiferenca10;
            private decimal _ValorDiferenca11;
            private decimal _ValorDiferenca12;
            private decimal _ValorDiferencaTotal;
            private decimal _PercentagemRealizada01;
            private decimal _PercentagemRealizada02;
            private decimal _PercentagemRealizada03;
            private decimal _PercentagemRealizada04;
            private decimal _PercentagemRealizada05;
            private decimal _PercentagemRealizada06;
            private decimal _PercentagemRealizada07;
            private decimal _PercentagemRealizada08;
            private decimal _PercentagemRealizada09;
            private decimal _PercentagemRealizada10;
            private decimal _PercentagemRealizada11;
            private decimal _PercentagemRealizada12;
            private decimal _PercentagemRealizadaTotal;
            #endregion

            #region Properties
            /// <summary>
            /// A new Grupo moves the row into another group's sums only on the next Calcula, which
            /// rebuilds its lookup on each run.
            /// </summary>
            public string Grupo
            {
                get { return _grupo; }
                set
                {
                    if (string.Equals(_grupo, value)) return;
                    _grupo = value;
                    OnPropertyChanged("Grupo");
                }
            }
            public int IdConta
            {
                get { return _idConta; }
                set
                {
                    // Equals(object, object) boxes both ints and compares their values, so it
                    // gives the same result as ==.
                    if (Equals(_idConta, value)) return;
                    _idConta = value;
                    OnPropertyChanged("IdConta");
                }
            }
            public bool IsContaAtiva
            {
                get { return _isContaAtiva; }
                set
                {
                    if (Equals(_isContaAtiva, value)) return;
                    _isContaAtiva = value;
                    OnPropertyChanged("IsContaAtiva");
                }
            }
            public string DescricaoDaConta
            {
                get { return _descricaoDaConta; }
                set
                {
                    if (string.Equals(_descricaoDaConta, value)) return;
                    _descricaoDaConta = value;
                    OnPropertyChanged("DescricaoDaConta");
                }
            }
            public decimal ValorOrcado01
            {
                get { return _valorOrcado01; }
                set
                {
                    // Decimal.Equals compares numeric value and ignores scale. Setting 1.00m over
                    // a stored 1.0m counts as no change, so the stored scale stays and no event
                    // fires. Every decimal property below follows the same rule.
                    if (Decimal.Equals(_valorOrcado01, value)) return;
                    _valorOrcado01 = value;
                    OnPropertyChanged("ValorOrcado01");
                }
            }
            public decimal ValorOrcado02
            {
                get { return _valorOrcado02; }
                set
                {
                    if (Decimal.Equals(_valorOrcado02, value)) return;
                    _valorOrcado02 = value;
                    OnPropertyChanged("ValorOrcado02");
                }
            }
            public decimal ValorOrcado03
            {
                get { return _valorOrcado03; }
                set
                {
                    if (Decimal.Equals(_valorOrcado03, value)) return;
                    _valorOrcado03 = value;
                    OnPropertyChanged("ValorOrcado03");
                }
            }
            public decimal ValorOrcado04
            {
                get { return _valorOrcado04; }
                set
                {
                    if (Decimal.Equals(_valorOrcado04, value)) return;
                    _valorOrcado04 = value;
                    OnPropertyChanged("ValorOrcado04");
                }
            }
            public decimal ValorOrcado05
            {
                get { return _valorOrcado05; }
                set
                {
                    if (Decimal.Equals(_valorOrcado05, value)) return;
                    _valorOrcado05 = value;
                    OnPropertyChanged("ValorOrcado05");
                }
            }
            public decimal ValorOrcado06
            {
                get { return _valorOrcado06; }
                set
                {
                    if (Decimal.Equals(_valorOrcado06, value)) return;
                    _valorOrcado06 = value;
                    OnPropertyChanged("ValorOrcado06");
                }
            }
            public decimal ValorOrcado07
            {
                get { return _valorOrcado07; }
                set
                {
                    if (Decimal.Equals(_valorOrcado07, value)) return;
                    _valorOrcado07 = value;
                    OnPropertyChanged("ValorOrcado07");
                }
            }
            public decimal ValorOrcado08
            {
                get { return _valorOrcado08; }
                set
                {
                    if (Decimal.Equals(_valorOrcado08, value)) return;
                    _valorOrcado08 = value;
                    OnPropertyChanged("ValorOrcado08");
                }
            }
            public decimal ValorOrcado09
            {
                get { return _valorOrcado09; }
                set
                {
                    if (Decimal.Equals(_valorOrcado09, value)) return;
                    _valorOrcado09 = value;
                    OnPropertyChanged("ValorOrcado09");
                }
            }
            public decimal ValorOrcado10
            {
                get { return _valorOrcado10; }
                set
                {
                    if (Decimal.Equals(_valorOrcado10, value)) return;
                    _valorOrcado10 = value;
                    OnPropertyChanged("ValorOrcado10");
                }
            }
            public decimal ValorOrcado11
            {
                get { return _valorOrcado11; }
                set
                {
                    if (Decimal.Equals(_valorOrcado11, value)) return;
                    _valorOrcado11 = value;
                    OnPropertyChanged("ValorOrcado11");
                }
            }
            public decimal ValorOrcado12
            {
                get { return _valorOrcado12; }
                set
                {
                    if (Decimal.Equals(_valorOrcado12, value)) return;
                    _valorOrcado12 = value;
                    OnPropertyChanged("ValorOrcado12");
                }
            }
            /// <summary>
            /// Written by Calcula from visible months only. A value assigned directly is replaced
            /// on the next Calcula for rows with IdConta other than 0 and for the group rows
            /// Calcula handles.
            /// </summary>
            public decimal ValorOrcadoTotal
            {
                get { return _valorOrcadoTotal; }
                set
                {
                    if (Decimal.Equals(_valorOrcadoTotal, value)) return;
                    _valorOrcadoTotal = value;
                    OnPropertyChanged("ValorOrcadoTotal");
                }
            }
            /// <summary>
            /// Input data for account rows. For summed and derived group rows, Calcula replaces
            /// this value.
            /// </summary>
            public decimal ValorRealizado01
            {
                get { return _ValorRealizado01; }
                set
                {
                    if (Decimal.Equals(_ValorRealizado01, value)) return;
                    _ValorRealizado01 = value;
                    OnPropertyChanged("ValorRealizado01");
                }
            }
            public decimal ValorRealizado02
            {
                get { return _ValorRealizado02; }
                set
                {
                    if (Decimal.Equals(_ValorRealizado02, value)) return;
                    _ValorRealizado02 = value;
                    OnPropertyChanged("ValorRealizado02");
                }
            }
            public decimal ValorRealizado03
            {
                get { return _ValorRealizado03; }
                set
                {
                    if (Decimal.Equals(_ValorRealizado03, value)) return;
                    _ValorRealizado03 = value;
                    OnPropertyChanged("ValorRealizado03");
                }
            }
            public decimal ValorRealizado04
            {
                get { return _ValorRealizado04; }
                set
                {
                    if (Decimal.Equals(_ValorRealizado04, value)) return;
                    _ValorRealizado04 = value;
                    OnPropertyChanged("ValorRealizado04");
                }
            }
            public decimal ValorRealizado05
            {
                get { return _ValorRealizado05; }
                set
                {
                    if (Decimal.Equals(_ValorRealizado05, value)) return;
                    _ValorRealizado05 = value;
                    OnPropertyChanged("ValorRealizado05");
                }
            }
            public decimal ValorRealizado06
            {
                get { return _ValorRealizado06; }
                set
                {
                    if (Decimal.Equals(_ValorRealizado06, value)) return;
                    _ValorRealizado06 = value;
                    OnPropertyChanged("ValorRealizado06");
                }
            }
            public decimal ValorRealizado07
            {
                get { return _ValorRealizado07; }
                set
                {
                    if (Decimal.Equals(_ValorRealizado07, value)) return;
                    _ValorRealizado07 = value;
                    OnPropertyChanged("ValorRealizado07");
                }
            }
            public decimal ValorRealizado08
            {
                get { return _ValorRealizado08; }
                set
                {
                    if (Decimal.Equals(_ValorRealizado08, value)) return;
                    _ValorRealizado08 = value;
                    OnPropertyChanged("ValorRealizado08");
                }
            }
            public decimal ValorRealizado09
            {
                get { return _ValorRealizado09; }
                set
                {
                    if (Decimal.Equals(_ValorRealizado09, value)) return;
                    _ValorRealizado09 = value;
                    OnPropertyChanged("ValorRealizado09");
                }
            }
            public decimal ValorRealizado10
            {
                get { return _ValorRealizado10; }
                set
                {
                    if (Decimal.Equals(_ValorRealizado10, value)) return;
                    _ValorRealizado10 = value;
                    OnPropertyChanged("ValorRealizado10");
                }
            }
            public decimal ValorRealizado11
            {
                get { return _ValorRealizado11; }
                set
                {
                    if (Decimal.Equals(_ValorRealizado11, value)) return;
                    _ValorRealizado11 = value;
                    OnPropertyChanged("ValorRealizado11");
                }
            }
            public decimal ValorRealizado12
            {
                get { return _ValorRealizado12; }
                set
                {
                    if (Decimal.Equals(_ValorRealizado12, value)) return;
                    _ValorRealizado12 = value;
                    OnPropertyChanged("ValorRealizado12");
                }
            }
            /// <summary>
            /// Visible-month sum written by Calcula. RemoveVerbasZeradas checks it together with
            /// ValorOrcadoTotal.
            /// </summary>
            public decimal ValorRealizadoTotal
            {
                get { return _ValorRealizadoTotal; }
                set
                {
                    if (Decimal.Equals(_ValorRealizadoTotal, value)) return;
                    _ValorRealizadoTotal = value;
                    OnPropertyChanged("ValorRealizadoTotal");
                }
            }
            /// <summary>
            /// Orçado minus realizado for the same month, written for every row by Calcula, whether
            /// or not the month's column is visible.
            /// </summary>
            public decimal ValorDiferenca01
            {
                get { return _ValorDiferenca01; }
                set
                {
                    if (Decimal.Equals(_ValorDiferenca01, value)) return;
                    _ValorDiferenca01 = value;
                    OnPropertyChanged("ValorDiferenca01");
                }
            }
            public decimal ValorDiferenca02
            {
                get { return _ValorDiferenca02; }
                set
                {
                    if (Decimal.Equals(_ValorDiferenca02, value)) return;
                    _ValorDiferenca02 = value;
                    OnPropertyChanged("ValorDiferenca02");
                }
            }
            public decimal ValorDiferenca03
            {
                get { return _ValorDiferenca03; }
                set
                {
                    if (Decimal.Equals(_ValorDiferenca03, value)) return;
                    _ValorDiferenca03 = value;
                    OnPropertyChanged("ValorDiferenca03");
                }
            }
            public decimal ValorDiferenca04
            {
                get { return _ValorDiferenca04; }
                set
                {
                    if (Decimal.Equals(_ValorDiferenca04, value)) return;
                    _ValorDiferenca04 = value;
                    OnPropertyChanged("ValorDiferenca04");
                }
            }
            public decimal ValorDiferenca05
            {
                get { return _ValorDiferenca05; }
                set
                {
                    if (Decimal.Equals(_ValorDiferenca05, value)) return;
                    _ValorDiferenca05 = value;
                    OnPropertyChanged("ValorDiferenca05");
                }
            }
            public decimal ValorDiferenca06
            {
                get { return _ValorDiferenca06; }
                set
                {
                    if (Decimal.Equals(_ValorDiferenca06, value)) return;
                    _ValorDiferenca06 = value;
                    OnPropertyChanged("ValorDiferenca06");
                }
            }
            public decimal ValorDiferenca07
            {
                get { return _ValorDiferenca07; }
                set
                {
                    if (Decimal.Equals(_ValorDiferenca07, value)) return;
                    _ValorDiferenca07 = value;
                    OnPropertyChanged("ValorDiferenca07");
                }
            }
            public decimal ValorDiferenca08
            {
                get { return _ValorDiferenca08; }
                set
                {
                    if (Decimal.Equals(_ValorDiferenca08, value)) return;
                    _ValorDiferenca08 = value;
                    OnPropertyChanged("ValorDiferenca08");
                }
            }
            public decimal ValorDiferenca09
            {
                get { return _ValorDiferenca09; }
                set
                {
                    if (Decimal.Equals(_ValorDiferenca09, value)) return;
                    _ValorDiferenca09 = value;
                    OnPropertyChanged("ValorDiferenca09");
                }
            }
            public decimal ValorDiferenca10
            {
                get { return _ValorDiferenca10; }
                set
                {
                    if (Decimal.Equals(_ValorDiferenca10, value)) return;
                    _ValorDiferenca10 = value;
                    OnPropertyChanged("ValorDiferenca10");
                }
            }
            public decimal ValorDiferenca11
            {
                get { return _ValorDiferenca11; }
                set
                {
                    if (Decimal.Equals(_ValorDiferenca11, value)) return;
                    _ValorDiferenca11 = value;
                    OnPropertyChanged("ValorDiferenca11");
                }
            }
            public decimal ValorDiferenca12
            {
                get { return _ValorDiferenca12; }
                set
                {
                    if (Decimal.Equals(_ValorDiferenca12, value)) return;
                    _ValorDiferenca12 = value;
                    OnPropertyChanged("ValorDiferenca12");
                }
            }
            /// <summary>
            /// Difference of the two visible-only totals, also written for every row by Calcula.
            /// </summary>
            public decimal ValorDiferencaTotal
            {
                get { return _ValorDiferencaTotal; }
                set
                {
                    if (Decimal.Equals(_ValorDiferencaTotal, value)) return;
                    _ValorDiferencaTotal = value;
                    OnPropertyChanged("ValorDiferencaTotal");
                }
            }
            /// <summary>
            /// Realizado as a percentage of orçado for this month, rounded to two decimals, and 0
            /// when that month's orçado is zero.
            /// </summary>
            public decimal PercentagemRealizada01
            {
                get { return _PercentagemRealizada01; }
                set
                {
                    if (Decimal.Equals(_PercentagemRealizada01, value)) return;
                    _PercentagemRealizada01 = value;
                    OnPropertyChanged("PercentagemRealizada01");
                }
            }
            public decimal PercentagemRealizada02
            {
                get { return _PercentagemRealizada02; }
                set
                {
                    if (Decimal.Equals(_PercentagemRealizada02, value)) return;
                    _PercentagemRealizada02 = value;
                    OnPropertyChanged("PercentagemRealizada02");
                }
            }
            public decimal PercentagemRealizada03
            {
                get { return _PercentagemRealizada03; }
                set
                {
                    if (Decimal.Equals(_PercentagemRealizada03, value)) return;
                    _PercentagemRealizada03 = value;
                    OnPropertyChanged("PercentagemRealizada03");
                }
            }
            public decimal PercentagemRealizada04
            {
                get { return _PercentagemRealizada04; }
                set
                {
                    if (Decimal.Equals(_PercentagemRealizada04, value)) return;
                    _PercentagemRealizada04 = value;
                    OnPropertyChanged("PercentagemRealizada04");
                }
            }
            public decimal PercentagemRealizada05
            {
                get { return _PercentagemRealizada05; }
                set
                {
                    if (Decimal.Equals(_PercentagemRealizada05, value)) return;
                    _PercentagemRealizada05 = value;
                    OnPropertyChanged("PercentagemRealizada05");
                }
            }
            public decimal PercentagemRealizada06
            {
                get { return _PercentagemRealizada06; }
                set
                {
                    if (Decimal.Equals(_PercentagemRealizada06, value)) return;
                    _PercentagemRealizada06 = value;
                    OnPropertyChanged("PercentagemRealizada06");
                }
            }
            public decimal PercentagemRealizada07
            {
                get { return _PercentagemRealizada07; }
                set
                {
                    if (Decimal.Equals(_PercentagemRealizada07, value)) return;
                    _PercentagemRealizada07 = value;
                    OnPropertyChanged("PercentagemRealizada07");
                }
            }
            public decimal PercentagemRealizada08
            {
                get { return _PercentagemRealizada08; }
                set
                {
                    if (Decimal.Equals(_PercentagemRealizada08, value)) return;
                    _PercentagemRealizada08 = value;
                    OnPropertyChanged("PercentagemRealizada08");
                }
            }
            public decimal PercentagemRealizada09
            {
                get { return _PercentagemRealizada09; }
                set
                {
                    if (Decimal.Equals(_PercentagemRealizada09, value)) return;
                    _PercentagemRealizada09 = value;
                    OnPropertyChanged("PercentagemRealizada09");
                }
            }
            public decimal PercentagemRealizada10
            {
                get { return _PercentagemRealizada10; }
                set
                {
                    if (Decimal.Equals(_PercentagemRealizada10, value)) return;
                    _PercentagemRealizada10 = value;
                    OnPropertyChanged("PercentagemRealizada10");
                }
            }
            public decimal PercentagemRealizada11
            {
                get { return _PercentagemRealizada11; }
                set
                {
                    if (Decimal.Equals(_PercentagemRealizada11, value)) return;
                    _PercentagemRealizada11 = value;
                    OnPropertyChanged("PercentagemRealizada11");
                }
            }
            public decimal PercentagemRealizada12
            {
                get { return _PercentagemRealizada12; }
                set
                {
                    if (Decimal.Equals(_PercentagemRealizada12, value)) return;
                    _PercentagemRealizada12 = value;
                    OnPropertyChanged("PercentagemRealizada12");
                }
            }
            /// <summary>
            /// The same ratio taken over the visible-only totals, and 0 when ValorOrcadoTotal is
            /// zero.
            /// </summary>
            public decimal PercentagemRealizadaTotal
            {
                get { return _PercentagemRealizadaTotal; }
                set
                {
                    if (Decimal.Equals(_PercentagemRealizadaTotal, value)) return;
                    _PercentagemRealizadaTotal = value;
                    OnPropertyChanged("PercentagemRealizadaTotal");
                }
            }
            #endregion
        }
        #endregion
    }
}

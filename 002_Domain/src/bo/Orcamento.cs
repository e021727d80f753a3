/*
 * Holds a budget: its number and version, title, period, scope ids and names, and a list of Verba
 * rows, each with twelve monthly decimal values and a total. Setting DataInicial or DataFinal
 * rebuilds the period text, the month count and, through it, the Colunas headers. CalculaOrcamento
 * totals each account row, fills summary rows by summing the rows grouped under them, and derives
 * result rows with fixed arithmetic in a set order. IniciaMonitoramento hooks account rows so that
 * editing any monthly value reruns the whole calculation. The group dictionary and lookup are
 * built on the first calculation and kept until RemoveVerbas clears them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Domain.type;
using RENRAVO.Infra.TypeExtension;

namespace Domain.bo
{
    public class Orcamento : BusinessObjectBase
    {
        /// <summary>
        /// One month column of the budget grid, built by atualizaColunas from DataInicial;
        /// Cabecalho holds the month as "MM/yyyy".
        /// </summary>
        public class Coluna
        {
            public int Mes { get; set; }
            public int Ano { get; set; }
            public string Cabecalho { get; set; }
        }
        /// <summary>
        /// One budget line with twelve monthly values and their sum. A row with a null Grupo acts
        /// as a summary row, found by its DescricaoDaConta. A row whose Grupo equals that
        /// description is a member of the summary. Every setter except TimeStamp returns early on
        /// an equal value, so PropertyChanged fires only on a real change.
        /// </summary>
        public class Verba : BusinessObjectBase
        {
            #region Propriedades
            int _id;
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

            byte[] _timeStamp;
            public byte[] TimeStamp
            {
                get { return _timeStamp; }
                set
                {
                    // No equality check here, so assigning even the same array raises the
                    // notification again.
                    _timeStamp = value;
                    OnPropertyChanged("TimeStamp");
                }
            }

            string _grupo;
            public string Grupo
            {
                get { return _grupo; }
                set
                {
                    if (string.Equals(_grupo, value, StringComparison.Ordinal)) return;
                    _grupo = value;
                    OnPropertyChanged("Grupo");
                }
            }

            int _idConta;
            public int IdConta
            {
                get { return _idConta; }
                set
                {
                    if (_idConta == value) return;
                    _idConta = value;
                    OnPropertyChanged("IdConta");
                }
            }


            bool _isContaAtiva;
            public bool IsContaAtiva
            {
                get { return _isContaAtiva; }
                set
                {
                    if (_isContaAtiva == value) return;
                    _isContaAtiva = value;
                    OnPropertyChanged("IsContaAtiva");
                }
            }

            string _descricaoDaConta;
            public string DescricaoDaConta
            {
                get { return _descricaoDaConta; }
                set
                {
                    if (string.Equals(_descricaoDaConta, value, StringComparison.Ordinal)) return;
                    _descricaoDaConta = value;
                    OnPropertyChanged("DescricaoDaConta");
                }
            }

            decimal _valor01;
            public decimal Valor01
            {
                get { return _valor01; }
                set
                {
                    // Decimal.Equals compares numeric value, so 1.0m and 1.00m count as equal and
                    // raise no event.
                    if (Decimal.Equals(_valor01,value)) return;
                    _valor01 = value;
                    OnPropertyChanged("Valor01");
                }
            }

            decimal _valor02;
            public decimal Valor02
            {
                get { return _valor02; }
                set
                {
                    if (Decimal.Equals(_valor02,value)) return;
                    _valor02 = value;
                    OnPropertyChanged("Valor02");
                }
            }

            decimal _valor03;
            public decimal Valor03
            {
                get { return _valor03; }
                set
                {
                    if (Decimal.Equals(_valor03,value)) return;
                    _valor03 = value;
                    OnPropertyChanged("Valor03");
                }
            }

            decimal _valor04;
            public decimal Valor04
            {
                get { return _valor04; }
                set
                {
                    if (Decimal.Equals(_valor04,value)) return;
                    _valor04 = value;
                    OnPropertyChanged("Valor04");
                }
            }

            decimal _valor05;
            public decimal Valor05
            {
                get { return _valor05; }
                set
                {
                    if (Decimal.Equals(_valor05,value)) return;
                    _valor05 = value;
                    OnPropertyChanged("Valor05");
                }
            }

            decimal _valor06;
            public decimal Valor06
            {
                get { return _valor06; }
                set
                {
                    if (Decimal.Equals(_valor06,value)) return;
                    _valor06=value;
                    OnPropertyChanged("Valor06");
                }
            }

            decimal _valor07;
            public decimal Valor07
            {
                get { return _valor07; }
                set
                {
                    if (Decimal.Equals(_valor07,value)) return;
                    _valor07=value;
                    OnPropertyChanged("Valor07");
                }
            }

            decimal _valor08;
            public decimal Valor08
            {
                get { return _valor08; }
                set
                {
                    if (Decimal.Equals(_valor08,value)) return;
                    _valor08=value;
                    OnPropertyChanged("Valor08");
                }
            }

            decimal _valor09;
            public decimal Valor09
            {
                get { return _valor09; }
                set
                {
                    if (Decimal.Equals(_valor09, value)) return;
                    _valor09 = value;
                    OnPropertyChanged("Valor09");
                }
            }

            decimal _valor10;
            public decimal Valor10
            {
                get { return _valor10; }
                set
                {
                    if (Decimal.Equals(_valor10, value)) return;
                    _valor10 = value;
                    OnPropertyChanged("Valor10");
                }
            }

            decimal _valor11;
            public decimal Valor11
            {
                get { return _valor11; }
                set
                {
                    if (Decimal.Equals(_valor11, value)) return;
                    _valor11 = value;
                    OnPropertyChanged("Valor11");
                }
            }

            decimal _valor12;
            public decimal Valor12
            {
                get { return _valor12; }
                set
                {
                    if (Decimal.Equals(_valor12, value)) return;
                    _valor12 = value;
                    OnPropertyChanged("Valor12");
                }
            }

            /// <summary>
            /// Sum of Valor01 to Valor12, written by Orcamento.calculaTotalDaVerba rather than kept
            /// in step by this class.
            /// </summary>
            decimal _valorTotal;
            public decimal ValorTotal
            {
                get { return _valorTotal; }
                set
                {
                    if (Decimal.Equals(_valorTotal, value)) return;
                    _valorTotal = value;
                    OnPropertyChanged("ValorTotal");
                }
            }

            #endregion Propriedades
        }

        /// <summary>
        /// Matches the twelve Valor properties of Verba and caps the columns that atualizaColunas
        /// builds.
        /// </summary>
        public const int NumeroMaximoDeMeses = 12;
        #region Variáveis membro
        /// <summary>
        /// Backing fields for DataInicial and DataFinal, written directly by those setters so that
        /// the stored Kind can be forced to Utc.
        /// </summary>
        DateTime dataInicial;
        DateTime dataFinal;
        int numeroDeMeses;
        /// <summary>
        /// Summary rows, those with a null Grupo, keyed by DescricaoDaConta. Built once by
        /// CalculaOrcamento and reset only by RemoveVerbas.
        /// </summary>
        Dictionary<string, Verba> gruposDic;
        /// <summary>
        /// Member rows grouped by their Grupo text. An absent key yields an empty sequence rather
        /// than an exception, so a summary with no members sums to zero.
        /// </summary>
        ILookup<string, Verba> verbasLookup;
        #endregion Variáveis membro

        #region Propriedades
        int _id;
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

        byte[] _timeStamp;
        public byte[] TimeStamp
        {
            get { return _timeStamp; }
            set
            {
                _timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        int _numero;
        public int Numero
        {
            get { return _numero; }
            set
            {
                if (_numero == value) return;
                _numero = value;
                // NumeroEVersao is computed from Numero and Versao, so bound views are told that
                // it changed too.
                OnPropertyChanged("NumeroEVersao");
                OnPropertyChanged("Numero");
            }
        }

        int _versao;
        public int Versao
        {
            get { return _versao; }
            set
            {
                if (_versao == value) return;
                _versao = value;
                OnPropertyChanged("NumeroEVersao");
                OnPropertyChanged("Versao");
            }
        }
        /// <summary>
        /// Pads Numero to at least three digits. For example, Numero 7 and Versao 2 give "007/2",
        /// and Numero 1234 stays "1234/2".
        /// </summary>
        public string NumeroEVersao { get { return string.Format("{0}/{1}", Numero.ToString("#000"), Versao)  ; } }

        string _titulo;
        public string Titulo
        {
            get { return _titulo; }
            set
            {
                if (string.Equals(_titulo, value, StringComparison.Ordinal)) return;
                _titulo = value;
                OnPropertyChanged("Titulo");
            }
        }

        public DateTime DataInicial
        {
            get { return dataInicial; }
            set
            {
                // DateTime.Equals compares ticks only and ignores Kind, so a value with the same
                // ticks but a different Kind returns here unchanged.
                if (DateTime.Equals(dataInicial, value)) return;
                // SpecifyKind only relabels the value as Utc; the clock time is kept and not
                // converted.
                dataInicial = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("DataInicial");
                // The period text must be rebuilt before the month count, because changing the
                // count regenerates Colunas from the new DataInicial.
                montaDescricaoDoPeriodo();
                calculaNumeroDeMeses();
            }
        }

        public DateTime DataFinal
        {
            get { return dataFinal; }
            set
            {
                if (DateTime.Equals(dataFinal, value)) return;
                dataFinal = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("DataFinal");
                montaDescricaoDoPeriodo();
                calculaNumeroDeMeses();
            }
        }

        string _descricaoDoPeriodo;
        public string DescricaoDoPeriodo
        {
            get { return _descricaoDoPeriodo; }
            // Private, because montaDescricaoDoPeriodo is the only writer.
            private set
            {
                if (string.Equals(_descricaoDoPeriodo, value, StringComparison.Ordinal)) return;
                _descricaoDoPeriodo = value;
                OnPropertyChanged("DescricaoDoPeriodo");
            }
        }

        string _abrangencia;
        public string Abrangencia
        {
            get { return _abrangencia; }
            set
            {
                if (string.Equals(_abrangencia, value, StringComparison.Ordinal)) return;
                _abrangencia = value;
                OnPropertyChanged("Abrangencia");
            }
        }

        List<int> _idsEmpresas;
        public List<int> IdsEmpresas
        {
            get { return _idsEmpresas; }
            set
            {
                // Object.Equals on lists compares references, so assigning a different list with
                // the same ids still notifies, and changes made inside the current list do not.
                if (Object.Equals(_idsEmpresas, value)) return;
                _idsEmpresas = value;
                OnPropertyChanged("IdsEmpresas");
            }
        }

        List<int> _idsUnidadesDeNegocio;
        public List<int> IdsUnidadesDeNegocio
        {
            get { return _idsUnidadesDeNegocio; }
            set
            {
                if (Object.Equals(_idsUnidadesDeNegocio, value)) return;
                _idsUnidadesDeNegocio = value;
                OnPropertyChanged("IdsUnidadesDeNegocio");
            }
        }

        List<int> _idsCentrosDeCustos;
        public List<int> IdsCentrosDeCustos
        {
            get { return _idsCentrosDeCustos; }
            set
            {
                if (Object.Equals(_idsCentrosDeCustos, value)) return;
                _idsCentrosDeCustos = value;
                OnPropertyChanged("IdsCentrosDeCustos");
            }
        }

        string _nomesDasEmpresas;
        public string NomesDasEmpresas
        {
            get { return _nomesDasEmpresas; }
            set
            {
                if (string.Equals(_nomesDasEmpresas, value, StringComparison.Ordinal)) return;
                _nomesDasEmpresas = value;
                OnPropertyChanged("NomesDasEmpresas");
            }
        }

        string _nomesDasUnidadesDeNegocio;
        public string NomesDasUnidadesDeNegocio
        {
            get { return _nomesDasUnidadesDeNegocio; }
            set
            {
                if (string.Equals(_nomesDasUnidadesDeNegocio, value, StringComparison.Ordinal)) return;
                _nomesDasUnidadesDeNegocio = value;
                OnPropertyChanged("NomesDasUnidadesDeNegocio");
            }
        }

        string _nomesDosCentrosDeCustos;
        public string NomesDosCentrosDeCustos
        {
            get { return _nomesDosCentrosDeCustos; }
            set
            {
                if (string.Equals(_nomesDosCentrosDeCustos, value, StringComparison.Ordinal)) return;
                _nomesDosCentrosDeCustos = value;
                OnPropertyChanged("NomesDosCentrosDeCustos");
            }
        }

        public int NumeroDeMeses
        {
            get { return numeroDeMeses; }
            // Private, because calculaNumeroDeMeses is the only writer. Colunas is rebuilt only
            // when the count changes, so moving both dates by the same number of months leaves the
            // existing headers in place.
            private set
            {
                if (numeroDeMeses == value) return;
                // Called before the field is stored, so it receives the new count as an argument
                // instead of reading NumeroDeMeses.
                atualizaColunas(value);
                numeroDeMeses = value;
                OnPropertyChanged("NumeroDeMeses");
            }
        }

        List<Coluna> colunas;
        public List<Coluna> Colunas
        {
            get { return colunas; }
            set 
            {
                if (Object.Equals(colunas, value)) return;
                colunas = value;
                OnPropertyChanged("Colunas");
            }
        }

        ExtendedBindingList<Verba> _verbas;
        public ExtendedBindingList<Verba> Verbas
        {
            get { return _verbas; }
            set
            {
                if (Object.Equals(_verbas, value)) return;
                _verbas = value;
                OnPropertyChanged("Verbas");
            }
        }
        #endregion Propriedades
        /// <summary>
        /// Clears the rows and drops both cached indexes, so the next CalculaOrcamento rebuilds
        /// them from whatever rows are loaded afterwards.
        /// </summary>
        public void RemoveVerbas()
        {
            Verbas.ClearAll();
            gruposDic = null;
            verbasLookup = null;
        }

        /// <summary>
        /// Recomputes the whole statement. First it totals every account row, meaning any row with
        /// a nonzero IdConta. Then it fills summary rows in order, so each derived line reads
        /// values already updated earlier in the same run. The summary rows "CUSTOS" and "DESPESAS"
        /// are read without a presence check, so gruposDic must contain both, or the indexer throws
        /// KeyNotFoundException. Two summary rows with the same DescricaoDaConta make ToDictionary
        /// throw ArgumentException.
        /// </summary>
        public void CalculaOrcamento()
        {
            foreach (Verba verba in Verbas)
            {
                // Summary rows are skipped here and totalled below, after their monthly values
                // have been filled.
                if (verba.IdConta != 0) calculaTotalDaVerba(verba);
            }
            #region Inicializa Dicionário de Grupos
            // Built once and then reused. Rows added to Verbas later are not picked up until
            // RemoveVerbas resets the cache.
            if (gruposDic == null)
            {
                gruposDic = Verbas.Where(d => d.Grupo == null)
                                  .ToDictionary(d => d.DescricaoDaConta, d => d);
            }
            #endregion Inicializa Dicionário de Grupos
            #region Inicializa Lookup de Verbas
            if (verbasLookup == null)
            {
                // Member rows are matched by the exact text of their Grupo, compared against the
                // summary row's DescricaoDaConta with the default case-sensitive string
                // comparison.
                verbasLookup = Verbas.Where(d => !(d.Grupo == null))
                                     .ToLookup(d => d.Grupo, d => d);
            }
            #endregion Inicializa Lookup de Verbas

            //RECEITA BRUTA = Receitas Brutas (verbas do grupo Receita Bruta)
            if (gruposDic.ContainsKey("RECEITA BRUTA"))
            {
                // Example: two members with Valor01 100 and 50 give this row Valor01 150. The
                // total is computed afterwards, from the newly written months.
                Verba receitaBruta = gruposDic["RECEITA BRUTA"];
                calculaTotalDoGrupo(receitaBruta, verbasLookup[receitaBruta.DescricaoDaConta]);
                calculaTotalDaVerba(receitaBruta);
            }

            // DEDUÇÕES DA RECEITA BRUTA = Deduções da Receita (verbas do grupo Deduções da Receita Bruta)
            if (gruposDic.ContainsKey("DEDUÇÕES DA RECEITA BRUTA"))
            {
                Verba deducoesDaReceitaBruta = gruposDic["DEDUÇÕES DA RECEITA BRUTA"];
                calculaTotalDoGrupo(deducoesDaReceitaBruta, verbasLookup[deducoesDaReceitaBruta.DescricaoDaConta]);
                calculaTotalDaVerba(deducoesDaReceitaBruta);
            }

            // RECEITA LÍQUIDA = RECEITA BRUTA - DEDUÇÕES DA RECEITA BRUTA
            if (gruposDic.ContainsKey("RECEITA BRUTA") && gruposDic.ContainsKey("DEDUÇÕES DA RECEITA BRUTA") && gruposDic.ContainsKey("RECEITA LÍQUIDA"))
            {
                // Worked month: RECEITA BRUTA 150 minus DEDUÇÕES DA RECEITA BRUTA 20 gives 130.
                // This runs only when all three summary rows exist.
                Verba receitaBruta = gruposDic["RECEITA BRUTA"];
                Verba deducoesDaReceitaBruta = gruposDic["DEDUÇÕES DA RECEITA BRUTA"];
                Verba receitaLiquida = gruposDic["RECEITA LÍQUIDA"];
                receitaLiquida.Valor01 = receitaBruta.Valor01 - deducoesDaReceitaBruta.Valor01;
                receitaLiquida.Valor02 = receitaBruta.Valor02 - deducoesDaReceitaBruta.Valor02;
                receitaLiquida.Valor03 = receitaBruta.Valor03 - deducoesDaReceitaBruta.Valor03;
                receitaLiquida.Valor04 = receitaBruta.Valor04 - deducoesDaReceitaBruta.Valor04;
                receitaLiquida.Valor05 = receitaBruta.Valor05 - deducoesDaReceitaBruta.Valor05;
                receitaLiquida.Valor06 = receitaBruta.Valor06 - deducoesDaReceitaBruta.Valor06;
                receitaLiquida.Valor07 = receitaBruta.Valor07 - deducoesDaReceitaBruta.Valor07;
                receitaLiquida.Valor08 = receitaBruta.Valor08 - deducoesDaReceitaBruta.Valor08;
                receitaLiquida.Valor09 = receitaBruta.Valor09 - deducoesDaReceitaBruta.Valor09;
                receitaLiquida.Valor10 = receitaBruta.Valor10 - deducoesDaReceitaBruta.Valor10;
                receitaLiquida.Valor11 = receitaBruta.Valor11 - deducoesDaReceitaBruta.Valor11;
                receitaLiquida.Valor12 = receitaBruta.Valor12 - deducoesDaReceitaBruta.Valor12;
                calculaTotalDaVerba(receitaLiquida);
            }

            // CUSTOS = Custos (verbas do grupo Custos)
            Verba custos = gruposDic["CUSTOS"];
            // Costs are filled from their members before LUCRO BRUTO and TOTAL DOS CUSTOS E
            // DESPESAS read them.
            calculaTotalDoGrupo(custos, verbasLookup[custos.DescricaoDaConta]);
            calculaTotalDaVerba(custos);

            // LUCRO BRUTO = RECEITA LÍQUIDA - CUSTOS
            if (gruposDic.ContainsKey("RECEITA LÍQUIDA") && gruposDic.ContainsKey("LUCRO BRUTO"))
            {
                // Continuing the example: RECEITA LÍQUIDA 130 minus CUSTOS 40 gives LUCRO BRUTO
                // 90. If RECEITA LÍQUIDA was not recomputed above because one of its inputs is
                // missing, its current stored values are used.
                Verba receitaLiquida = gruposDic["RECEITA LÍQUIDA"];
                Verba lucroBruto = gruposDic["LUCRO BRUTO"];
                lucroBruto.Valor01 = receitaLiquida.Valor01 - custos.Valor01;
                lucroBruto.Valor02 = receitaLiquida.Valor02 - custos.Valor02;
                lucroBruto.Valor03 = receitaLiquida.Valor03 - custos.Valor03;
                lucroBruto.Valor04 = receitaLiquida.Valor04 - custos.Valor04;
                lucroBruto.Valor05 = receitaLiquida.Valor05 - custos.Valor05;
                lucroBruto.Valor06 = receitaLiquida.Valor06 - custos.Valor06;
                lucroBruto.Valor07 = receitaLiquida.Valor07 - custos.Valor07;
                lucroBruto.Valor08 = receitaLiquida.Valor08 - custos.Valor08;
                lucroBruto.Valor09 = receitaLiquida.Valor09 - custos.Valor09;
                lucroBruto.Valor10 = receitaLiquida.Valor10 - custos.Valor10;
                lucroBruto.Valor11 = receitaLiquida.Valor11 - custos.Valor11;
                lucroBruto.Valor12 = receitaLiquida.Valor12 - custos.Valor12;
                calculaTotalDaVerba(lucroBruto);
            }

            // DESPESAS = DESPESAS (verbas do grupo Despesas)
            Verba despesas = gruposDic["DESPESAS"];
            // Must be filled before the totals row and RESULTADO OPERACIONAL, both of which read
            // despesas.
            calculaTotalDoGrupo(despesas, verbasLookup[despesas.DescricaoDaConta]);
            calculaTotalDaVerba(despesas);

            // TOTAL DOS CUSTOS E DESPESAS = CUSTOS + DESPESAS
            if (gruposDic.ContainsKey("TOTAL DOS CUSTOS E DESPESAS"))
            {
                // Continuing the example: CUSTOS 40 plus DESPESAS 30 gives 70 for the month.
                Verba totalCustosEDespesas = gruposDic["TOTAL DOS CUSTOS E DESPESAS"];
                totalCustosEDespesas.Valor01 = custos.Valor01 + despesas.Valor01;
                totalCustosEDespesas.Valor02 = custos.Valor02 + despesas.Valor02;
                totalCustosEDespesas.Valor03 = custos.Valor03 + despesas.Valor03;
                totalCustosEDespesas.Valor04 = custos.Valor04 + despesas.Valor04;
                totalCustosEDespesas.Valor05 = custos.Valor05 + despesas.Valor05;
                totalCustosEDespesas.Valor06 = custos.Valor06 + despesas.Valor06;
                totalCustosEDespesas.Valor07 = custos.Valor07 + despesas.Valor07;
                totalCustosEDespesas.Valor08 = custos.Valor08 + despesas.Valor08;
                totalCustosEDespesas.Valor09 = custos.Valor09 + despesas.Valor09;
                totalCustosEDespesas.Valor10 = custos.Valor10 + despesas.Valor10;
                totalCustosEDespesas.Valor11 = custos.Valor11 + despesas.Valor11;
                totalCustosEDespesas.Valor12 = custos.Valor12 + despesas.Valor12;
                calculaTotalDaVerba(totalCustosEDespesas);
            }

            // RESULTADO OPERACIONAL = LUCRO BRUTO - DESPESAS
            if (gruposDic.ContainsKey("LUCRO BRUTO") && gruposDic.ContainsKey("RESULTADO OPERACIONAL"))
            {
                // Continuing the example: LUCRO BRUTO 90 minus DESPESAS 30 gives 60.
                Verba resultadoOperacional = gruposDic["RESULTADO OPERACIONAL"];
                Verba lucroBruto = gruposDic["LUCRO BRUTO"];
                resultadoOperacional.Valor01 = lucroBruto.Valor01 - despesas.Valor01;
                resultadoOperacional.Valor02 = lucroBruto.Valor02 - despesas.Valor02;
                resultadoOperacional.Valor03 = lucroBruto.Valor03 - despesas.Valor03;
                resultadoOperacional.Valor04 = lucroBruto.Valor04 - despesas.Valor04;
                resultadoOperacional.Valor05 = lucroBruto.Valor05 - despesas.Valor05;
                resultadoOperacional.Valor06 = lucroBruto.Valor06 - despesas.Valor06;
                resultadoOperacional.Valor07 = lucroBruto.Valor07 - despesas.Valor07;
                resultadoOperacional.Valor08 = lucroBruto.Valor08 - despesas.Valor08;
                resultadoOperacional.Valor09 = lucroBruto.Valor09 - despesas.Valor09;
                resultadoOperacional.Valor10 = lucroBruto.Valor10 - despesas.Valor10;
                resultadoOperacional.Valor11 = lucroBruto.Valor11 - despesas.Valor11;
                resultadoOperacional.Valor12 = lucroBruto.Valor12 - despesas.Valor12;
                calculaTotalDaVerba(resultadoOperacional);
            }

            //RECEITAS NÃO OPERACIONAIS = Receitas Não Operacionais (verbas do grupo Receitas Não Operacionais)
            if (gruposDic.ContainsKey("RECEITAS NÃO OPERACIONAIS"))
            {
                Verba receitasNaoOperacionais = gruposDic["RECEITAS NÃO OPERACIONAIS"];
                calculaTotalDoGrupo(receitasNaoOperacionais, verbasLookup[receitasNaoOperacionais.DescricaoDaConta]);
                calculaTotalDaVerba(receitasNaoOperacionais);
            }

            //DESPESAS NÃO OPERACIONAIS = Despesas Não Operacionais (verbas do grupo Despesas Não Operacionais)
            if (gruposDic.ContainsKey("DESPESAS NÃO OPERACIONAIS"))
            {
                Verba despesasNaoOper = gruposDic["DESPESAS NÃO OPERACIONAIS"];
                calculaTotalDoGrupo(despesasNaoOper, verbasLookup[despesasNaoOper.DescricaoDaConta]);
                calculaTotalDaVerba(despesasNaoOper);
            }

            // RESULTADO = RESULTADO OPERACIONAL + RECEITAS NÃO OPERACIONAIS - DESPESAS NÃO OPERACIONAIS
            if (gruposDic.ContainsKey("RESULTADO OPERACIONAL") &&
                gruposDic.ContainsKey("RECEITAS NÃO OPERACIONAIS") &&
                gruposDic.ContainsKey("DESPESAS NÃO OPERACIONAIS") &&
                gruposDic.ContainsKey("RESULTADO"))
            {
                // Continuing the example: 60 plus non-operating revenue 10 minus non-operating
                // expenses 5 gives RESULTADO 65. This line needs all four summary rows to be
                // present.
                Verba resultado = gruposDic["RESULTADO"];
                Verba resultadoOperacional = gruposDic["RESULTADO OPERACIONAL"];
                Verba receitasNaoOper = gruposDic["RECEITAS NÃO OPERACIONAIS"];
                Verba despesasNaoOper = gruposDic["DESPESAS NÃO OPERACIONAIS"];

                resultado.Valor01 = resultadoOperacional.Valor01 + receitasNaoOper.Valor01 - despesasNaoOper.Valor01;
                resultado.Valor02 = resultadoOperacional.Valor02 + receitasNaoOper.Valor02 - despesasNaoOper.Valor02;
                resultado.Valor03 = resultadoOperacional.Valor03 + receitasNaoOper.Valor03 - despesasNaoOper.Valor03;
                resultado.Valor04 = resultadoOperacional.Valor04 + receitasNaoOper.Valor04 - despesasNaoOper.Valor04;
                resultado.Valor05 = resultadoOperacional.Valor05 + receitasNaoOper.Valor05 - despesasNaoOper.Valor05;
                resultado.Valor06 = resultadoOperacional.Valor06 + receitasNaoOper.Valor06 - despesasNaoOper.Valor06;
                resultado.Valor07 = resultadoOperacional.Valor07 + receitasNaoOper.Valor07 - despesasNaoOper.Valor07;
                resultado.Valor08 = resultadoOperacional.Valor08 + receitasNaoOper.Valor08 - despesasNaoOper.Valor08;
                resultado.Valor09 = resultadoOperacional.Valor09 + receitasNaoOper.Valor09 - despesasNaoOper.Valor09;
                resultado.Valor10 = resultadoOperacional.Valor10 + receitasNaoOper.Valor10 - despesasNaoOper.Valor10;
                resultado.Valor11 = resultadoOperacional.Valor11 + receitasNaoOper.Valor11 - despesasNaoOper.Valor11;
                resultado.Valor12 = resultadoOperacional.Valor12 + receitasNaoOper.Valor12 - despesasNaoOper.Valor12;
                calculaTotalDaVerba(resultado);
            }
            // Runs once, after every row has been rewritten, in addition to the per-property
            // notifications raised during the run.
            Verbas.ResetBindings();
        }

        /// <summary>
        /// Collects every failed check and then throws a single Exception whose message lists them
        /// all, one per line. A null, empty or whitespace-only title fails the check.
        /// </summary>
        public void Valida()
        {
            StringBuilder mensagem = new StringBuilder();
            if (Titulo == null || Titulo.Trim().Length == 0) mensagem.AppendLine("Título não informado!");
            // Compares full DateTime values including the day, not only month and year.
            if (DataInicial > DataFinal) mensagem.AppendLine("Mês inicial superior ao mês final!");
            if (mensagem.Length > 0) throw new Exception(mensagem.ToString());
        }

        /// <summary>
        /// Removes account rows that are inactive and have a zero total. Summary rows are never
        /// selected because their IdConta is not positive.
        /// </summary>
        public void RemoveContasInativas()
        {
            // The matches are copied to a list first, so that removing them does not change Verbas
            // while it is being enumerated.
            List<Verba> verbas = Verbas.Where(v=>v.IdConta>0 && !v.IsContaAtiva && v.ValorTotal == 0).ToList();
            foreach (Verba verba in verbas)
            {
                Verbas.Remove(verba);
            }
        }

        #region Monitoramento
        /// <summary>
        /// Attaches the recalculation handler to account rows only. Because CalculaOrcamento writes
        /// monthly values on summary rows, leaving rows with IdConta 0 unhooked keeps those writes
        /// from triggering another calculation. Each call adds the handler again, so calling it
        /// twice reruns the calculation twice per edit.
        /// </summary>
        public void IniciaMonitoramento()
        {
            foreach (Verba verba in Verbas)
            {
                if (verba.IdConta != 0) verba.PropertyChanged += verba_PropertyChanged;
            }
        }
        #endregion Monitoramento

        #region Métodos Privados
        /// <summary>
        /// Ignores every property except the twelve monthly values. ValorTotal, which the
        /// calculation writes on account rows, therefore does not restart the calculation.
        /// </summary>
        private void verba_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var propriedades = new List<string>() { "Valor01", "Valor02", "Valor03", "Valor04", "Valor05", "Valor06", "Valor07", "Valor08", "Valor09", "Valor10", "Valor11", "Valor12" };
            if (!propriedades.Contains(e.PropertyName)) return;
            CalculaOrcamento();
        }

        /// <summary>
        /// The "00" format only pads to at least two digits, so a month of 3 becomes "03" and a
        /// four-digit year stays four digits. Both dates are read from the backing fields, so a
        /// date not yet set shows as its default value.
        /// </summary>
        private void montaDescricaoDoPeriodo()
        {
            string mesInicial = dataInicial.Month.ToString("00");
            string anoInicial = dataInicial.Year.ToString("00");
            string mesFinal = dataFinal.Month.ToString("00");
            string anoFinal = dataFinal.Year.ToString("00");
            DescricaoDoPeriodo = string.Format("{0}/{1} a {2}/{3}", mesInicial, anoInicial, mesFinal, anoFinal);
        }

        /// <summary>
        /// Goes through the NumeroDeMeses setter, so the column list is rebuilt only when the
        /// computed span differs from the stored count.
        /// </summary>
        private void calculaNumeroDeMeses()
        {
            NumeroDeMeses = DataInicial.DiferencaEmMeses(DataFinal);
        }

        /// <summary>
        /// Reuses the existing list when there is one, so code holding a reference to Colunas sees
        /// it emptied and refilled in place. Only the first creation raises the Colunas
        /// notification.
        /// </summary>
        private void atualizaColunas(int numeroDeColunas)
        {
            if (Colunas == null) Colunas = new List<Coluna>();
            Colunas.Clear();
            DateTime mes = DataInicial;
            // At most NumeroMaximoDeMeses columns are produced. A count above 12 is capped at 12,
            // and a count of zero or less leaves the list empty. For example, a count of 3 gives
            // DataInicial's month followed by the next two.
            for (int i = 1; i <= Orcamento.NumeroMaximoDeMeses; i++)
            {
                if (i <= numeroDeColunas)
                {
                    Orcamento.Coluna coluna = new Orcamento.Coluna();
                    coluna.Mes = mes.Month;
                    coluna.Ano = mes.Year;
                    coluna.Cabecalho = mes.ToString("MM/yyyy");
                    Colunas.Add(coluna);
                    // AddMonths moves forward one calendar month and rolls into the next year
                    // after December.
                    mes = mes.AddMonths(1);
                }
            }
        }

        /// <summary>
        /// Adds all twelve months whatever NumeroDeMeses is, so months beyond the period still
        /// count if they hold values.
        /// </summary>
        private void calculaTotalDaVerba(Verba verba)
        {
            verba.ValorTotal = verba.Valor01 +
                            verba.Valor02 +
                            verba.Valor03 +
                            verba.Valor04 +
                            verba.Valor05 +
                            verba.Valor06 +
                            verba.Valor07 +
                            verba.Valor08 +
                            verba.Valor09 +
                            verba.Valor10 +
                            verba.Valor11 +
                            verba.Valor12;
        }

        /// <summary>
        /// Overwrites the summary row's monthly values with the sums of its members. An empty
        /// member set gives zero for every month. The sequence is enumerated once per month, twelve
        /// times in all.
        /// </summary>
        private void calculaTotalDoGrupo(Verba grupo, IEnumerable<Verba> verbas)
        {
            grupo.Valor01 = verbas.Sum(d => d.Valor01);
            grupo.Valor02 = verbas.Sum(d => d.Valor02);
            grupo.Valor03 = verbas.Sum(d => d.Valor03);
            grupo.Valor04 = verbas.Sum(d => d.Valor04);
            grupo.Valor05 = verbas.Sum(d => d.Valor05);
            grupo.Valor06 = verbas.Sum(d => d.Valor06);
            grupo.Valor07 = verbas.Sum(d => d.Valor07);
            grupo.Valor08 = verbas.Sum(d => d.Valor08);
            grupo.Valor09 = verbas.Sum(d => d.Valor09);
            grupo.Valor10 = verbas.Sum(d => d.Valor10);
            grupo.Valor11 = verbas.Sum(d => d.Valor11);
            grupo.Valor12 = verbas.Sum(d => d.Valor12);
        }
        #endregion Métodos Privados
    }
}

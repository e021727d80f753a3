/*
 * Holds per-tax settings for six taxes (IR, PIS, COFINS, CSLL, ISS, INSS), each a nested Parametro
 * with account, supplier and due-day fields whose setters notify only on a real change. Callers
 * reach a tax's settings either by tax code or by a payable origin label, and both lookups return
 * one of the same six properties. Valida gathers every per-tax message and throws a single
 * exception with all of them. IdsFornecedores collects the distinct suppliers referenced across
 * the six taxes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Domain.bo
{
	public class ParametrosDasRetencoesDeImpostos : BusinessObjectBase
	{
		public class Parametro : BusinessObjectBase
		{
			private string _NomeDoTributo;
			private int _IdConta;
			private int _CodigoReduzidoDaConta;
			private string _DescricaoDaConta;
			private bool _ExigeUnidadeDeNegocios;
			private bool _ExigeCentroDeCustos;
			private int _IdFornecedor;
			private string _NomeDoFornecedor;
			private int _DiaDeVencimento;

			public string NomeDoTributo
			{
				get { return _NomeDoTributo; }
				set { if (String.CompareOrdinal(_NomeDoTributo, value) != 0) { _NomeDoTributo = value; OnPropertyChanged("NomeDoTributo"); } }
			}
			public int IdConta
			{
				get { return _IdConta; }
				set { if (_IdConta != value) { _IdConta = value; OnPropertyChanged("IdConta"); } }
			}
			public int CodigoReduzidoDaConta
			{
				get { return _CodigoReduzidoDaConta; }
				set { if (_CodigoReduzidoDaConta != value) { _CodigoReduzidoDaConta = value; OnPropertyChanged("CodigoReduzidoDaConta"); } }
			}
			public string DescricaoDaConta
			{
				get { return _DescricaoDaConta; }
				set { if (String.CompareOrdinal(_DescricaoDaConta, value) != 0) { _DescricaoDaConta = value; OnPropertyChanged("DescricaoDaConta"); } }
			}
			public bool ExigeUnidadeDeNegocios
			{
				get { return _ExigeUnidadeDeNegocios; }
				set { if (_ExigeUnidadeDeNegocios != value) { _ExigeUnidadeDeNegocios = value; OnPropertyChanged("ExigeUnidadeDeNegocios"); } }
			}
			public bool ExigeCentroDeCustos
			{
				get { return _ExigeCentroDeCustos; }
				set { if (_ExigeCentroDeCustos != value) { _ExigeCentroDeCustos = value; OnPropertyChanged("ExigeCentroDeCustos"); } }
			}
			public int IdFornecedor
			{
				get { return _IdFornecedor; }
				set { if (_IdFornecedor != value) { _IdFornecedor = value; OnPropertyChanged("IdFornecedor"); } }
			}
			public string NomeDoFornecedor
			{
				get { return _NomeDoFornecedor; }
				set { if (String.CompareOrdinal(_NomeDoFornecedor, value) != 0) { _NomeDoFornecedor = value; OnPropertyChanged("NomeDoFornecedor"); } }
			}
			public int DiaDeVencimento
			{
				get { return _DiaDeVencimento; }
				set { if (_DiaDeVencimento != value) { _DiaDeVencimento = value; OnPropertyChanged("DiaDeVencimento"); } }
			}

			/// <summary>
			/// Returns one line per broken rule and an empty string when valid. Day must be 0 to
			/// 31, and day and supplier must be set together: DiaDeVencimento 10 with IdFornecedor
			/// 0 gives the supplier message; 40 with supplier 0 gives both the range and the
			/// supplier message; 0 with supplier 0 passes.
			/// </summary>
			public string Valida()
			{
				StringBuilder sb = new StringBuilder();
				if (DiaDeVencimento < 0 || DiaDeVencimento > 31)
					sb.AppendLine(String.Format("Dia de vencimento de {0} inválido!", NomeDoTributo));
				if (DiaDeVencimento > 0 && IdFornecedor == 0)
					sb.AppendLine(String.Format("Fornecedor para provisão de {0} não informado!", NomeDoTributo));
				// A negative IdFornecedor is not flagged by any rule here.
				if (IdFornecedor > 0 && DiaDeVencimento == 0)
					sb.AppendLine(String.Format("Vencimento de {0} não informado!", NomeDoTributo));
				return sb.ToString();
			}
		}

		/// <summary>
		/// All six must be assigned before Valida or IdsFornecedores is called, since both
		/// dereference each one without a null check.
		/// </summary>
		private Parametro _ParametroIR;
		private Parametro _ParametroPIS;
		private Parametro _ParametroCOFINS;
		private Parametro _ParametroCSLL;
		private Parametro _ParametroISS;
		private Parametro _ParametroINSS;

		public Parametro ParametroIR
		{
			get { return _ParametroIR; }
			set { if (_ParametroIR != value) { _ParametroIR = value; OnPropertyChanged("ParametroIR"); } }
		}
		public Parametro ParametroPIS
		{
			get { return _ParametroPIS; }
			set { if (_ParametroPIS != value) { _ParametroPIS = value; OnPropertyChanged("ParametroPIS"); } }
		}
		public Parametro ParametroCOFINS
		{
			get { return _ParametroCOFINS; }
			set { if (_ParametroCOFINS != value) { _ParametroCOFINS = value; OnPropertyChanged("ParametroCOFINS"); } }
		}
		public Parametro ParametroCSLL
		{
			get { return _ParametroCSLL; }
			set { if (_ParametroCSLL != value) { _ParametroCSLL = value; OnPropertyChanged("ParametroCSLL"); } }
		}
		public Parametro ParametroISS
		{
			get { return _ParametroISS; }
			set { if (_ParametroISS != value) { _ParametroISS = value; OnPropertyChanged("ParametroISS"); } }
		}
		public Parametro ParametroINSS
		{
			get { return _ParametroINSS; }
			set { if (_ParametroINSS != value) { _ParametroINSS = value; OnPropertyChanged("ParametroINSS"); } }
		}

		/// <summary>
		/// Matching is exact and case-sensitive; note the code "IRPJ", not "IR", selects
		/// ParametroIR. Unknown names return null, so callers must check the result.
		/// </summary>
		public Parametro ParametroDoImposto(string nomeDoImposto)
		{
			switch (nomeDoImposto)
			{
				case "IRPJ": return ParametroIR;
				case "PIS": return ParametroPIS;
				case "COFINS": return ParametroCOFINS;
				case "CSLL": return ParametroCSLL;
				case "ISS": return ParametroISS;
				case "INSS": return ParametroINSS;
			}
			return null;
		}

		/// <summary>
		/// Maps the origin label of a payable to the same six parameters; the labels must match
		/// exactly, accent included, and any other label returns null.
		/// </summary>
		public Parametro ParametroDaContaAPagar(string nomeDaOrigem)
		{
			switch (nomeDaOrigem)
			{
				case "Retenção IR": return ParametroIR;
				case "Retenção PIS": return ParametroPIS;
				case "Retenção COFINS": return ParametroCOFINS;
				case "Retenção CSLL": return ParametroCSLL;
				case "Retenção ISS": return ParametroISS;
				case "Retenção INSS": return ParametroINSS;
			}
			return null;
		}

		/// <summary>
		/// Messages are concatenated in the order IR, PIS, COFINS, CSLL, ISS, INSS, so the
		/// exception text lists every problem at once instead of stopping at the first.
		/// </summary>
		public void Valida()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(ParametroIR.Valida());
			sb.Append(ParametroPIS.Valida());
			sb.Append(ParametroCOFINS.Valida());
			sb.Append(ParametroCSLL.Valida());
			sb.Append(ParametroISS.Valida());
			sb.Append(ParametroINSS.Valida());
			if (sb.Length > 0)
				throw new Exception(sb.ToString());
		}

		/// <summary>
		/// Keeps only positive IDs, without duplicates, in order of first appearance: IR=5, PIS=5,
		/// ISS=7 and the rest 0 gives [5, 7]; when no tax has a supplier the list is empty.
		/// </summary>
		public List<int> IdsFornecedores()
		{
			List<int> retorno = new List<int>();
			if (ParametroIR.IdFornecedor > 0 && !retorno.Contains(ParametroIR.IdFornecedor))
				retorno.Add(ParametroIR.IdFornecedor);
			if (ParametroPIS.IdFornecedor > 0 && !retorno.Contains(ParametroPIS.IdFornecedor))
				retorno.Add(ParametroPIS.IdFornecedor);
			if (ParametroCOFINS.IdFornecedor > 0 && !retorno.Contains(ParametroCOFINS.IdFornecedor))
				retorno.Add(ParametroCOFINS.IdFornecedor);
			if (ParametroCSLL.IdFornecedor > 0 && !retorno.Contains(ParametroCSLL.IdFornecedor))
				retorno.Add(ParametroCSLL.IdFornecedor);
			if (ParametroISS.IdFornecedor > 0 && !retorno.Contains(ParametroISS.IdFornecedor))
				retorno.Add(ParametroISS.IdFornecedor);
			if (ParametroINSS.IdFornecedor > 0 && !retorno.Contains(ParametroINSS.IdFornecedor))
				retorno.Add(ParametroINSS.IdFornecedor);
			return retorno;
		}
	}
}

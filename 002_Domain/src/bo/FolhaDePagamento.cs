/*
 * Models one payroll entry as a bindable business object. FolhaDePagamento owns the Provento,
 * Desconto and Tributo input lines, the Item debit/credit lines derived from them, and the
 * Compromisso amounts grouped per ledger account. Data moves one way through the calculation
 * methods: CalculaValoresLiquidos nets each category's proventos against its descontos,
 * CalculaItens turns proventos, descontos, those net values and tributos into Item lines,
 * CalculaTotalDosItens sums both sides, and CalculaCompromissos groups the Items by parametrized
 * account. Each step reads properties that the one before it writes, so running them out of this
 * order leaves stale values. Valida then checks the assembled entry and throws one Exception
 * listing every problem, and every setter except the TimeStamp ones skips OnPropertyChanged when
 * the new value equals the old.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Domain.dto;
using Domain.entity;
using Domain.factory;

#endregion

namespace Domain.bo {
  /// <summary>
  /// Aggregate for one payroll entry. The five BindingLists are expected to be non-null before
  /// Valida or any Calcula method runs, because those methods enumerate them without null checks.
  /// </summary>
  public class FolhaDePagamento : BusinessObjectBase {
    /// <summary>
    /// Items dropped by the last CalculaItens call. It is filled with every previous Item at the
    /// start of that call, and each one reused for the same Natureza and account is taken back out,
    /// so afterwards it holds only the lines that no longer apply.
    /// </summary>
    private readonly List<Item> itensExcluidos = new List<Item>();
    /// <summary>
    /// Backing field for DataDeLancamento; values stored through its setter carry DateTimeKind.Utc.
    /// </summary>
    private DateTime dataDeLancamento;
    private int _Id;
    private byte[] _TimeStamp;
    private int _IdEmpresa;
    private int _IdCentroDeCusto;
    private int? _IdUnidadeDeNegocio;
    private int _IdAnoAgricola;
    private DateTime _DataDeReferencia;
    private string _Historico;
    private string _NomeDoAnoAgricola;
    private string _NomeDoCentroDeCusto;
    private bool _ContemProventos;
    /// <summary>
    /// Net amounts per payroll category. CalculaValoresLiquidos writes them, and CalculaItens reads
    /// them as the credit to each category's net-pay account.
    /// </summary>
    private decimal _ValorLiquidoSalarioMensal;
    private decimal _ValorLiquidoDecimoTerceiro;
    private decimal _ValorLiquidoFerias;
    private decimal _ValorLiquidoProLabore;
    private decimal _ValorLiquidoAutonomos;
    private decimal _ValorLiquidoAdiantamentoSalario;
    private decimal _ValorLiquidoAdiantamentoFerias;
    private decimal _ValorLiquidoAdiantamentoDecimoTerceiro;
    private decimal _ValorLiquidoRescisao;
    private decimal _ValorTotalLiquido;
    private string _MatriculaCEI;
    private string _NomeDoFuncionario;
    private int? _IdFuncionario;
    /// <summary>
    /// Input lists loaded with the entry or edited by the user. CalculaValoresLiquidos,
    /// CalculaItens and Valida read them.
    /// </summary>
    private BindingList<Provento> _Proventos;
    private BindingList<Desconto> _Descontos;
    private BindingList<Tributo> _Tributos;
    /// <summary>
    /// Debit/credit lines, rebuilt by CalculaItens and read by CalculaTotalDosItens,
    /// CalculaCompromissos and Valida.
    /// </summary>
    private BindingList<Item> _Itens;
    /// <summary>
    /// Payables per ledger account, rebuilt by CalculaCompromissos.
    /// </summary>
    private BindingList<Compromisso> _Compromissos;
    /// <summary>
    /// Cached totals written by the CalculaTotal methods. Nothing recomputes them when the lists
    /// change, so Valida sees whatever the last call stored.
    /// </summary>
    private decimal _ValorTotalDosProventos;
    private decimal _ValorTotalDosDescontos;
    private decimal _ValorTotalDosDebitos;
    private decimal _ValorTotalDosCreditos;
    private decimal _ValorTotalDosCompromissos;
    private EmpresaBO _Empresa;
    #region Propriedades de FolhaDePagamento

    /// <summary>
    /// DataDeLancamento derives DataDeReferencia only while this is zero or negative.
    /// </summary>
    public int Id {
      get {
        return _Id;
      }
      set {
        if (_Id == value) {
          return;
        }
        _Id = value;
        OnPropertyChanged("Id");
      }
    }

    /// <summary>
    /// Unlike the other setters this one has no equality guard, so every assignment raises the
    /// notification, even when the same array is assigned again.
    /// </summary>
    public byte[] TimeStamp {
      get {
        return _TimeStamp;
      }
      set {
        _TimeStamp = value;
        OnPropertyChanged("TimeStamp");
      }
    }

    public int IdEmpresa {
      get {
        return _IdEmpresa;
      }
      set {
        if (_IdEmpresa == value) {
          return;
        }
        _IdEmpresa = value;
        OnPropertyChanged("IdEmpresa");

      }
    }

    public int IdCentroDeCusto {
      get {
        return _IdCentroDeCusto;
      }
      set {
        if (_IdCentroDeCusto == value) {
          return;
        }
        _IdCentroDeCusto = value;
        OnPropertyChanged("IdCentroDeCusto");
      }
    }

    public int? IdUnidadeDeNegocio {
      get {
        return _IdUnidadeDeNegocio;
      }
      set {
        if (_IdUnidadeDeNegocio == value) {
          return;
        }
        _IdUnidadeDeNegocio = value;
        OnPropertyChanged("IdUnidadeDeNegocio");

      }
    }

    public int IdAnoAgricola {
      get {
        return _IdAnoAgricola;
      }
      set {
        if (_IdAnoAgricola == value) {
          return;
        }
        _IdAnoAgricola = value;
        OnPropertyChanged("IdAnoAgricola");
      }
    }

    public DateTime DataDeReferencia {
      get {
        return _DataDeReferencia;
      }
      set {
        if (_DataDeReferencia == value) {
          return;
        }
        _DataDeReferencia = value;
        OnPropertyChanged("DataDeReferencia");
      }
    }

    public string Historico {
      get {
        return _Historico;
      }
      set {
        if (_Historico == value) {
          return;
        }
        _Historico = value;
        OnPropertyChanged("Historico");
      }
    }

    public string NomeDoAnoAgricola {
      get {
        return _NomeDoAnoAgricola;
      }
      set {
        if (_NomeDoAnoAgricola == value) {
          return;
        }
        _NomeDoAnoAgricola = value;
        OnPropertyChanged("NomeDoAnoAgricola");
      }
    }

    public string NomeDoCentroDeCusto {
      get {
        return _NomeDoCentroDeCusto;
      }
      set {
        if (_NomeDoCentroDeCusto == value) {
          return;
        }
        _NomeDoCentroDeCusto = value;
        OnPropertyChanged("NomeDoCentroDeCusto");
      }
    }

    public bool ContemProventos {
      get {
        return _ContemProventos;
      }
      set {
        if (_ContemProventos == value) {
          return;
        }
        _ContemProventos = value;
        OnPropertyChanged("ContemProventos");
      }
    }

    public decimal ValorLiquidoSalarioMensal {
      get {
        return _ValorLiquidoSalarioMensal;
      }
      set {
        if (_ValorLiquidoSalarioMensal == value) {
          return;
        }
        _ValorLiquidoSalarioMensal = value;
        OnPropertyChanged("ValorLiquidoSalarioMensal");
      }
    }

    public decimal ValorLiquidoDecimoTerceiro {
      get {
        return _ValorLiquidoDecimoTerceiro;
      }
      set {
        if (_ValorLiquidoDecimoTerceiro == value) {
          return;
        }
        _ValorLiquidoDecimoTerceiro = value;
        OnPropertyChanged("ValorLiquidoDecimoTerceiro");
      }
    }

    public decimal ValorLiquidoFerias {
      get {
        return _ValorLiquidoFerias;
      }
      set {
        if (_ValorLiquidoFerias == value) {
          return;
        }
        _ValorLiquidoFerias = value;
        OnPropertyChanged("ValorLiquidoFerias");
      }
    }

    public decimal ValorLiquidoProLabore {
      get {
        return _ValorLiquidoProLabore;
      }
      set {
        if (_ValorLiquidoProLabore == value) {
          return;
        }
        _ValorLiquidoProLabore = value;
        OnPropertyChanged("ValorLiquidoProLabore");
      }
    }

    public decimal ValorLiquidoAutonomos {
      get {
        return _ValorLiquidoAutonomos;
      }
      set {
        if (_ValorLiquidoAutonomos == value) {
          return;
        }
        _ValorLiquidoAutonomos = value;
        OnPropertyChanged("ValorLiquidoAutonomos");
      }
    }

    public decimal ValorLiquidoAdiantamentoSalario {
      get {
        return _ValorLiquidoAdiantamentoSalario;
      }
      set {
        if (_ValorLiquidoAdiantamentoSalario == value) {
          return;
        }
        _ValorLiquidoAdiantamentoSalario = value;
        OnPropertyChanged("ValorLiquidoAdiantamentoSalario");
      }
    }

    public decimal ValorLiquidoAdiantamentoFerias {
      get {
        return _ValorLiquidoAdiantamentoFerias;
      }
      set {
        if (_ValorLiquidoAdiantamentoFerias == value) {
          return;
        }
        _ValorLiquidoAdiantamentoFerias = value;
        OnPropertyChanged("ValorLiquidoAdiantamentoFerias");
      }
    }

    public decimal ValorLiquidoAdiantamentoDecimoTerceiro {
      get {
        return _ValorLiquidoAdiantamentoDecimoTerceiro;
      }
      set {
        if (_ValorLiquidoAdiantamentoDecimoTerceiro == value) {
          return;
        }
        _ValorLiquidoAdiantamentoDecimoTerceiro = value;
        OnPropertyChanged("ValorLiquidoAdiantamentoDecimoTerceiro");
      }
    }

    public decimal ValorLiquidoRescisao {
      get {
        return _ValorLiquidoRescisao;
      }
      set {
        if (_ValorLiquidoRescisao == value) {
          return;
        }
        _ValorLiquidoRescisao = value;
        OnPropertyChanged("ValorLiquidoRescisao");
      }
    }

    public decimal ValorTotalLiquido {
      get {
        return _ValorTotalLiquido;
      }
      set {
        if (_ValorTotalLiquido == value) {
          return;
        }
        _ValorTotalLiquido = value;
        OnPropertyChanged("ValorTotalLiquido");
      }
    }

    public string MatriculaCEI {
      get {
        return _MatriculaCEI;
      }
      set {
        if (_MatriculaCEI == value) {
          return;
        }
        _MatriculaCEI = value;
        OnPropertyChanged("MatriculaCEI");
      }
    }

    public string NomeDoFuncionario {
      get {
        return _NomeDoFuncionario;
      }
      set {
        if (_NomeDoFuncionario == value) {
          return;
        }
        _NomeDoFuncionario = value;
        OnPropertyChanged("NomeDoFuncionario");
      }
    }

    /// <summary>
    /// Setting the launch date also fixes the reference month while Id &lt;= 0. Once Id is
    /// positive, DataDeReferencia keeps its own value.
    /// </summary>
    public DateTime DataDeLancamento {
      get {
        return dataDeLancamento;
      }
      set {
        if (dataDeLancamento == value) {
          return;
        }
        // SpecifyKind only relabels the value as UTC and does not shift its clock time. The
        // equality check above compares ticks alone, so a value that differs only in Kind is
        // ignored.
        dataDeLancamento = DateTime.SpecifyKind(value, DateTimeKind.Utc);
        OnPropertyChanged("DataDeLancamento");
        // Example: a launch on the 17th of some month sets DataDeReferencia to day 1 of that month
        // and year, at 00:00.
        if (Id <= 0) {
          DataDeReferencia = new DateTime(dataDeLancamento.Year, dataDeLancamento.Month, 1);
        }
      }
    }

    public int? IdFuncionario {
      get {
        return _IdFuncionario;
      }
      set {
        if (_IdFuncionario == value) {
          return;
        }
        _IdFuncionario = value;
        OnPropertyChanged("IdFuncionario");
      }
    }

    #endregion

    #region Propriedades simples

    public BindingList<Provento> Proventos {
      get {
        return _Proventos;
      }
      set {
        if (_Proventos == value) {
          return;
        }
        _Proventos = value;
        OnPropertyChanged("Proventos");
      }
    }

    public BindingList<Desconto> Descontos {
      get {
        return _Descontos;
      }
      set {
        if (_Descontos == value) {
          return;
        }
        _Descontos = value;
        OnPropertyChanged("Descontos");
      }
    }

    public BindingList<Tributo> Tributos {
      get {
        return _Tributos;
      }
      set {
        if (_Tributos == value) {
          return;
        }
        _Tributos = value;
        OnPropertyChanged("Tributos");
      }
    }

    public BindingList<Item> Itens {
      get {
        return _Itens;
      }
      set {
        if (_Itens == value) {
          return;
        }
        _Itens = value;
        // IdsContasContabeis is derived from Itens, so replacing the list also announces it.
        // Adding or removing lines inside the list raises neither notification from here.
        OnPropertyChanged("IdsContasContabeis");
        OnPropertyChanged("Itens");
      }
    }

    public BindingList<Compromisso> Compromissos {
      get {
        return _Compromissos;
      }
      set {
        if (_Compromissos == value) {
          return;
        }
        _Compromissos = value;
        OnPropertyChanged("Compromissos");
      }
    }

    /// <summary>
    /// Built fresh on every read from the account ids above zero in Itens, in list order with
    /// repeats kept. An account used by both a DEBITO and a CREDITO line therefore appears twice,
    /// and a null Itens yields an empty list.
    /// </summary>
    public List<int> IdsContasContabeis {
      get {
        if (Itens != null) {
          List<int> contas = (from i in Itens where i.IdContaContabil > 0 select i.IdContaContabil).ToList();
          return contas;
        }
        return new List<int>();
      }
    }

    public decimal ValorTotalDosProventos {
      get {
        return _ValorTotalDosProventos;
      }
      set {
        if (_ValorTotalDosProventos == value) {
          return;
        }
        _ValorTotalDosProventos = value;
        OnPropertyChanged("ValorTotalDosProventos");
      }
    }

    public decimal ValorTotalDosDescontos {
      get {
        return _ValorTotalDosDescontos;
      }
      set {
        if (_ValorTotalDosDescontos == value) {
          return;
        }
        _ValorTotalDosDescontos = value;
        OnPropertyChanged("ValorTotalDosDescontos");
      }
    }

    public decimal ValorTotalDosDebitos {
      get {
        return _ValorTotalDosDebitos;
      }
      set {
        if (_ValorTotalDosDebitos == value) {
          return;
        }
        _ValorTotalDosDebitos = value;
        OnPropertyChanged("ValorTotalDosDebitos");
      }
    }

    public decimal ValorTotalDosCreditos {
      get {
        return _ValorTotalDosCreditos;
      }
      set {
        if (_ValorTotalDosCreditos == value) {
          return;
        }
        _ValorTotalDosCreditos = value;
        OnPropertyChanged("ValorTotalDosCreditos");
      }
    }

    public decimal ValorTotalDosCompromissos {
      get {
        return _ValorTotalDosCompromissos;
      }
      set {
        if (_ValorTotalDosCompromissos == value) {
          return;
        }
        _ValorTotalDosCompromissos = value;
        OnPropertyChanged("ValorTotalDosCompromissos");
      }
    }

    #endregion

    #region Propriedades externas

    /// <summary>
    /// IgnoreDataMember keeps the linked EmpresaBO out of DataContract serialization; IdEmpresa is
    /// a plain property and is not excluded.
    /// </summary>
    [IgnoreDataMember]
    public EmpresaBO Empresa {
      get {
        return _Empresa;
      }
      set {
        if (_Empresa == value) {
          return;
        }
        _Empresa = value;
        OnPropertyChanged("Empresa");
      }
    }

    #endregion

    /// <summary>
    /// Reports every broken rule at once. Each check appends a line to one StringBuilder, and a
    /// single Exception with all the lines is thrown at the end. It compares the stored
    /// ValorTotalDosDebitos and ValorTotalDosCreditos instead of summing Itens, so
    /// CalculaTotalDosItens must have run after the last item change.
    /// </summary>
    public void Valida() {
      StringBuilder mensagens = new StringBuilder();
      // Lowest accepted reference year. With today's year Y, a DataDeReferencia in year Y-10
      // passes and one in year Y-11 fails.
      int anoMinimo = DateTime.Today.Year - 10;
      if (DataDeReferencia.Year < DateTime.Today.Year - 10) {
        mensagens.AppendLine(string.Format("O ano não pode ser inferior a {0}!", anoMinimo));
      }
      // A zero id counts as unset for the company and for the cost centre.
      if (IdEmpresa == 0) {
        mensagens.AppendLine("O nome da empresa é obrigatório!");
      }
      if (IdCentroDeCusto == 0) {
        mensagens.AppendLine("O nome do centro de custos é obrigatório!");
      }
      // IsNullOrEmpty accepts a Historico made only of spaces.
      if (string.IsNullOrEmpty(Historico)) {
        mensagens.AppendLine("O histórico é obrigatório!");
      }

      // Proventos and Descontos are checked only when ContemProventos is true; otherwise this
      // method never reads those lists.
      if (ContemProventos) {
        // Fails only when both lists are empty, so an entry with only descontos, or only
        // proventos, passes this check.
        if (!Proventos.Any() && !Descontos.Any()) {
          mensagens.AppendLine("A informação dos vencimentos e descontos é obrigatória!");
        }
        // Lines with Valor 0 are rejected but negative ones are not. IdEvento 0 is the case that
        // the message describes as a missing or wrong event code.
        IEnumerable<Provento> proventosSemValor = from p in Proventos where p.Valor == 0 select p;
        if (proventosSemValor.Any()) {
          mensagens.AppendLine("Há um ou mais vencimentos sem valor!");
        }
        IEnumerable<Provento> proventosSemCodigoEvento = from p in Proventos where p.IdEvento == 0 select p;
        if (proventosSemCodigoEvento.Any()) {
          mensagens.AppendLine("Há um ou mais vencimentos sem código de evento ou com código de evento incorreto!");
        }
        IEnumerable<Desconto> descontosSemValor = from d in Descontos where d.Valor == 0 select d;
        if (descontosSemValor.Any()) {
          mensagens.AppendLine("Há um ou mais descontos sem valor!");
        }
        IEnumerable<Desconto> descontosSemCodigoEvento = from d in Descontos where d.IdEvento == 0 select d;
        if (descontosSemCodigoEvento.Any()) {
          mensagens.AppendLine("Há um ou mais descontos sem código de evento ou com código de evento incorreto!");
        }
      }

      // Items are required even when ContemProventos is false.
      if (!Itens.Any()) {
        mensagens.AppendLine("A informação dos débitos e créditos é obrigatória!");
      }

      // Null and 0 count the same, so an Item with neither side nonzero fails here.
      IEnumerable<Item> itensSemValor =
        from i in Itens
        where (i.ValorDebito == null || i.ValorDebito == 0) && (i.ValorCredito == null || i.ValorCredito == 0)
        select i;
      if (itensSemValor.Any()) {
        mensagens.AppendLine("Há um ou mais débitos e/ou créditos sem valor!");
      }

      // The opposite case: both sides nonzero on one line. Together with the previous check, each
      // Item must carry exactly one nonzero side. Debit 100 with credit null passes, while debit
      // 100 with credit 5 fails.
      IEnumerable<Item> itensComValor =
        from i in Itens
        where i.ValorDebito != null && i.ValorDebito != 0 && i.ValorCredito != null && i.ValorCredito != 0
        select i;
      if (itensComValor.Any()) {
        mensagens.AppendLine("Informe apenas o valor a débito ou a crédito em cada lançamento!");
      }

      // Exact decimal equality with no tolerance, using the cached totals.
      if (ValorTotalDosDebitos != ValorTotalDosCreditos) {
        mensagens.AppendLine("O valor total de débitos e créditos deve ser igual!");
      }

      // An IdContaContabil of 0 marks a line without a usable account.
      IEnumerable<Item> itensSemConta =
        from i in Itens
        where i.IdContaContabil == 0
        select i;
      if (itensSemConta.Any()) {
        mensagens.AppendLine("Há um ou mais débitos e/ou créditos com conta incorreta!");
      }

      // Selects payables with a positive Valor, and each one lacking Vencimento adds its own line
      // naming the account. Zero or negative payables need no due date.
      IEnumerable<Compromisso> compromissosSemVencimento =
        from c in Compromissos
        where c.Valor > 0
        select c;
      foreach (Compromisso compromisso in compromissosSemVencimento) {
        if (compromisso.Vencimento == null) {
          mensagens.AppendLine(string.Format("Informe o vencimento da conta {0}!", compromisso.NomeDaContaContabil));
        }
      }
      // An empty builder means every rule passed, and the method returns normally.
      if (mensagens.Length > 0) {
        throw new Exception(mensagens.ToString());
      }
    }

    /// <summary>
    /// Rebuilds Compromissos from the current Itens. Each Item whose account appears in parametros
    /// is folded into one Compromisso per account, with credits adding and debits subtracting. An
    /// existing Compromisso for a still-parametrized account is reused so its Id, TimeStamp,
    /// Vencimento and other stored fields survive, and the rest are dropped. Run it after
    /// CalculaItens so Itens reflect the current inputs.
    /// </summary>
    public void CalculaCompromissos(IEnumerable<ParametroDeFolhaDePagamento> parametros,
      IEnumerable<EventoDeFolhaDePagamentoDTO> eventos) {
      // With no parameters, Compromissos and its total are left exactly as they were.
      if (parametros == null)
        return;
      // Keeps the old payables aside before clearing, so they can be matched by account below
      // instead of being recreated.
      List<Compromisso> removidos = new List<Compromisso>();
      removidos.AddRange(Compromissos);
      Compromissos.Clear();
      // Net-pay events matter only when the entry has an IdFuncionario. Without one an empty list
      // is used, and eventos is not read at all.
      List<EventoDeFolhaDePagamentoDTO> liquidos = IdFuncionario != null
                                                     ? (from e in eventos where e.Tipo == "Líquido a pagar" select e).ToList()
                                                     : new List<EventoDeFolhaDePagamentoDTO>();
      // Keyed by IdContaContabil; ToDictionary throws ArgumentException if two parametros share an
      // account.
      var dicionarioContaCompromisso = (from p in parametros select p).ToDictionary(p => p.IdContaContabil);
      // Items whose account has no parameter produce no payable.
      foreach (Item item in Itens) {
        if (!dicionarioContaCompromisso.ContainsKey(item.IdContaContabil))
          continue;
        ParametroDeFolhaDePagamento parametro = dicionarioContaCompromisso[item.IdContaContabil];
        // First looks among payables already rebuilt in this pass, so several Items on one account
        // accumulate into a single Compromisso.
        Compromisso compromisso = (from c in Compromissos where c.IdContaContabil == parametro.IdContaContabil select c).FirstOrDefault();
        if (compromisso == null) {
          // Then tries a payable from before the rebuild. A match is reset to zero, given the
          // parameter's supplier and moved back into Compromissos.
          compromisso = (from c in removidos where c.IdContaContabil == parametro.IdContaContabil select c).FirstOrDefault();
          if (compromisso == null) {
            compromisso = new Compromisso();
            compromisso.IdContaContabil = parametro.IdContaContabil;
            compromisso.CodigoReduzido = parametro.CodigoReduzidoDaContaContabil;
            compromisso.NomeDaContaContabil = parametro.NomeDaContaContabil;
            compromisso.IdFornecedor = parametro.IdFornecedor;
            Compromissos.Add(compromisso);
          } else {
            compromisso.Valor = 0;
            compromisso.IdFornecedor = parametro.IdFornecedor;
            removidos.Remove(compromisso);
            Compromissos.Add(compromisso);
          }
        }
        // Credits increase the payable and debits decrease it, and the .Value reads expect the
        // side named by Natureza to be non-null. Example: a CREDITO item of 1500 and a DEBITO item
        // of 200 on the same parametrized account give Valor 1300.
        compromisso.Valor += item.Natureza == "CREDITO" ? item.ValorCredito.Value : -item.ValorDebito.Value;

        // When a net-pay event credits this payable's account, IdFornecedor is set to
        // IdFuncionario and replaces the parameter's supplier.
        if (IdFuncionario != null) {
          EventoDeFolhaDePagamentoDTO liquido = (from e in liquidos
                                                 where e.IdContaContabilACreditar == compromisso.IdContaContabil
                                                 select e).FirstOrDefault();
          if (liquido != null) {
            compromisso.IdFornecedor = IdFuncionario.Value;
          }
        }
      }
      // Refreshes ValorTotalDosCompromissos from the rebuilt list.
      CalculaTotalDosCompromissos();
    }

    /// <summary>
    /// Plain sums, so an empty list gives 0. They write through the property setters, so the
    /// notification fires only when the total actually changes.
    /// </summary>
    public void CalculaTotalDosProventos() {
      ValorTotalDosProventos = Proventos.Select(p => p.Valor).Sum();
    }

    public void CalculaTotalDosDescontos() {
      ValorTotalDosDescontos = Descontos.Select(d => d.Valor).Sum();
    }

    /// <summary>
    /// Null sides count as nothing, and each side lands in its own total whatever the Item's
    /// Natureza says.
    /// </summary>
    public void CalculaTotalDosItens() {
      ValorTotalDosDebitos = Itens.Where(i => i.ValorDebito != null).Select(i => i.ValorDebito.Value).Sum();
      ValorTotalDosCreditos = Itens.Where(i => i.ValorCredito != null).Select(i => i.ValorCredito.Value).Sum();
    }

    public void CalculaTotalDosCompromissos() {
      ValorTotalDosCompromissos = Compromissos.Select(c => c.Valor).Sum();
    }

    /// <summary>
    /// Nets proventos against descontos per Categoria into nine fields, then sums them into
    /// ValorTotalLiquido. Categories are matched by exact string, so a line whose Categoria is none
    /// of the nine counts in the proventos or descontos totals but in no net value. Example:
    /// Salário Mensal proventos of 3000 and 500 with a Salário Mensal desconto of 400 give
    /// ValorLiquidoSalarioMensal 3100.
    /// </summary>
    public void CalculaValoresLiquidos() {
      // Resets to zero first, so repeated calls do not accumulate.
      ValorLiquidoSalarioMensal = 0;
      ValorLiquidoDecimoTerceiro = 0;
      ValorLiquidoFerias = 0;
      ValorLiquidoProLabore = 0;
      ValorLiquidoAutonomos = 0;
      ValorLiquidoAdiantamentoSalario = 0;
      ValorLiquidoAdiantamentoFerias = 0;
      ValorLiquidoAdiantamentoDecimoTerceiro = 0;
      ValorLiquidoRescisao = 0;
      foreach (Provento provento in Proventos) {
        switch (provento.Categoria) {
          case "Salário Mensal":
            ValorLiquidoSalarioMensal = ValorLiquidoSalarioMensal + provento.Valor;
            break;
          case "Décimo Terceiro":
            ValorLiquidoDecimoTerceiro = ValorLiquidoDecimoTerceiro + provento.Valor;
            break;
          case "Férias":
            ValorLiquidoFerias = ValorLiquidoFerias + provento.Valor;
            break;
          case "Pró-labore":
            ValorLiquidoProLabore = ValorLiquidoProLabore + provento.Valor;
            break;
          case "Autônomos":
            ValorLiquidoAutonomos = ValorLiquidoAutonomos + provento.Valor;
            break;
          case "Adiantamento Salário":
            ValorLiquidoAdiantamentoSalario = ValorLiquidoAdiantamentoSalario + provento.Valor;
            break;
          case "Adiantamento Décimo Terceiro":
            ValorLiquidoAdiantamentoDecimoTerceiro = ValorLiquidoAdiantamentoDecimoTerceiro + provento.Valor;
            break;
          case "Adiantamento Férias":
            ValorLiquidoAdiantamentoFerias = ValorLiquidoAdiantamentoFerias + provento.Valor;
            break;
          case "Rescisão":
            ValorLiquidoRescisao = ValorLiquidoRescisao + provento.Valor;
            break;
        }
      }
      // Descontos subtract, so a category ends negative when its descontos exceed its proventos.
      foreach (Desconto desconto in Descontos) {
        switch (desconto.Categoria) {
          case "Salário Mensal":
            ValorLiquidoSalarioMensal = ValorLiquidoSalarioMensal - desconto.Valor;
            break;
          case "Décimo Terceiro":
            ValorLiquidoDecimoTerceiro = ValorLiquidoDecimoTerceiro - desconto.Valor;
            break;
          case "Férias":
            ValorLiquidoFerias = ValorLiquidoFerias - desconto.Valor;
            break;
          case "Pró-labore":
            ValorLiquidoProLabore = ValorLiquidoProLabore - desconto.Valor;
            break;
          case "Autônomos":
            ValorLiquidoAutonomos = ValorLiquidoAutonomos - desconto.Valor;
            break;
          case "Adiantamento Salário":
            ValorLiquidoAdiantamentoSalario = ValorLiquidoAdiantamentoSalario - desconto.Valor;
            break;
          case "Adiantamento Décimo Terceiro":
            ValorLiquidoAdiantamentoDecimoTerceiro = ValorLiquidoAdiantamentoDecimoTerceiro - desconto.Valor;
            break;
          case "Adiantamento Férias":
            ValorLiquidoAdiantamentoFerias = ValorLiquidoAdiantamentoFerias - desconto.Valor;
            break;
          case "Rescisão":
            ValorLiquidoRescisao = ValorLiquidoRescisao - desconto.Valor;
            break;
        }
      }
      // Sum of all nine categories, which equals the proventos minus the descontos of lines in
      // known categories.
      ValorTotalLiquido = ValorLiquidoSalarioMensal +
                          ValorLiquidoDecimoTerceiro +
                          ValorLiquidoFerias +
                          ValorLiquidoProLabore +
                          ValorLiquidoAutonomos +
                          ValorLiquidoAdiantamentoSalario +
                          ValorLiquidoAdiantamentoDecimoTerceiro +
                          ValorLiquidoAdiantamentoFerias +
                          ValorLiquidoRescisao;
    }

    /// <summary>
    /// Rebuilds Itens from the inputs. Each provento with an account adds to a DEBITO line, each
    /// desconto with an account adds to a CREDITO line, each category's net value adds to a CREDITO
    /// line on its net-pay account, and each nonzero tributo adds to both a DEBITO and a CREDITO
    /// line. Lines are keyed by Natureza plus account, so one account can have a line on each side.
    /// It reads the ValorLiquido fields as they stand and updates no totals.
    /// </summary>
    public void CalculaItens(IEnumerable<EventoDeFolhaDePagamentoDTO> eventos) {
      FolhaDePagamentoFactory factory = new FolhaDePagamentoFactory();
      // Parks all current lines in itensExcluidos. Matching below pulls them back so their Id and
      // TimeStamp survive, and the factory creates a line only when no old one fits.
      itensExcluidos.Clear();
      itensExcluidos.AddRange(Itens);
      Itens.Clear();
      // Proventos with IdContaContabil 0 or less produce no line.
      foreach (Provento provento in Proventos.Where(p => p.IdContaContabil > 0)) {
        // Looks first among lines already rebuilt in this call, so several proventos on one
        // account merge into one line.
        Item item = Itens.Where(i => i.Natureza == "DEBITO" && i.IdContaContabil == provento.IdContaContabil).FirstOrDefault();
        if (item == null) {
          item = itensExcluidos.Where(i => i.Natureza == "DEBITO" && i.IdContaContabil == provento.IdContaContabil).FirstOrDefault();
          if (item == null) {
            item = factory.Cria("DEBITO", provento.CodigoReduzidoDaContaContabil, provento.IdContaContabil,
                                provento.NomeDaContaContabil);
            Itens.Add(item);
          } else {
            // A reused line is zeroed so its old amount is not carried over. The setter leaves
            // Natureza and Valor alone for 0, and the addition below updates them.
            item.ValorDebito = 0;
            itensExcluidos.Remove(item);
            Itens.Add(item);
          }
        }
        // Example: proventos of 1000 and 200 on the same account produce one DEBITO line of 1200.
        item.ValorDebito = item.ValorDebito + provento.Valor;
      }
      // Same matching as for proventos, but on the credit side, so a desconto never merges with a
      // debit line on its account.
      foreach (Desconto desconto in Descontos.Where(d => d.IdContaContabil > 0)) {
        Item item = Itens.Where(i => i.Natureza == "CREDITO" && i.IdContaContabil == desconto.IdContaContabil).FirstOrDefault();
        if (item == null) {
          item = itensExcluidos.Where(i => i.Natureza == "CREDITO" && i.IdContaContabil == desconto.IdContaContabil).FirstOrDefault();
          if (item == null) {
            item = factory.Cria("CREDITO", desconto.CodigoReduzidoDaContaContabil, desconto.IdContaContabil,
                                desconto.NomeDaContaContabil);
            Itens.Add(item);
          } else {
            item.ValorCredito = 0;
            itensExcluidos.Remove(item);
            Itens.Add(item);
          }
        }
        item.ValorCredito = item.ValorCredito + desconto.Valor;
      }
      // One credit per category with a nonzero net. Balance example: a Salário Mensal provento of
      // 1000 and desconto of 100 give a debit of 1000, a credit of 100 on the desconto's account
      // and 900 on the net-pay account, so both sides total 1000.
      geraCredito("Salário Mensal", ValorLiquidoSalarioMensal, eventos);
      geraCredito("Décimo Terceiro", ValorLiquidoDecimoTerceiro, eventos);
      geraCredito("Férias", ValorLiquidoFerias, eventos);
      geraCredito("Pró-labore", ValorLiquidoProLabore, eventos);
      geraCredito("Autônomos", ValorLiquidoAutonomos, eventos);
      geraCredito("Adiantamento Salário", ValorLiquidoAdiantamentoSalario, eventos);
      geraCredito("Adiantamento Décimo Terceiro", ValorLiquidoAdiantamentoDecimoTerceiro, eventos);
      geraCredito("Adiantamento Férias", ValorLiquidoAdiantamentoFerias, eventos);
      geraCredito("Rescisão", ValorLiquidoRescisao, eventos);
      // Tributos are posted on both sides with the same amount. Zero ones are skipped, but
      // negative ones are not.
      foreach (Tributo tributo in Tributos.Where(t => t.Valor != 0)) {
        Item item =
          Itens.Where(i => i.Natureza == "DEBITO" && i.IdContaContabil == tributo.IdContaDebito).FirstOrDefault();
        if (item == null) {
          item = itensExcluidos.Where(i => i.Natureza == "DEBITO" && i.IdContaContabil == tributo.IdContaDebito).FirstOrDefault();
          if (item == null) {
            item = factory.Cria("DEBITO", tributo.CodigoReduzidoDaContaDebito, tributo.IdContaDebito,
                                tributo.NomeDaContaDebito);
            Itens.Add(item);
          } else {
            item.ValorDebito = 0;
            itensExcluidos.Remove(item);
            Itens.Add(item);
          }
        }
        item.ValorDebito = item.ValorDebito + tributo.Valor;
      }
      // Second pass for the credit side, so the debit and credit accounts are looked up
      // separately, and a tributo whose two accounts coincide gets one line on each side.
      foreach (Tributo tributo in Tributos.Where(t => t.Valor != 0)) {
        Item item =
          Itens.Where(i => i.Natureza == "CREDITO" && i.IdContaContabil == tributo.IdContaCredito).FirstOrDefault();
        if (item == null) {
          item = itensExcluidos.Where(i => i.Natureza == "CREDITO" && i.IdContaContabil == tributo.IdContaCredito).FirstOrDefault();
          if (item == null) {
            item = factory.Cria("CREDITO", tributo.CodigoReduzidoDaContaCredito, tributo.IdContaCredito,
                                tributo.NomeDaContaCredito);
            Itens.Add(item);
          } else {
            item.ValorCredito = 0;
            itensExcluidos.Remove(item);
            Itens.Add(item);
          }
        }
        item.ValorCredito = item.ValorCredito + tributo.Valor;
      }
    }

    /// <summary>
    /// Credits a category's net value to the account of the first "Líquido a pagar" event in that
    /// category, merging or reusing a CREDITO line as CalculaItens does. Expects such an event with
    /// a non-null IdContaContabilACreditar for every category whose value is nonzero.
    /// </summary>
    private void geraCredito(string categoria, decimal valor, IEnumerable<EventoDeFolhaDePagamentoDTO> eventos) {
      // A category with no net adds no line and needs no event.
      if (valor == 0) {
        return;
      }
      // Only the first matching event is used when several share a category.
      EventoDeFolhaDePagamentoDTO evento =
        (from e in eventos where e.Tipo == "Líquido a pagar" && e.Categoria == categoria select e).FirstOrDefault();
      // Merges with a CREDITO line already built in this call, including one produced by a
      // desconto on the same account.
      Item item = Itens.Where(i => i.Natureza == "CREDITO" && i.IdContaContabil == evento.IdContaContabilACreditar.Value).FirstOrDefault();
      if (item == null) {
        item = itensExcluidos.Where(i => i.Natureza == "CREDITO" && i.IdContaContabil == evento.IdContaContabilACreditar.Value).FirstOrDefault();
        if (item == null) {
          FolhaDePagamentoFactory factory = new FolhaDePagamentoFactory();
          item = factory.Cria("CREDITO", evento.CodigoReduzidoDaContaContabilACreditar,
                              evento.IdContaContabilACreditar.Value, evento.NomeDaContaContabilACreditar);
          Itens.Add(item);
        } else {
          // A reused line is zeroed first, as in CalculaItens, before the net value is added.
          item.ValorCredito = 0;
          itensExcluidos.Remove(item);
          Itens.Add(item);
        }
      }
      item.ValorCredito = item.ValorCredito + valor;
    }

    #region Nested type: Compromisso

    /// <summary>
    /// One payable per ledger account. CalculaCompromissos sets IdContaContabil, CodigoReduzido,
    /// NomeDaContaContabil and IdFornecedor when it creates one and accumulates Valor. Vencimento
    /// is not set there, and Valida demands it when Valor is positive.
    /// </summary>
    public class Compromisso : BusinessObjectBase {
      private Domain.entity.ContaAPagar _ContaAPagar;
      private int _Id;
      private byte[] _TimeStamp;
      private int _IdFolha;
      private int _IdContaContabil;
      private int _IdFornecedor;
      private int? _IdContaAPagar;
      private DateTime? _Vencimento;
      private decimal _Valor;
      private int _CodigoReduzido;
      private string _NomeDaContaContabil;

      #region  Propriedades de FolhaDePagamento.Compromisso
      public int Id {
        get {
          return _Id;
        }
        set {
          if (_Id == value) {
            return;
          }
          _Id = value;
          OnPropertyChanged("Id");
        }
      }

      public byte[] TimeStamp {
        get {
          return _TimeStamp;
        }
        set {
          _TimeStamp = value;
          OnPropertyChanged("TimeStamp");
        }
      }

      public int IdFolha {
        get {
          return _IdFolha;
        }
        set {
          if (_IdFolha == value) {
            return;
          }
          _IdFolha = value;
          OnPropertyChanged("IdFolha");
        }
      }

      public int IdContaContabil {
        get {
          return _IdContaContabil;
        }
        set {
          if (_IdContaContabil == value) {
            return;
          }
          _IdContaContabil = value;
          OnPropertyChanged("IdContaContabil");
        }
      }

      /// <summary>
      /// Taken from the account's parameter, or from IdFuncionario when a net-pay event credits the
      /// account.
      /// </summary>
      public int IdFornecedor {
        get {
          return _IdFornecedor;
        }
        set {
          if (_IdFornecedor == value) {
            return;
          }
          _IdFornecedor = value;
          OnPropertyChanged("IdFornecedor");
        }
      }

      public int? IdContaAPagar {
        get {
          return _IdContaAPagar;
        }
        set {
          if (_IdContaAPagar == value) {
            return;
          }
          _IdContaAPagar = value;
          OnPropertyChanged("IdContaAPagar");
        }
      }

      public DateTime? Vencimento {
        get {
          return _Vencimento;
        }
        set {
          if (_Vencimento == value) {
            return;
          }
          _Vencimento = value;
          OnPropertyChanged("Vencimento");
        }
      }

      /// <summary>
      /// Credits minus debits of the account's Items, so it may be zero or negative.
      /// </summary>
      public decimal Valor {
        get {
          return _Valor;
        }
        set {
          if (_Valor == value) {
            return;
          }
          _Valor = value;
          OnPropertyChanged("Valor");
        }
      }

      public int CodigoReduzido {
        get {
          return _CodigoReduzido;
        }
        set {
          if (_CodigoReduzido == value) {
            return;
          }
          _CodigoReduzido = value;
          OnPropertyChanged("CodigoReduzido");
        }
      }

      public string NomeDaContaContabil {
        get {
          return _NomeDaContaContabil;
        }
        set {
          if (_NomeDaContaContabil == value) {
            return;
          }
          _NomeDaContaContabil = value;
          OnPropertyChanged("NomeDaContaContabil");
        }
      }

      #endregion

      #region Propriedades de FolhaDePagamento.Compromisso externas

      /// <summary>
      /// Excluded from DataContract serialization by IgnoreDataMember, unlike IdContaAPagar.
      /// </summary>
      [IgnoreDataMember]
      public ContaAPagar ContaAPagar {
        get {
          return _ContaAPagar;
        }
        set {
          if (_ContaAPagar == value) {
            return;
          }
          _ContaAPagar = value;
          OnPropertyChanged("ContaAPagar");
        }
      }
      #endregion
    }

    #endregion

    #region Nested type: Desconto

    /// <summary>
    /// One deduction line. Categoria picks which net value it lowers in CalculaValoresLiquidos, and
    /// an IdContaContabil above zero makes CalculaItens credit it. Valida rejects Valor 0 or
    /// IdEvento 0 when ContemProventos is set.
    /// </summary>
    public class Desconto : BusinessObjectBase {
      private int _Id;
      private byte[] _TimeStamp;
      private int _IdFolha;
      private int _IdEvento;
      private decimal _Valor;
      private string _Codigo;
      private string _Nome;
      private string _Categoria;
      private int _IdContaContabil;
      private int _CodigoReduzidoDaContaContabil;
      private string _NomeDaContaContabil;

      #region  Propriedades de FolhaDePagamento.Desconto
      public int Id {
        get {
          return _Id;
        }
        set {
          if (_Id == value) {
            return;
          }
          _Id = value;
          OnPropertyChanged("Id");
        }
      }

      public byte[] TimeStamp {
        get {
          return _TimeStamp;
        }
        set {
          _TimeStamp = value;
          OnPropertyChanged("TimeStamp");
        }
      }

      public int IdFolha {
        get {
          return _IdFolha;
        }
        set {
          if (_IdFolha == value) {
            return;
          }
          _IdFolha = value;
          OnPropertyChanged("IdFolha");
        }
      }

      public int IdEvento {
        get {
          return _IdEvento;
        }
        set {
          if (_IdEvento == value) {
            return;
          }
          _IdEvento = value;
          OnPropertyChanged("IdEvento");
        }
      }

      public decimal Valor {
        get {
          return _Valor;
        }
        set {
          if (_Valor == value) {
            return;
          }
          _Valor = value;
          OnPropertyChanged("Valor");
        }
      }

      public string Codigo {
        get {
          return _Codigo;
        }
        set {
          if (_Codigo == value) {
            return;
          }
          _Codigo = value;
          OnPropertyChanged("Codigo");
        }
      }

      public string Nome {
        get {
          return _Nome;
        }
        set {
          if (_Nome == value) {
            return;
          }
          _Nome = value;
          OnPropertyChanged("Nome");
        }
      }

      /// <summary>
      /// Compared by exact string against the nine category names in CalculaValoresLiquidos, and
      /// any other text is ignored there.
      /// </summary>
      public string Categoria {
        get {
          return _Categoria;
        }
        set {
          if (_Categoria == value) {
            return;
          }
          _Categoria = value;
          OnPropertyChanged("Categoria");
        }
      }

      /// <summary>
      /// Zero or less keeps the desconto out of CalculaItens, though it still lowers its category's
      /// net value.
      /// </summary>
      public int IdContaContabil {
        get {
          return _IdContaContabil;
        }
        set {
          if (_IdContaContabil == value) {
            return;
          }
          _IdContaContabil = value;
          OnPropertyChanged("IdContaContabil");
        }
      }

      public int CodigoReduzidoDaContaContabil {
        get {
          return _CodigoReduzidoDaContaContabil;
        }
        set {
          if (_CodigoReduzidoDaContaContabil == value) {
            return;
          }
          _CodigoReduzidoDaContaContabil = value;
          OnPropertyChanged("CodigoReduzidoDaContaContabil");
        }
      }

      public string NomeDaContaContabil {
        get {
          return _NomeDaContaContabil;
        }
        set {
          if (_NomeDaContaContabil == value) {
            return;
          }
          _NomeDaContaContabil = value;
          OnPropertyChanged("NomeDaContaContabil");
        }
      }

      #endregion
    }

    #endregion

    #region Nested type: Item

    /// <summary>
    /// One debit or credit line. ValorDebito and ValorCredito are the editable sides, and Natureza
    /// and Valor follow whichever side was last set to a nonzero amount. CalculaItens,
    /// CalculaCompromissos and geraCredito match lines by the Natureza text.
    /// </summary>
    public class Item : BusinessObjectBase {
      private decimal? valorDebito;
      private decimal? valorCredito;
      private int _Id;
      private byte[] _TimeStamp;
      private int _IdFolha;
      private int _IdContaContabil;
      private string _Natureza;
      private decimal _Valor;
      private int _CodigoReduzido;
      private string _NomeDaContaContabil;

      #region  Propriedades de FolhaDePagamento.Item
      public int Id {
        get {
          return _Id;
        }
        set {
          if (_Id == value) {
            return;
          }
          _Id = value;
          OnPropertyChanged("Id");
        }
      }

      public byte[] TimeStamp {
        get {
          return _TimeStamp;
        }
        set {
          _TimeStamp = value;
          OnPropertyChanged("TimeStamp");
        }
      }

      public int IdFolha {
        get {
          return _IdFolha;
        }
        set {
          if (_IdFolha == value) {
            return;
          }
          _IdFolha = value;
          OnPropertyChanged("IdFolha");
        }
      }

      public int IdContaContabil {
        get {
          return _IdContaContabil;
        }
        set {
          if (_IdContaContabil == value) {
            return;
          }
          _IdContaContabil = value;
          OnPropertyChanged("IdContaContabil");
        }
      }

      /// <summary>
      /// Holds "DEBITO" or "CREDITO" as written by the side setters and the factory calls.
      /// CalculaCompromissos treats anything other than "CREDITO" as a debit.
      /// </summary>
      public string Natureza {
        get {
          return _Natureza;
        }
        set {
          if (_Natureza == value) {
            return;
          }
          _Natureza = value;
          OnPropertyChanged("Natureza");
        }
      }

      /// <summary>
      /// Mirrors the last nonzero side. Setting a side back to 0 or null leaves the old Valor in
      /// place.
      /// </summary>
      public decimal Valor {
        get {
          return _Valor;
        }
        set {
          if (_Valor == value) {
            return;
          }
          _Valor = value;
          OnPropertyChanged("Valor");
        }
      }

      public int CodigoReduzido {
        get {
          return _CodigoReduzido;
        }
        set {
          if (_CodigoReduzido == value) {
            return;
          }
          _CodigoReduzido = value;
          OnPropertyChanged("CodigoReduzido");
        }
      }

      public string NomeDaContaContabil {
        get {
          return _NomeDaContaContabil;
        }
        set {
          if (_NomeDaContaContabil == value) {
            return;
          }
          _NomeDaContaContabil = value;
          OnPropertyChanged("NomeDaContaContabil");
        }
      }

      #endregion

      public decimal? ValorDebito {
        get {
          return valorDebito;
        }
        set {
          if (valorDebito == value) {
            return;
          }
          if (value == valorDebito) {
            return;
          }
          valorDebito = value;
          OnPropertyChanged("ValorDebito");
          // Only a nonzero debit claims the line. For example, setting 250 makes Natureza "DEBITO"
          // and Valor 250, while setting 0 changes neither.
          if (valorDebito != null && valorDebito.Value != 0) {
            Natureza = "DEBITO";
            Valor = valorDebito.Value;
          }
        }
      }

      public decimal? ValorCredito {
        get {
          return valorCredito;
        }
        set {
          if (valorCredito == value) {
            return;
          }
          if (value == valorCredito) {
            return;
          }
          valorCredito = value;
          OnPropertyChanged("ValorCredito");
          // Same rule for the credit side. If both sides are set nonzero, the one set last decides
          // Natureza and Valor.
          if (valorCredito != null && valorCredito.Value != 0) {
            Natureza = "CREDITO";
            Valor = valorCredito.Value;
          }
        }
      }
    }

    #endregion

    #region Nested type: Provento

    /// <summary>
    /// One earnings line. Categoria picks which net value it raises, and an IdContaContabil above
    /// zero makes CalculaItens debit it. Valida rejects Valor 0 or IdEvento 0 when ContemProventos
    /// is set.
    /// </summary>
    public class Provento : BusinessObjectBase {
      private int _Id;
      private byte[] _TimeStamp;
      private int _IdFolha;
      private int _IdEvento;
      private decimal _Valor;
      private string _Codigo;
      private string _Nome;
      private string _Categoria;
      private int _IdContaContabil;
      private int _CodigoReduzidoDaContaContabil;
      private string _NomeDaContaContabil;

      #region  Propriedades de FolhaDePagamento.Provento
      public int Id {
        get {
          return _Id;
        }
        set {
          if (_Id == value) {
            return;
          }
          _Id = value;
          OnPropertyChanged("Id");
        }
      }

      public byte[] TimeStamp {
        get {
          return _TimeStamp;
        }
        set {
          _TimeStamp = value;
          OnPropertyChanged("TimeStamp");
        }
      }

      public int IdFolha {
        get {
          return _IdFolha;
        }
        set {
          if (_IdFolha == value) {
            return;
          }
          _IdFolha = value;
          OnPropertyChanged("IdFolha");
        }
      }

      public int IdEvento {
        get {
          return _IdEvento;
        }
        set {
          if (_IdEvento == value) {
            return;
          }
          _IdEvento = value;
          OnPropertyChanged("IdEvento");
        }
      }

      /// <summary>
      /// Negative amounts are accepted; they lower both the debit line and the category's net
      /// value.
      /// </summary>
      public decimal Valor {
        get {
          return _Valor;
        }
        set {
          if (_Valor == value) {
            return;
          }
          _Valor = value;
          OnPropertyChanged("Valor");
        }
      }

      public string Codigo {
        get {
          return _Codigo;
        }
        set {
          if (_Codigo == value) {
            return;
          }
          _Codigo = value;
          OnPropertyChanged("Codigo");
        }
      }

      public string Nome {
        get {
          return _Nome;
        }
        set {
          if (_Nome == value) {
            return;
          }
          _Nome = value;
          OnPropertyChanged("Nome");
        }
      }

      public string Categoria {
        get {
          return _Categoria;
        }
        set {
          if (_Categoria == value) {
            return;
          }
          _Categoria = value;
          OnPropertyChanged("Categoria");
        }
      }

      /// <summary>
      /// Zero or less keeps the provento out of CalculaItens, though it still raises its category's
      /// net value.
      /// </summary>
      public int IdContaContabil {
        get {
          return _IdContaContabil;
        }
        set {
          if (_IdContaContabil == value) {
            return;
          }
          _IdContaContabil = value;
          OnPropertyChanged("IdContaContabil");
        }
      }

      public int CodigoReduzidoDaContaContabil {
        get {
          return _CodigoReduzidoDaContaContabil;
        }
        set {
          if (_CodigoReduzidoDaContaContabil == value) {
            return;
          }
          _CodigoReduzidoDaContaContabil = value;
          OnPropertyChanged("CodigoReduzidoDaContaContabil");
        }
      }

      public string NomeDaContaContabil {
        get {
          return _NomeDaContaContabil;
        }
        set {
          if (_NomeDaContaContabil == value) {
            return;
          }
          _NomeDaContaContabil = value;
          OnPropertyChanged("NomeDaContaContabil");
        }
      }
			#endregion
    }

    #endregion

    #region Nested type: Tributo

    /// <summary>
    /// One tax line posted on two accounts: CalculaItens debits IdContaDebito and credits
    /// IdContaCredito with the same Valor whenever Valor is nonzero. FolhaDePagamento never reads
    /// its Categoria, and Valida does not check tributos.
    /// </summary>
    public class Tributo : BusinessObjectBase {
      private int _Id;
      private byte[] _TimeStamp;
      private int _IdFolha;
      private int _IdEvento;
      private decimal _Valor;
      private string _Codigo;
      private string _Nome;
      private string _Categoria;
      private int _IdContaDebito;
      private int _CodigoReduzidoDaContaDebito;
      private string _NomeDaContaDebito;
      private int _IdContaCredito;
      private int _CodigoReduzidoDaContaCredito;
      private string _NomeDaContaCredito;

      #region  Propriedades de FolhaDePagamento.Tributo
      public int Id {
        get {
          return _Id;
        }
        set {
          if (_Id == value) {
            return;
          }
          _Id = value;
          OnPropertyChanged("Id");
        }
      }

      public byte[] TimeStamp {
        get {
          return _TimeStamp;
        }
        set {
          _TimeStamp = value;
          OnPropertyChanged("TimeStamp");
        }
      }

      public int IdFolha {
        get {
          return _IdFolha;
        }
        set {
          if (_IdFolha == value) {
            return;
          }
          _IdFolha = value;
          OnPropertyChanged("IdFolha");
        }
      }

      public int IdEvento {
        get {
          return _IdEvento;
        }
        set {
          if (_IdEvento == value) {
            return;
          }
          _IdEvento = value;
          OnPropertyChanged("IdEvento");
        }
      }

      public decimal Valor {
        get {
          return _Valor;
        }
        set {
          if (_Valor == value) {
            return;
          }
          _Valor = value;
          OnPropertyChanged("Valor");
        }
      }

      public string Codigo {
        get {
          return _Codigo;
        }
        set {
          if (_Codigo == value) {
            return;
          }
          _Codigo = value;
          OnPropertyChanged("Codigo");
        }
      }

      public string Nome {
        get {
          return _Nome;
        }
        set {
          if (_Nome == value) {
            return;
          }
          _Nome = value;
          OnPropertyChanged("Nome");
        }
      }

      public string Categoria {
        get {
          return _Categoria;
        }
        set {
          if (_Categoria == value) {
            return;
          }
          _Categoria = value;
          OnPropertyChanged("Categoria");
        }
      }

      /// <summary>
      /// Matched against DEBITO lines. The code and name below are passed to the factory only when
      /// no existing line fits.
      /// </summary>
      public int IdContaDebito {
        get {
          return _IdContaDebito;
        }
        set {
          if (_IdContaDebito == value) {
            return;
          }
          _IdContaDebito = value;
          OnPropertyChanged("IdContaDebito");
        }
      }

      public int CodigoReduzidoDaContaDebito {
        get {
          return _CodigoReduzidoDaContaDebito;
        }
        set {
          if (_CodigoReduzidoDaContaDebito == value) {
            return;
          }
          _CodigoReduzidoDaContaDebito = value;
          OnPropertyChanged("CodigoReduzidoDaContaDebito");
        }
      }

      public string NomeDaContaDebito {
        get {
          return _NomeDaContaDebito;
        }
        set {
          if (_NomeDaContaDebito == value) {
            return;
          }
          _NomeDaContaDebito = value;
          OnPropertyChanged("NomeDaContaDebito");
        }
      }

      /// <summary>
      /// Matched against CREDITO lines, independently of IdContaDebito.
      /// </summary>
      public int IdContaCredito {
        get {
          return _IdContaCredito;
        }
        set {
          if (_IdContaCredito == value) {
            return;
          }
          _IdContaCredito = value;
          OnPropertyChanged("IdContaCredito");
        }
      }

      public int CodigoReduzidoDaContaCredito {
        get {
          return _CodigoReduzidoDaContaCredito;
        }
        set {
          if (_CodigoReduzidoDaContaCredito == value) {
            return;
          }
          _CodigoReduzidoDaContaCredito = value;
          OnPropertyChanged("CodigoReduzidoDaContaCredito");
        }
      }

      public string NomeDaContaCredito {
        get {
          return _NomeDaContaCredito;
        }
        set {
          if (_NomeDaContaCredito == value) {
            return;
          }
          _NomeDaContaCredito = value;
          OnPropertyChanged("NomeDaContaCredito");
        }
      }
			#endregion
    }

    #endregion
  }
}

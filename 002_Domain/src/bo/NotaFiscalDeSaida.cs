/*
 * Holds a fiscal note being issued, with its product rows, installments and packing volumes, as
 * data-contract objects that raise PropertyChanged for data binding. The note keeps its rows and
 * installments in BindingLists and listens to their ListChanged events. Editing a product row
 * rebuilds a synthetic TOTAL row kept last in Itens and copies its sums into the note's own
 * totals. Editing an installment refreshes the installment sums. Valida collects the messages from
 * the note, each row and each installment and throws them as one exception. VinculaPesagem copies
 * a weighing ticket into the note, its single volume and its single product row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Domain.bo;
using Domain.proxy;
using Domain.vo;
using RENRAVO.Infra.TypeExtension;

namespace Domain.bo
{
  /// <summary>
  /// Contract and member names are short codes, so the serialized form depends on these Name values
  /// and not on the C# names: renaming a property keeps the wire format, but changing a Name value
  /// breaks it. DataContractSerializer creates instances without running the constructor and fills
  /// data members through their setters, so the list setters also attach their handlers on
  /// deserialization.
  /// </summary>
  [DataContract(Name = "DC082")]
  public class NotaFiscalDeSaida : INotifyPropertyChanged {
    /// <summary>
    /// Product rows. Once Total has been read, the last entry is the synthetic TOTAL row, whose
    /// amounts are sums of the other rows.
    /// </summary>
    private BindingList<Item> itens;
    private BindingList<Duplicata> duplicatas;
    private decimal valorTotalDosProdutos;
 private DateTime dataDeEmissao;
 private DateTime dataDeSaida;
 private DateTime? dataDaConfirmacaoDeEntrega;
    private int id;
    private byte[] timeStamp;
    private string numeroNotaFiscal;
    private string serieNotaFiscal;
    private int idEmpresa;
    private int? idInscricaoEstadual;
    private int idCliente;
    private decimal valorAcrescimosEDescontos;
    private decimal valorLiquido;
    private string chaveDeAcesso;
    private string naturezaDaOperacao;
    private string nomeDaEmpresa;
    private string nomeDoCliente;
    private int? idContaContabilDoCliente;
    private string cnpjCpfDaEmpresa;
    private string cnpjCpfDoCliente;
    private string observacoes;
    private bool isTotal;
    private decimal valorTotalDasDuplicatas;
    private decimal valorRecebido;
    private int? idAnoAgricola;
    private string nomeDoAnoAgricola;
    private int? idFatura;
    private string numeroENomeDaInscricaoEstadual;
    private int? idPesagem;
    private string prefixoDaBalanca;
    private int? numeroDoTicketDePesagem;
    private DateTime? dataEHoraDaPesagem;
    private string primeiraPlacaDoVeiculo;
    private TipoDeNotaFiscalDeSaida tipo;
    private BindingList<Volume> volumes;

  /// <summary>
  /// Each setter below follows the same pattern: it returns early when the value is unchanged,
  /// stores the value, then raises PropertyChanged with the property name, so bound views refresh
  /// only on real changes.
  /// </summary>
  [DataMember(Name = "A")]
  public int Id { get { return id; }
 set { if(id == value) return;
  id = value;
  OnPropertyChanged("Id"); } }
  [DataMember(Name = "B", EmitDefaultValue = false)]
  public byte[] TimeStamp { get { return timeStamp; }
 set {
  timeStamp = value; OnPropertyChanged("TimeStamp"); } }
  [DataMember(Name = "C")]
  public DateTime DataDeEmissao { get { return dataDeEmissao; }
 // DateTime.Equals compares ticks only, so a value with the same ticks but a different Kind
 // returns early. Otherwise the value is stored with its Kind relabelled as Utc, and the clock
 // time is not converted.
 set { if(DateTime.Equals(dataDeEmissao, value)) return;
  dataDeEmissao = DateTime.SpecifyKind(value, DateTimeKind.Utc);
  OnPropertyChanged("DataDeEmissao"); } }
  [DataMember(Name = "D")]
  public DateTime DataDeSaida { get { return dataDeSaida; }
 // Same rule as DataDeEmissao: equal ticks return early, and any new value is marked Utc without
 // conversion.
 set { if(DateTime.Equals(dataDeSaida, value)) return;
  dataDeSaida = DateTime.SpecifyKind(value, DateTimeKind.Utc);
  OnPropertyChanged("DataDeSaida"); } }
  [DataMember(Name = "E")]
  public string NumeroNotaFiscal { get { return numeroNotaFiscal; }
 set { if(string.Equals(numeroNotaFiscal, value, StringComparison.Ordinal)) return;
  numeroNotaFiscal = value;
  OnPropertyChanged("NumeroNotaFiscal"); } }
  [DataMember(Name = "F")]
  public string SerieNotaFiscal { get { return serieNotaFiscal; }
 set { if(string.Equals(serieNotaFiscal, value, StringComparison.Ordinal)) return;
  serieNotaFiscal = value;
  OnPropertyChanged("SerieNotaFiscal"); } }
  [DataMember(Name = "G")]
  public int IdEmpresa { get { return idEmpresa; }
 set { if(idEmpresa == value) return;
  idEmpresa = value;
  OnPropertyChanged("IdEmpresa"); } }
  [DataMember(Name = "H", EmitDefaultValue = false)]
  public int? IdInscricaoEstadual { get { return idInscricaoEstadual; }
 set { if(Nullable.Equals(idInscricaoEstadual, value)) return;
  idInscricaoEstadual = value;
  OnPropertyChanged("IdInscricaoEstadual"); } }
  [DataMember(Name = "I")]
  public int IdCliente { get { return idCliente; }
 set { if(idCliente == value) return;
  idCliente = value;
  OnPropertyChanged("IdCliente"); } }
  [DataMember(Name = "J")]
  public decimal ValorTotalDosProdutos { get { return valorTotalDosProdutos; }
 set {
  if(value == valorTotalDosProdutos) return;
  valorTotalDosProdutos = value;
  OnPropertyChanged("ValorTotalDosProdutos");
 } }
  [DataMember(Name = "K")]
  public decimal ValorAcrescimosEDescontos { get { return valorAcrescimosEDescontos; }
 set { if(Decimal.Equals(valorAcrescimosEDescontos, value)) return;
  valorAcrescimosEDescontos = value;
  OnPropertyChanged("ValorAcrescimosEDescontos"); } }
  [DataMember(Name = "L")]
  public decimal ValorLiquido { get { return valorLiquido; }
 set { if(Decimal.Equals(valorLiquido, value)) return;
  valorLiquido = value;
  OnPropertyChanged("ValorLiquido"); } }
  [DataMember(Name = "M")]
  public string ChaveDeAcesso { get { return chaveDeAcesso; }
 set { if(string.Equals(chaveDeAcesso, value, StringComparison.Ordinal)) return;
  chaveDeAcesso = value;
  // Also raises ChaveDeAcessoFormatada, because that property has no field of its own and is
  // computed from this one.
  OnPropertyChanged("ChaveDeAcessoFormatada");
 OnPropertyChanged("ChaveDeAcesso"); } }
  [DataMember(Name = "N")]
  public string NaturezaDaOperacao { get { return naturezaDaOperacao; }
 set { if(string.Equals(naturezaDaOperacao, value, StringComparison.Ordinal)) return;
  naturezaDaOperacao = value;
  OnPropertyChanged("NaturezaDaOperacao"); } }
  [DataMember(Name = "O")]
  public string NomeDaEmpresa { get { return nomeDaEmpresa; }
 set { if(string.Equals(nomeDaEmpresa, value, StringComparison.Ordinal)) return;
  nomeDaEmpresa = value;
  OnPropertyChanged("NomeDaEmpresa"); } }
  [DataMember(Name = "P")]
  public string NomeDoCliente { get { return nomeDoCliente; }
 set { if(string.Equals(nomeDoCliente, value, StringComparison.Ordinal)) return;
  nomeDoCliente = value;
  OnPropertyChanged("NomeDoCliente"); } }
  [DataMember(Name = "Q", EmitDefaultValue = false)]
  public int? IdContaContabilDoCliente { get { return idContaContabilDoCliente; }
 set { if(Nullable.Equals(idContaContabilDoCliente, value)) return;
  idContaContabilDoCliente = value;
  OnPropertyChanged("IdContaContabilDoCliente"); } }
  [DataMember(Name = "R")]
  public string CnpjCpfDaEmpresa { get { return cnpjCpfDaEmpresa; }
 set { if(string.Equals(cnpjCpfDaEmpresa, value, StringComparison.Ordinal)) return;
  cnpjCpfDaEmpresa = value;
  OnPropertyChanged("CnpjCpfDaEmpresa"); } }
  [DataMember(Name = "S")]
  public string CnpjCpfDoCliente { get { return cnpjCpfDoCliente; }
 set { if(string.Equals(cnpjCpfDoCliente, value, StringComparison.Ordinal)) return;
  cnpjCpfDoCliente = value;
  OnPropertyChanged("CnpjCpfDoCliente"); } }
  [DataMember(Name = "T", EmitDefaultValue = false)]
  public string Observacoes { get { return observacoes; }
 set { if(string.Equals(observacoes, value, StringComparison.Ordinal)) return;
  observacoes = value;
  OnPropertyChanged("Observacoes"); } }
  [DataMember(Name = "U")]
  public bool IsTotal { get { return isTotal; }
 set { if(isTotal == value) return;
  isTotal = value;
  OnPropertyChanged("IsTotal"); } }
  [DataMember(Name = "V")]
  public decimal ValorTotalDasDuplicatas { get { return valorTotalDasDuplicatas; }
 set { if(Decimal.Equals(valorTotalDasDuplicatas, value)) return;
  valorTotalDasDuplicatas = value;
  OnPropertyChanged("ValorTotalDasDuplicatas"); } }
  [DataMember(Name = "X")]
  public decimal ValorRecebido { get { return valorRecebido; }
 set { if(Decimal.Equals(valorRecebido, value)) return;
  valorRecebido = value;
  OnPropertyChanged("ValorRecebido"); } }
  [DataMember(Name = "W", EmitDefaultValue = false)]
  public int? IdAnoAgricola { get { return idAnoAgricola; }
 set { if(Nullable.Equals(idAnoAgricola, value)) return;
  idAnoAgricola = value;
  OnPropertyChanged("IdAnoAgricola"); } }
  [DataMember(Name = "Y")]
  public string NomeDoAnoAgricola { get { return nomeDoAnoAgricola; }
 set { if(string.Equals(nomeDoAnoAgricola, value, StringComparison.Ordinal)) return;
  nomeDoAnoAgricola = value;
  OnPropertyChanged("NomeDoAnoAgricola"); } }
  [DataMember(Name = "Z", EmitDefaultValue = false)]
  public int? IdFatura { get { return idFatura; }
 set { if(Nullable.Equals(idFatura, value)) return;
  idFatura = value;
  OnPropertyChanged("IdFatura"); } }
  [DataMember(Name = "a", EmitDefaultValue = false)]
  public DateTime? DataDaConfirmacaoDeEntrega { get { return dataDaConfirmacaoDeEntrega; }
 set {
  if(Nullable.Equals(dataDaConfirmacaoDeEntrega, value)) return;
  // Null stays null. A present value is relabelled Utc through SpecifyKind, whereas
  // DataEHoraDaPesagem is stored exactly as given.
  dataDaConfirmacaoDeEntrega = (value == null) ? null : (DateTime?)DateTime.SpecifyKind(value.Value, DateTimeKind.Utc);
  OnPropertyChanged("DataDaConfirmacaoDeEntrega");
 } }
  [DataMember(Name = "b")]
  public string NumeroENomeDaInscricaoEstadual { get { return numeroENomeDaInscricaoEstadual; }
 set { if(string.Equals(numeroENomeDaInscricaoEstadual, value, StringComparison.Ordinal)) return;
  numeroENomeDaInscricaoEstadual = value;
  OnPropertyChanged("NumeroENomeDaInscricaoEstadual"); } }
  [DataMember(Name = "c", EmitDefaultValue = false)]
  public int? IdPesagem { get { return idPesagem; }
 set { if(Nullable.Equals(idPesagem, value)) return;
  idPesagem = value;
  OnPropertyChanged("IdPesagem"); } }
  [DataMember(Name = "d", EmitDefaultValue = false)]
  public string PrefixoDaBalanca { get { return prefixoDaBalanca; }
 set { if(string.Equals(prefixoDaBalanca, value, StringComparison.Ordinal)) return;
  prefixoDaBalanca = value;
  // Each of the four weighing fields also raises DescricaoDaPesagem, because that text is built
  // from all four.
  OnPropertyChanged("DescricaoDaPesagem");
 OnPropertyChanged("PrefixoDaBalanca"); } }
  [DataMember(Name = "e", EmitDefaultValue = false)]
  public int? NumeroDoTicketDePesagem { get { return numeroDoTicketDePesagem; }
 set { if(Nullable.Equals(numeroDoTicketDePesagem, value)) return;
  numeroDoTicketDePesagem = value;
  OnPropertyChanged("DescricaoDaPesagem");
 OnPropertyChanged("NumeroDoTicketDePesagem"); } }
  [DataMember(Name = "f", EmitDefaultValue = false)]
  public DateTime? DataEHoraDaPesagem { get { return dataEHoraDaPesagem; }
 set { if(Nullable.Equals(dataEHoraDaPesagem, value)) return;
  dataEHoraDaPesagem = value;
  OnPropertyChanged("DescricaoDaPesagem");
 OnPropertyChanged("DataEHoraDaPesagem"); } }
  [DataMember(Name = "g", EmitDefaultValue = false)]
  public string PrimeiraPlacaDoVeiculo { get { return primeiraPlacaDoVeiculo; }
 set { if(string.Equals(primeiraPlacaDoVeiculo, value, StringComparison.Ordinal)) return;
  primeiraPlacaDoVeiculo = value;
  OnPropertyChanged("DescricaoDaPesagem");
 OnPropertyChanged("PrimeiraPlacaDoVeiculo"); } }
    [DataMember(Name = "h")]
    public TipoDeNotaFiscalDeSaida Tipo { get { return tipo; }
 set {
 if(tipo == value) return;
 tipo = value; OnPropertyChanged("Tipo"); } }
    [DataMember(Name = "i")]
    public BindingList<Item> Itens { get { return itens; }
 set {
 // Besides its own name, the setter raises the three properties computed from the list, so
 // bindings re-read them. Replacing the list does not recompute the note totals by itself.
 if(itens == value) return;
 itens = value;
  OnPropertyChanged("ValorLiquidoConfirmado");
  OnPropertyChanged("NumeroDeItensSemConfirmacao");
  OnPropertyChanged("Total");
  OnPropertyChanged("Itens");
  // Attaching the handler after the early return means that assigning the same list again does not
  // subscribe a second time.
  itens.ListChanged += itens_ListChanged;
 } }
    [DataMember(Name = "j")]
    public BindingList<Duplicata> Duplicatas { get { return duplicatas; }
 set {
 // Assigning the list subscribes duplicatas_ListChanged but does not recompute the sums. They
 // update on the next add, edit or removal.
 if(duplicatas == value) return;
 duplicatas = value;
  OnPropertyChanged("Duplicatas");
  duplicatas.ListChanged += duplicatas_ListChanged;
 } }
    [DataMember(Name = "k")]
    public BindingList<Volume> Volumes { get { return volumes; }
 set {
 // No ListChanged handler is attached here, so volume edits change no note totals.
 if(volumes == value) return;
 volumes = value;
  OnPropertyChanged("Volumes");
 } }
    public string ChaveDeAcessoFormatada {
      // A null or empty key gives an empty string. Otherwise the key is passed to the Formatted
      // extension with a mask of eleven space-separated groups of four positions, 44 positions in
      // all.
      get { return string.IsNullOrEmpty(ChaveDeAcesso) ? string.Empty : ChaveDeAcesso.Formatted("#### #### #### #### #### #### #### #### #### #### ####"); }
    }
    public decimal ValorLiquidoConfirmado {
      // Sums the confirmed net values of product rows that have one, skipping the TOTAL row and
      // unconfirmed rows. With no such rows, Sum returns 0. Example: confirmed 100 and 50 plus one
      // unconfirmed row gives 150.
      get { return Itens.Where(i => !i.IsTotal && i.ValorLiquidoConfirmado != null).Select(i => i.ValorLiquidoConfirmado).Sum(i => i.Value);}
    }
    public int NumeroDeItensSemConfirmacao {
      // Counts the product rows still missing a confirmed net value. The TOTAL row is excluded by
      // its IsTotal flag.
      get { return Itens.Where(i => !i.IsTotal && i.ValorLiquidoConfirmado == null).Count(); }
    }
    public string DescricaoDaPesagem {
      get {
        // Stays empty unless all four weighing fields are set. An empty PrefixoDaBalanca string
        // passes this null test.
        if(PrefixoDaBalanca == null || !NumeroDoTicketDePesagem.HasValue || !DataEHoraDaPesagem.HasValue || PrimeiraPlacaDoVeiculo == null)
          return string.Empty;

        // The ticket is padded to at least three digits, so 7 gives "007" and 1234 stays "1234".
        // In the custom date format, '/' and ':' are replaced by the current culture's separators.
        return string.Format("{0}/{1} - {2} - {3}", PrefixoDaBalanca, NumeroDoTicketDePesagem.Value.ToString("000"), DataEHoraDaPesagem.Value.ToString("dd/MM/yyyy HH:mm"), PrimeiraPlacaDoVeiculo);
      }
    }

    /// <summary>
    /// Reading Total has a side effect. If the list is empty or its last row is not a total, a new
    /// TOTAL row is appended, so after any read the last row is a total. Because IsTotal is set in
    /// the initializer before Add, itens_ListChanged ignores the resulting ItemAdded. If a TOTAL
    /// row is moved away from the end, another one is appended on the next read.
    /// </summary>
    public Item Total {
      get {
        if(!Itens.Any() || !Itens.Last().IsTotal)
          Itens.Add(new Item {IsTotal = true, Especificacoes = "TOTAL"});
        return Itens.Last();
      }
    }

    /// <summary>
    /// Assigning through the setters rather than the fields is what attaches the ListChanged
    /// handlers. No TOTAL row exists until Total is first read.
    /// </summary>
    public NotaFiscalDeSaida() {
      Itens = new BindingList<Item>();
      Duplicatas = new BindingList<Duplicata>();
      Volumes = new BindingList<Volume>();
    }

    /// <summary>
    /// Gathers note-level, row and installment messages into one text and throws a single Exception
    /// holding all of them. It returns normally when every check passes. vertical switches between
    /// the agricultural checks and the account checks further down, and is also passed to each
    /// row's Valida.
    /// </summary>
    public void Valida(string vertical) {
      var sb = new StringBuilder();
      // This check runs first. A non-numeric number makes Convert.ToInt64 throw its own
      // FormatException, and a number too long for a long throws OverflowException, before any
      // message is collected. "000" parses to 0 and is reported as invalid.
      if(string.IsNullOrEmpty(NumeroNotaFiscal) || Convert.ToInt64(NumeroNotaFiscal) == 0)
        sb.AppendLine("Número de nota inválido!");

      // A series that is only whitespace counts as missing, just like null.
      if(SerieNotaFiscal == null || SerieNotaFiscal.Trim().Length == 0)
        sb.AppendLine("Série inválida!");

      if(NaturezaDaOperacao == null || NaturezaDaOperacao.Trim().Length == 0)
        sb.AppendLine("Natureza da operação não informada");

      // Only the date of DataDeEmissao is compared with today. Kind plays no part in the comparison.
      if(DataDeEmissao.Date > DateTime.Today)
        sb.AppendLine("Data de emissão está no futuro!");

      // Zero means unset here, because these int properties default to 0.
      if(IdEmpresa == 0)
        sb.AppendLine("Emitente não informado!");

      if(IdCliente == 0)
        sb.AppendLine("Destinatário não informado!");

      // Only exactly zero is rejected at note level. Each row's Valida separately rejects net
      // values of zero or below.
      if(ValorLiquido == 0)
        sb.AppendLine("Valor líquido inválido (deve ser maior que zero)!");

      // Row numbers in messages are 1-based positions in Itens. The TOTAL row is skipped, and
      // because it sits last, the numbering of product rows is unaffected. Each row's exception is
      // caught so that every row is checked and reported.
      for(var i = 0; i < Itens.Count; i++) {
        var it = Itens[i];
        if(it.IsTotal)
          continue;

        try {
          it.Valida(vertical, Tipo);
        }
        catch(Exception e) {
          var message = string.Format("Item {0} inválido:", i + 1);
          sb.AppendLine(message);
          sb.AppendLine(e.Message);
        }
      }

      // Installments are numbered the same 1-based way. Each failure adds a header line followed
      // by the installment's own messages.
      for(var i = 0; i < Duplicatas.Count; i++) {
        var d = Duplicatas[i];
        try {
          d.Valida();
        }
        catch(Exception e) {
          var message = string.Format("Parcela {0} inválida:", i + 1);
          sb.AppendLine(message);
          sb.AppendLine(e.Message);
        }

      }

      // The vertical is matched by exact, case-sensitive string equality. In the agricultural
      // vertical, an agricultural year and a nonzero state registration are required.
      if(vertical == "Agrícola") {
        if(!IdAnoAgricola.HasValue)
          sb.AppendLine("Ano agrícola não informado!");
        if(!IdInscricaoEstadual.HasValue || IdInscricaoEstadual.Value == 0)
          sb.AppendLine("Inscrição estadual não informada!");
      }
      else {
        // Outside the agricultural vertical, missing revenue accounts or business units are
        // collected separately and thrown at once. In that case the exception omits the messages
        // gathered in sb so far, and the installment-total check below does not run. Rows are
        // numbered from 1 in list order, excluding the TOTAL row.
        var itens = Itens.Where(item => !item.IsTotal).ToList();
        var sberro = new StringBuilder();
        var i = 1;
        foreach(var item in itens) {
          if(item.IdContaDeReceita == null)
            sberro.AppendLine(string.Format("Conta contábil do item {0} não informada!", i));
          if(item.IdUnidadeDeNegocio == null)
            sberro.AppendLine(string.Format("Unidade de negócio do item {0} não informada!", i));
          i++;
        }
        if(sberro.Length > 0)
          throw new Exception(sberro.ToString());
      }
      // For fatura notes, a nonzero installment total must equal the net value. A zero total skips
      // the check. Example: net 100 with installments of 60 and 30 gives a total of 90 and adds
      // this message.
      if(Tipo == TipoDeNotaFiscalDeSaida.NotaFiscalFatura && ValorTotalDasDuplicatas != ValorLiquido && ValorTotalDasDuplicatas != 0)
        sb.AppendLine("Valor das parcelas difere do valor líquido da nota!");

      if(sb.Length > 0)
        throw new Exception(sb.ToString());
    }

    /// <summary>
    /// Sets every installment's business unit to the given unit's IdUnidadeMae, not its own id, and
    /// null clears them all. Each change raises ItemChanged and so recomputes the installment sums,
    /// which do not depend on this field.
    /// </summary>
    public void VinculaDuplicatasAUnidadeDeNegocio(UnidadeDeNegocioBO unidadeDeNegocio) {
      foreach(var d in Duplicatas) {
        d.IdUnidadeDeNegocio = unidadeDeNegocio == null ? (int?)null : unidadeDeNegocio.IdUnidadeMae;
      }
    }

    /// <summary>
    /// Works in three stages: the weighing description fields, then the single volume, then the
    /// single product row. A null weighing clears the description fields and returns. IdPesagem
    /// itself is not assigned here and is only cleared on a product mismatch.
    /// </summary>
    public void VinculaPesagem(PesagemProxy pesagem) {
      if(pesagem == null) {
        // Clearing sets an empty prefix rather than null. DescricaoDaPesagem is empty either way,
        // because the other three fields become null.
        PrefixoDaBalanca = string.Empty;
        NumeroDoTicketDePesagem = null;
        DataEHoraDaPesagem = null;
        PrimeiraPlacaDoVeiculo = null;
        return;
      }

      PrefixoDaBalanca             = pesagem.PrefixoDaBalanca;
      NumeroDoTicketDePesagem = pesagem.NumeroDoTicket;
      DataEHoraDaPesagem      = pesagem.DataEHoraDaEmissaoDoTicket;
      PrimeiraPlacaDoVeiculo       = pesagem.PrimeiraPlaca;

      // The volume is filled only when there is at most one, and it is created if none exists.
      // With two or more volumes, none is touched. The volume becomes one unit of kind "Kg", with
      // gross weight from PesoNaSaida and net weight from PesoLiquido, and nulls pass through as
      // nulls.
      if(Volumes != null && Volumes.Count <= 1) {
        if(!Volumes.Any())
          Volumes.Add(new Volume());

        var volume = Volumes[0];
        volume.Especie        = "Kg";
        volume.Quantidade     = 1;
        volume.PesoBruto      = pesagem.PesoNaSaida == null ? (decimal?)null : pesagem.PesoNaSaida.Value;
        volume.PesoLiquido    = pesagem.PesoLiquido == null ? (decimal?)null : pesagem.PesoLiquido.Value;
      }

      // The product row is updated only when Itens holds exactly two rows. With the TOTAL row kept
      // last, that leaves one product at index 0. In any other case, the weighing fields and
      // volume stay set and the method ends here.
      if(Itens.Count != 2)
        return;

      var item = Itens[0];
      // When both the row and the weighing name a stock item and the two differ, the weighing link
      // is cleared and an exception is thrown. The volume updated above keeps the weighing's
      // weights.
      if(item.IdItem != null && pesagem.IdItemDeEstoque != null && item.IdItem != pesagem.IdItemDeEstoque) {
        IdPesagem = null;
        PrefixoDaBalanca = null;
        NumeroDoTicketDePesagem = null;
        DataEHoraDaPesagem      = null;
        PrimeiraPlacaDoVeiculo  = null;
        throw new Exception("O produto informado na pesagem é diferente do produto informado na nota!");
      }

      // A row with no stock item takes the weighing's item, unit and name. A missing unit of
      // measure becomes 0 for both unit fields.
      if(item.IdItem == null && pesagem.IdItemDeEstoque != null) {
        item.IdItem                           = pesagem.IdItemDeEstoque;
        item.NomeDoItemDeEstoque              = pesagem.NomeDoItemDeEstoque;
        item.IdUnidadeDeMedida                = pesagem.IdUnidadeDeMedida == null ? 0 : pesagem.IdUnidadeDeMedida.Value;
        item.IdUnidadeDeMedidaParaArmazenagem = pesagem.IdUnidadeDeMedida == null ? 0 : pesagem.IdUnidadeDeMedida.Value;
        item.AbreviaturaDaUnidadeDeMedida     = pesagem.AbreviaturaDaUnidadeDeMedida;
        item.Especificacoes                   = pesagem.NomeDoItemDeEstoque;
      }

      // PesoLiquido must have a value at this point, because .Value on a null throws
      // InvalidOperationException. Calcula then recomputes the row, and the ItemChanged events it
      // causes recompute the note totals.
      item.Quantidade = pesagem.PesoLiquido.Value;
      item.Calcula();
    }

    /// <summary>
    /// Rebuilds the TOTAL row as the sum of each amount over the product rows, then copies its
    /// gross, adjustment and net values into the note. List events are turned off first, so the
    /// Total reads, which may append the row, and the many setter calls on it do not re-enter
    /// itens_ListChanged. ResetBindings then sends one Reset, which the handler ignores. Example:
    /// rows with net 100 and 50 give the TOTAL row and ValorLiquido 150.
    /// </summary>
    private void calculaTotaisDosItens() {
      Itens.RaiseListChangedEvents = false;
      Total.ValorDesconto             = Itens.Where(i => !i.IsTotal).Select(i => i.ValorDesconto).Sum();
      Total.ValorFrete                = Itens.Where(i => !i.IsTotal).Select(i => i.ValorFrete).Sum();
      Total.ValorIcms                 = Itens.Where(i => !i.IsTotal).Select(i => i.ValorIcms).Sum();
      Total.ValorIcmsSt               = Itens.Where(i => !i.IsTotal).Select(i => i.ValorIcmsSt).Sum();
      Total.ValorIpi                  = Itens.Where(i => !i.IsTotal).Select(i => i.ValorIpi).Sum();
      Total.ValorPis                  = Itens.Where(i => !i.IsTotal).Select(i => i.ValorPis).Sum();
      Total.ValorPisSt                = Itens.Where(i => !i.IsTotal).Select(i => i.ValorPisSt).Sum();
      Total.ValorCofins               = Itens.Where(i => !i.IsTotal).Select(i => i.ValorCofins).Sum();
      Total.ValorCofinsSt             = Itens.Where(i => !i.IsTotal).Select(i => i.ValorCofinsSt).Sum();
      Total.ValorOutrasDespesas       = Itens.Where(i => !i.IsTotal).Select(i => i.ValorOutrasDespesas).Sum();
      Total.ValorSeguro               = Itens.Where(i => !i.IsTotal).Select(i => i.ValorSeguro).Sum();
      Total.ValorTotal                = Itens.Where(i => !i.IsTotal).Select(i => i.ValorTotal).Sum();
      Total.ValorAcrescimosEDescontos = Itens.Where(i => !i.IsTotal).Select(i => i.ValorAcrescimosEDescontos).Sum();
      Total.ValorLiquido              = Itens.Where(i => !i.IsTotal).Select(i => i.ValorLiquido).Sum();
      ValorTotalDosProdutos           = Total.ValorTotal;
      ValorAcrescimosEDescontos       = Total.ValorAcrescimosEDescontos;
      ValorLiquido                    = Total.ValorLiquido;
      Itens.RaiseListChangedEvents    = true;
      Itens.ResetBindings();
    }

    private void calculaTotaisDasDuplicatas() {
      // Sums Valor and ValorRecebido over all installments, reading the field directly. An empty
      // list gives 0 for both.
      ValorTotalDasDuplicatas = duplicatas.Select(d => d.Valor).Sum();
      ValorRecebido = duplicatas.Select(d => d.ValorRecebido).Sum();
    }

    /// <summary>
    /// A removal always recomputes, because the removed row can no longer be inspected. Adds and
    /// edits recompute only when the affected row is a product row, so appending or changing the
    /// TOTAL row triggers nothing. Reset, ItemMoved and other change types are ignored. ItemChanged
    /// arrives because Item raises PropertyChanged.
    /// </summary>
    private void itens_ListChanged(object sender, ListChangedEventArgs e) {
      if(e.ListChangedType == ListChangedType.ItemDeleted)
        calculaTotaisDosItens();
      else if((e.ListChangedType == ListChangedType.ItemAdded || e.ListChangedType == ListChangedType.ItemChanged) && !Itens[e.NewIndex].IsTotal)
        calculaTotaisDosItens();
    }

    /// <summary>
    /// Any add, edit or removal of an installment refreshes the sums. Duplicata's PropertyChanged
    /// is what turns a field edit into ItemChanged.
    /// </summary>
    private void duplicatas_ListChanged(object sender, ListChangedEventArgs e) {
      if(e.ListChangedType == ListChangedType.ItemAdded || e.ListChangedType == ListChangedType.ItemChanged || e.ListChangedType == ListChangedType.ItemDeleted)
        calculaTotaisDasDuplicatas();
    }

    #region INotifyPropertyChanged Members
    public event PropertyChangedEventHandler PropertyChanged;
    /// <summary>
    /// Raises PropertyChanged with the given name and does nothing when no handler is attached. The
    /// method is virtual, so derived classes can change how notices are raised.
    /// </summary>
    public virtual void OnPropertyChanged(string propertyName) {
      if(PropertyChanged != null)
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }
    #endregion

    [DataContract(Name = "DC083")]
    public class Item : INotifyPropertyChanged {
      private int id;
      private byte[] timeStamp;
      private int idNota;
      private string especificacoes;
      private string codigoDoItem;
      private int? idItem;
      private bool controlarEstoquePorLote;
      private string numeroDoLote;
      private int? idUnidadeDeMedida;
      private int? idLocalDeArmazenagem;
      private int? idContaDeEstoque;
      private int? idContaDeReceita;
      private int? idUnidadeDeNegocio;
      private int? idCultura;
      private int? idContratoDeVendaDeGraos;
      private decimal quantidade;
      private decimal valorUnitario;
      private decimal valorTotal;
      private decimal valorDesconto;
      private decimal valorIcms;
      private decimal valorIcmsSt;
      private decimal valorIpi;
      private decimal valorPis;
      private decimal valorPisSt;
      private decimal valorCofins;
      private decimal valorCofinsSt;
      private decimal valorFrete;
      private decimal valorSeguro;
      private decimal valorOutrasDespesas;
      private decimal valorAcrescimosEDescontos;
      private decimal valorLiquido;
      private decimal? quantidadeConfirmada;
      private decimal? valorUnitarioConfirmado;
      private decimal? valorLiquidoConfirmado;
      private int? cfopSaida;
      private string abreviaturaDaUnidadeDeMedida;
      private int idUnidadeDeMedidaParaArmazenagem;
      private string nomeDoLocalDeArmazenagem;
      private string nomeDoItemDeEstoque;
      private string nomeDaContaDeReceita;
      private string nomeDaUnidadeDeNegocio;
      private string descricaoDoContratoDeVendaDeGraos;
      private bool isTotal;
      private int idEmpresa;
      private DateTime dataDeEmissao;
      /// <summary>
      /// Marked [IgnoreDataMember], so it is neither serialized nor copied by Copia.
      /// </summary>
      private MovimentoDeEstoqueBO baixaDeEstoque;

      [DataMember(Name = "A")]
      public int Id { get { return id; }
 set { if(id == value) return;
  id = value;
  OnPropertyChanged("Id"); } }
      [DataMember(Name = "B")]
      public byte[] TimeStamp { get { return timeStamp; }
 set {
  timeStamp = value; OnPropertyChanged("TimeStamp"); } }
      [DataMember(Name = "C")]
      public int IdNota { get { return idNota; }
 set { if(idNota == value) return;
  idNota = value;
  OnPropertyChanged("IdNota"); } }
      [DataMember(Name = "D")]
      public string Especificacoes { get { return especificacoes; }
 set { if(string.Equals(especificacoes, value, StringComparison.Ordinal)) return;
  especificacoes = value;
  OnPropertyChanged("Especificacoes"); } }
      [DataMember(Name = "E")]
      public string CodigoDoItem { get { return codigoDoItem; }
 set { if(string.Equals(codigoDoItem, value, StringComparison.Ordinal)) return;
  codigoDoItem = value;
  OnPropertyChanged("CodigoDoItem"); } }
      [DataMember(Name = "F", EmitDefaultValue = false)]
      public int? IdItem { get { return idItem; }
 set { if(Nullable.Equals(idItem, value)) return;
  idItem = value;
  OnPropertyChanged("IdItem"); } }
      [DataMember(Name = "G")]
      public bool ControlarEstoquePorLote { get { return controlarEstoquePorLote; }
 set { if(controlarEstoquePorLote == value) return;
  controlarEstoquePorLote = value;
  OnPropertyChanged("ControlarEstoquePorLote"); } }
      [DataMember(Name = "H", EmitDefaultValue = false)]
      public string NumeroDoLote { get { return numeroDoLote; }
 set { if(string.Equals(numeroDoLote, value, StringComparison.Ordinal)) return;
  numeroDoLote = value;
  OnPropertyChanged("NumeroDoLote"); } }
      [DataMember(Name = "I", EmitDefaultValue = false)]
      public int? IdUnidadeDeMedida { get { return idUnidadeDeMedida; }
 set { if(Nullable.Equals(idUnidadeDeMedida, value)) return;
  idUnidadeDeMedida = value;
  OnPropertyChanged("IdUnidadeDeMedida"); } }
      [DataMember(Name = "J", EmitDefaultValue = false)]
      public int? IdLocalDeArmazenagem { get { return idLocalDeArmazenagem; }
 set { if(Nullable.Equals(idLocalDeArmazenagem, value)) return;
  idLocalDeArmazenagem = value;
  OnPropertyChanged("IdLocalDeArmazenagem"); } }
      [DataMember(Name = "K", EmitDefaultValue = false)]
      public int? IdContaDeEstoque { get { return idContaDeEstoque; }
 set { if(Nullable.Equals(idContaDeEstoque, value)) return;
  idContaDeEstoque = value;
  OnPropertyChanged("IdContaDeEstoque"); } }
      [DataMember(Name = "L", EmitDefaultValue = false)]
      public int? IdContaDeReceita { get { return idContaDeReceita; }
 set { if(Nullable.Equals(idContaDeReceita, value)) return;
  idContaDeReceita = value;
  OnPropertyChanged("IdContaDeReceita"); } }
      [DataMember(Name = "M", EmitDefaultValue = false)]
      public int? IdUnidadeDeNegocio { get { return idUnidadeDeNegocio; }
 set { if(Nullable.Equals(idUnidadeDeNegocio, value)) return;
  idUnidadeDeNegocio = value;
  OnPropertyChanged("IdUnidadeDeNegocio"); } }
      [DataMember(Name = "N", EmitDefaultValue = false)]
      public int? IdCultura { get { return idCultura; }
 set { if(Nullable.Equals(idCultura, value)) return;
  idCultura = value;
  OnPropertyChanged("IdCultura"); } }
      [DataMember(Name = "O", EmitDefaultValue = false)]
      public int? IdContratoDeVendaDeGraos { get { return idContratoDeVendaDeGraos; }
 set { if(Nullable.Equals(idContratoDeVendaDeGraos, value)) return;
  idContratoDeVendaDeGraos = value;
  OnPropertyChanged("IdContratoDeVendaDeGraos"); } }
      [DataMember(Name = "P")]
      public decimal Quantidade { get { return quantidade; }
 set { if(Decimal.Equals(quantidade, value)) return;
  quantidade = value;
  OnPropertyChanged("Quantidade"); } }
      [DataMember(Name = "Q")]
      public decimal ValorUnitario { get { return valorUnitario; }
 set { if(Decimal.Equals(valorUnitario, value)) return;
  valorUnitario = value;
  OnPropertyChanged("ValorUnitario"); } }
      [DataMember(Name = "R")]
      public decimal ValorTotal { get { return valorTotal; }
 set { if(Decimal.Equals(valorTotal, value)) return;
  valorTotal = value;
  OnPropertyChanged("ValorTotal"); } }
      [DataMember(Name = "S")]
      public decimal ValorDesconto { get { return valorDesconto; }
 set { if(Decimal.Equals(valorDesconto, value)) return;
  valorDesconto = value;
  OnPropertyChanged("ValorDesconto"); } }
      [DataMember(Name = "T")]
      public decimal ValorIcms { get { return valorIcms; }
 set { if(Decimal.Equals(valorIcms, value)) return;
  valorIcms = value;
  OnPropertyChanged("ValorIcms"); } }
      [DataMember(Name = "U")]
      public decimal ValorIcmsSt { get { return valorIcmsSt; }
 set { if(Decimal.Equals(valorIcmsSt, value)) return;
  valorIcmsSt = value;
  OnPropertyChanged("ValorIcmsSt"); } }
      [DataMember(Name = "V")]
      public decimal ValorIpi { get { return valorIpi; }
 set { if(Decimal.Equals(valorIpi, value)) return;
  valorIpi = value;
  OnPropertyChanged("ValorIpi"); } }
      [DataMember(Name = "W")]
      public decimal ValorPis { get { return valorPis; }
 set { if(Decimal.Equals(valorPis, value)) return;
  valorPis = value;
  OnPropertyChanged("ValorPis"); } }
      [DataMember(Name = "Y")]
      public decimal ValorPisSt { get { return valorPisSt; }
 set { if(Decimal.Equals(valorPisSt, value)) return;
  valorPisSt = value;
  OnPropertyChanged("ValorPisSt"); } }
      [DataMember(Name = "Z")]
      public decimal ValorCofins { get { return valorCofins; }
 set { if(Decimal.Equals(valorCofins, value)) return;
  valorCofins = value;
  OnPropertyChanged("ValorCofins"); } }
      [DataMember(Name = "a")]
      public decimal ValorCofinsSt { get { return valorCofinsSt; }
 set { if(Decimal.Equals(valorCofinsSt, value)) return;
  valorCofinsSt = value;
  OnPropertyChanged("ValorCofinsSt"); } }
      [DataMember(Name = "b")]
      public decimal ValorFrete { get { return valorFrete; }
 set { if(Decimal.Equals(valorFrete, value)) return;
  valorFrete = value;
  OnPropertyChanged("ValorFrete"); } }
      [DataMember(Name = "c")]
      public decimal ValorSeguro { get { return valorSeguro; }
 set { if(Decimal.Equals(valorSeguro, value)) return;
  valorSeguro = value;
  OnPropertyChanged("ValorSeguro"); } }
      [DataMember(Name = "d")]
      public decimal ValorOutrasDespesas { get { return valorOutrasDespesas; }
 set { if(Decimal.Equals(valorOutrasDespesas, value)) return;
  valorOutrasDespesas = value;
  OnPropertyChanged("ValorOutrasDespesas"); } }
      [DataMember(Name = "e")]
      public decimal ValorAcrescimosEDescontos { get { return valorAcrescimosEDescontos; }
 set { if(Decimal.Equals(valorAcrescimosEDescontos, value)) return;
  valorAcrescimosEDescontos = value;
  OnPropertyChanged("ValorAcrescimosEDescontos"); } }
      [DataMember(Name = "f")]
      public decimal ValorLiquido { get { return valorLiquido; }
 set { if(Decimal.Equals(valorLiquido, value)) return;
  valorLiquido = value;
  OnPropertyChanged("ValorLiquido"); } }
      [DataMember(Name = "g", EmitDefaultValue = false)]
      public decimal? QuantidadeConfirmada { get { return quantidadeConfirmada; }
 set { if(Nullable.Equals(quantidadeConfirmada, value)) return;
  quantidadeConfirmada = value;
  OnPropertyChanged("QuantidadeConfirmada"); } }
      [DataMember(Name = "h", EmitDefaultValue = false)]
      public decimal? ValorUnitarioConfirmado { get { return valorUnitarioConfirmado; }
 set { if(Nullable.Equals(valorUnitarioConfirmado, value)) return;
  valorUnitarioConfirmado = value;
  OnPropertyChanged("ValorUnitarioConfirmado"); } }
      [DataMember(Name = "i", EmitDefaultValue = false)]
      public decimal? ValorLiquidoConfirmado { get { return valorLiquidoConfirmado; }
 set { if(Nullable.Equals(valorLiquidoConfirmado, value)) return;
  valorLiquidoConfirmado = value;
  OnPropertyChanged("ValorLiquidoConfirmado"); } }
      [DataMember(Name = "j", EmitDefaultValue = false)]
      public int? CfopSaida { get { return cfopSaida; }
 set { if(Nullable.Equals(cfopSaida, value)) return;
  cfopSaida = value;
  OnPropertyChanged("CfopSaida"); } }
      [DataMember(Name = "k")]
      public string AbreviaturaDaUnidadeDeMedida { get { return abreviaturaDaUnidadeDeMedida; }
 set { if(string.Equals(abreviaturaDaUnidadeDeMedida, value, StringComparison.Ordinal)) return;
  abreviaturaDaUnidadeDeMedida = value;
  OnPropertyChanged("AbreviaturaDaUnidadeDeMedida"); } }
      [DataMember(Name = "l")]
      public int IdUnidadeDeMedidaParaArmazenagem { get { return idUnidadeDeMedidaParaArmazenagem; }
 set { if(idUnidadeDeMedidaParaArmazenagem == value) return;
  idUnidadeDeMedidaParaArmazenagem = value;
  OnPropertyChanged("IdUnidadeDeMedidaParaArmazenagem"); } }
      [DataMember(Name = "m", EmitDefaultValue = false)]
      public string NomeDoLocalDeArmazenagem { get { return nomeDoLocalDeArmazenagem; }
 set { if(string.Equals(nomeDoLocalDeArmazenagem, value, StringComparison.Ordinal)) return;
  nomeDoLocalDeArmazenagem = value;
  OnPropertyChanged("NomeDoLocalDeArmazenagem"); } }
      [DataMember(Name = "n", EmitDefaultValue = false)]
      public string NomeDoItemDeEstoque { get { return nomeDoItemDeEstoque; }
 set { if(string.Equals(nomeDoItemDeEstoque, value, StringComparison.Ordinal)) return;
  nomeDoItemDeEstoque = value;
  OnPropertyChanged("NomeDoItemDeEstoque"); } }
      [DataMember(Name = "o", EmitDefaultValue = false)]
      public string NomeDaContaDeReceita { get { return nomeDaContaDeReceita; }
 set { if(string.Equals(nomeDaContaDeReceita, value, StringComparison.Ordinal)) return;
  nomeDaContaDeReceita = value;
  OnPropertyChanged("NomeDaContaDeReceita"); } }
      [DataMember(Name = "p", EmitDefaultValue = false)]
      public string NomeDaUnidadeDeNegocio { get { return nomeDaUnidadeDeNegocio; }
 set { if(string.Equals(nomeDaUnidadeDeNegocio, value, StringComparison.Ordinal)) return;
  nomeDaUnidadeDeNegocio = value;
  OnPropertyChanged("NomeDaUnidadeDeNegocio"); } }
      [DataMember(Name = "q", EmitDefaultValue = false)]
      public string DescricaoDoContratoDeVendaDeGraos { get { return descricaoDoContratoDeVendaDeGraos; }
 set { if(string.Equals(descricaoDoContratoDeVendaDeGraos, value, StringComparison.Ordinal)) return;
  descricaoDoContratoDeVendaDeGraos = value;
  OnPropertyChanged("DescricaoDoContratoDeVendaDeGraos"); } }
      [DataMember(Name = "r")]
      public bool IsTotal { get { return isTotal; }
 set { if(isTotal == value) return;
  isTotal = value;
  OnPropertyChanged("IsTotal"); } }
      [DataMember(Name = "s")]
      public int IdEmpresa { get { return idEmpresa; }
 set { if(idEmpresa == value) return;
  idEmpresa = value;
  OnPropertyChanged("IdEmpresa"); } }
      [DataMember(Name = "t")]
      public DateTime DataDeEmissao { get { return dataDeEmissao; }
 // Unlike the note's dates, this value is stored with whatever Kind it arrives with.
 set { if(DateTime.Equals(dataDeEmissao, value)) return;
  dataDeEmissao = value;
  OnPropertyChanged("DataDeEmissao"); } }

      [IgnoreDataMember]
      public MovimentoDeEstoqueBO BaixaDeEstoque { get { return baixaDeEstoque; }
 set {
 if(baixaDeEstoque == value) return;
 baixaDeEstoque = value; OnPropertyChanged("BaixaDeEstoque"); } }
 
 /// <summary>
 /// Throws one Exception listing every failed rule, or returns normally when all rules pass.
 /// </summary>
 public void Valida(string vertical, TipoDeNotaFiscalDeSaida tipo) {
        
        var sb = new StringBuilder();
        // A stock item is required when a storage location is set or the vertical is Agrícola. An
        // IdItem of null or 0 counts as missing.
        var campoDeEstoqueEstaPreenchido = IdLocalDeArmazenagem != null || vertical == "Agrícola";
        var itemDeEstoqueNaoPreenchido = !(IdItem != null && IdItem.GetValueOrDefault() != 0);
        if(campoDeEstoqueEstaPreenchido && itemDeEstoqueNaoPreenchido)
          sb.AppendLine(string.Format("Item de estoque inválido!"));

        // A lot number is required only for lot-controlled rows that also have a storage location.
        if(ControlarEstoquePorLote && IdLocalDeArmazenagem != null && string.IsNullOrEmpty(NumeroDoLote))
          sb.AppendLine(string.Format("Número do lote não informado!"));
        
        if(Especificacoes == null || Especificacoes.Trim().Length == 0)
          sb.AppendLine("Especificação inválida!");

        // Null and 0 are both treated as no unit of measure.
        if(IdUnidadeDeMedida == null || IdUnidadeDeMedida == 0)
          sb.AppendLine("Unidade de medida inválida!");

        // The net value must be strictly positive, so zero fails here too.
        if(ValorLiquido <= 0)
          sb.AppendLine("Valor líquido menor ou igual a zero!");

        if(IdContaDeReceita == null)
          sb.AppendLine("Conta contábil não informada!");

        if(IdUnidadeDeNegocio == null)
          sb.AppendLine("Unidade de negócio não informada!");
        
        if(sb.Length > 0)
          throw new Exception(sb.ToString());
      }

      /// <summary>
      /// Order matters, because ValorLiquido is ValorTotal plus ValorAcrescimosEDescontos and both
      /// must be current first. Example: quantity 10 at 2.5, freight 5 and discount 2 give a total
      /// of 25.00, adjustments of 3 and a net value of 28.00.
      /// </summary>
      public void Calcula() {
        CalculaValorTotal();
        CalculaValorAcrescimosEDescontos();
        CalculaValorLiquido();
      }

    public void CalculaValorTotal() {
        if(IsTotal)
          return;

        // A zero quantity or unit value leaves the previous ValorTotal in place rather than
        // setting it to zero, so a total typed in directly survives.
        if(Quantidade == 0)
          return;

        if(ValorUnitario == 0)
          return;

        // Math.Round without a mode rounds halves to even: 1 × 0.125 gives 0.12, and 1 × 0.135
        // gives 0.14.
        ValorTotal = Math.Round(Quantidade * ValorUnitario, 2);
      }

    public void CalculaValorAcrescimosEDescontos() {
        if(IsTotal)
          return;

        // ICMS, PIS and COFINS, and every ST variant except ICMS ST, are left out of this sum.
        // Example: freight 10, IPI 5 and discount 3, with the rest zero, give 12.
        ValorAcrescimosEDescontos = ValorFrete + ValorIpi + ValorIcmsSt + ValorOutrasDespesas + ValorSeguro - ValorDesconto;
      }

    public void CalculaValorLiquido() {
        if(IsTotal)
          return;

        // Not rounded, so the result keeps the scale of its two parts.
        ValorLiquido = ValorTotal + ValorAcrescimosEDescontos;
      }

      public void CalculaValorUnitario() {
        if(IsTotal)
          return;

      // The inverse of CalculaValorTotal, rounded to six decimals. A zero quantity gives 0 instead
      // of dividing. Example: a total of 10 over a quantity of 3 gives 3.333333.
      ValorUnitario = (Quantidade == 0 ? 0 : decimal.Round(ValorTotal/Quantidade, 6));
      }

      /// <summary>
      /// A new Item filled by Copia, so it carries exactly the fields Copia assigns.
      /// </summary>
      public Item Clona() {
        var item = new Item();
        Copia(this, item);
        return item;
      }

      /// <summary>
      /// Assigns each listed property through its setter, so destino raises PropertyChanged for
      /// every changed value. If destino sits in a note's Itens, each of those changes can trigger
      /// a recalculation. IdNota, the three confirmed values, DataDeEmissao and BaixaDeEstoque are
      /// not copied. TimeStamp assigns the same array reference, so both items share it.
      /// </summary>
      public static void Copia(Item origem, Item destino) {
        destino.AbreviaturaDaUnidadeDeMedida     = origem.AbreviaturaDaUnidadeDeMedida;
        destino.CfopSaida                        = origem.CfopSaida;
        destino.CodigoDoItem                     = origem.CodigoDoItem;
        destino.ControlarEstoquePorLote          = origem.ControlarEstoquePorLote;
        destino.Especificacoes                   = origem.Especificacoes;
        destino.Id                               = origem.Id;
        destino.IdItem                           = origem.IdItem;
        destino.NumeroDoLote                     = origem.NumeroDoLote;
        destino.IdEmpresa                        = origem.IdEmpresa;
        destino.IdUnidadeDeMedida                = origem.IdUnidadeDeMedida;
        destino.IdUnidadeDeMedidaParaArmazenagem = origem.IdUnidadeDeMedidaParaArmazenagem;
        destino.IdLocalDeArmazenagem             = origem.IdLocalDeArmazenagem;
        destino.IdCultura                        = origem.IdCultura;
        destino.IdContratoDeVendaDeGraos         = origem.IdContratoDeVendaDeGraos;
        destino.DescricaoDoContratoDeVendaDeGraos= origem.DescricaoDoContratoDeVendaDeGraos;
        destino.IsTotal                          = origem.IsTotal;
        destino.NomeDoItemDeEstoque              = origem.NomeDoItemDeEstoque;
        destino.NomeDoLocalDeArmazenagem         = origem.NomeDoLocalDeArmazenagem;
        destino.Quantidade                       = origem.Quantidade;
        destino.ValorUnitario                    = origem.ValorUnitario;
        destino.ValorTotal                       = origem.ValorTotal;
        destino.ValorCofins                      = origem.ValorCofins;
        destino.ValorCofinsSt                    = origem.ValorCofinsSt;
        destino.ValorDesconto                    = origem.ValorDesconto;
        destino.ValorFrete                       = origem.ValorFrete;
        destino.ValorIcms                        = origem.ValorIcms;
        destino.ValorIcmsSt                      = origem.ValorIcmsSt;
        destino.ValorIpi                         = origem.ValorIpi;
        destino.ValorOutrasDespesas              = origem.ValorOutrasDespesas;
        destino.ValorPis                         = origem.ValorPis;
        destino.ValorPisSt                       = origem.ValorPisSt;
        destino.ValorSeguro                      = origem.ValorSeguro;
        destino.ValorAcrescimosEDescontos        = origem.ValorAcrescimosEDescontos;
        destino.ValorLiquido                     = origem.ValorLiquido;
        destino.IdContaDeEstoque                 = origem.IdContaDeEstoque;
        destino.IdContaDeReceita                 = origem.IdContaDeReceita;
        destino.NomeDaContaDeReceita             = origem.NomeDaContaDeReceita;
        destino.IdUnidadeDeNegocio               = origem.IdUnidadeDeNegocio;
        destino.NomeDaUnidadeDeNegocio           = origem.NomeDaUnidadeDeNegocio;
        destino.TimeStamp                        = origem.TimeStamp;
      }

      #region INotifyPropertyChanged Members
      public event PropertyChangedEventHandler PropertyChanged;
      public virtual void OnPropertyChanged(string propertyName) {
        if(PropertyChanged != null)
          PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
      #endregion
    }

    [DataContract(Name = "DC084")]
    public class Duplicata : INotifyPropertyChanged {
      private int idNota;
      private int idContaAReceber;
      private string numeroParcela;
      private DateTime dataVencimento;
      private decimal valor;
      private decimal valorRecebido;
      private int? idUnidadeDeNegocio;

      [DataMember(Name = "A")]
      public int IdNota { get { return idNota; }
 set { if(idNota == value) return;
  idNota = value;
  OnPropertyChanged("IdNota"); } }
      [DataMember(Name = "B")]
      public int IdContaAReceber { get { return idContaAReceber; }
 set { if(idContaAReceber == value) return;
  idContaAReceber = value;
  OnPropertyChanged("IdContaAReceber"); } }
      [DataMember(Name = "C")]
      public string NumeroParcela { get { return numeroParcela; }
 set { if(string.Equals(numeroParcela, value, StringComparison.Ordinal)) return;
  numeroParcela = value;
  OnPropertyChanged("NumeroParcela"); } }
      [DataMember(Name = "D")]
      public DateTime DataVencimento { get { return dataVencimento; }
 set { if(DateTime.Equals(dataVencimento, value)) return;
  dataVencimento = value;
  OnPropertyChanged("DataVencimentoFormatada");
 OnPropertyChanged("DataVencimento"); } }
      [DataMember(Name = "E")]
      public string DataVencimentoFormatada { get { return DataVencimento.ToString("dd/MM/yy"); }
 set {
  if(string.Equals(DataVencimentoFormatada, value, StringComparison.Ordinal)) return;
  DataVencimento = string.IsNullOrEmpty(value) ? DateTime.Today : value.FormatAndParse();
  OnPropertyChanged("DataVencimentoFormatada"); } }
      [DataMember(Name = "F")]
      public decimal Valor { get { return valor; }
 set { if(Decimal.Equals(valor, value)) return;
  valor = value;
  OnPropertyChanged("Valor"); } }
      [DataMember(Name = "G")]
      public decimal ValorRecebido { get { return valorRecebido; }
 set { if(Decimal.Equals(valorRecebido, value)) return;
  valorRecebido = value;
  OnPropertyChanged("ValorRecebido"); } }
      [DataMember(Name = "H")]
      public int? IdUnidadeDeNegocio { get { return idUnidadeDeNegocio; }
 set { if(Nullable.Equals(idUnidadeDeNegocio, value)) return;
  idUnidadeDeNegocio = value;
  OnPropertyChanged("IdUnidadeDeNegocio"); } }

      public void Valida() {
        var sb = new StringBuilder();
        // An unset date, DateTime.MinValue (the default), is rejected, and so is
        // DateTime.MaxValue. Valor must be above zero.
        if(DataVencimento <= DateTime.MinValue || DataVencimento >= DateTime.MaxValue)
          sb.AppendLine("Vencimento incorreto!");

        if(Valor <= 0)
          sb.AppendLine("Valor incorreto!");

        if(sb.Length > 0)
          throw new Exception(sb.ToString());
      }

      #region INotifyPropertyChanged Members
      public event PropertyChangedEventHandler PropertyChanged;
      public virtual void OnPropertyChanged(string propertyName) {
        if(PropertyChanged != null)
          PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
      #endregion
    }

    [DataContract(Name = "DC085")]
    public class Volume : INotifyPropertyChanged {
      private int id;
      private int idNota;
      private int? quantidade;
      private string especie;
      private decimal? pesoBruto;
      private decimal? pesoLiquido;

      [DataMember(Name = "A")]
      public int Id { get { return id; }
 set { if(id == value) return;
  id = value;
  OnPropertyChanged("Id"); } }
      [DataMember(Name = "B")]
      public int IdNota { get { return idNota; }
 set { if(idNota == value) return;
  idNota = value;
  OnPropertyChanged("IdNota"); } }
      [DataMember(Name = "C", EmitDefaultValue = false)]
      public int? Quantidade { get { return quantidade; }
 set { if(Nullable.Equals(quantidade, value)) return;
  quantidade = value;
  OnPropertyChanged("Quantidade"); } }
      [DataMember(Name = "D", EmitDefaultValue = false)]
      public string Especie { get { return especie; }
 set { if(string.Equals(especie, value, StringComparison.Ordinal)) return;
  especie = value;
  OnPropertyChanged("Especie"); } }
      [DataMember(Name = "E", EmitDefaultValue = false)]
      public decimal? PesoBruto { get { return pesoBruto; }
 set { if(Nullable.Equals(pesoBruto, value)) return;
  pesoBruto = value;
  OnPropertyChanged("PesoBruto"); } }
      [DataMember(Name = "F", EmitDefaultValue = false)]
      public decimal? PesoLiquido { get { return pesoLiquido; }
 set { if(Nullable.Equals(pesoLiquido, value)) return;
  pesoLiquido = value;
  OnPropertyChanged("PesoLiquido"); } }

      #region INotifyPropertyChanged Members
      public event PropertyChangedEventHandler PropertyChanged;
      public virtual void OnPropertyChanged(string propertyName) {
        if(PropertyChanged != null)
          PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
      #endregion
    }
  }
}

/*
 * Groups the plots (Lavoura) of one agricultural year, harvest and crop, together with lists of
 * farms and varieties, for data binding. Lavoura raises its own PropertyChanged events. When its
 * code, name, area or variety changes, it also signals the computed CodigoENomeDoTalhao and
 * Descricao so bound views refresh them. Copia overwrites a destination DTO with the source's
 * scalar values and with freshly built lists of copies made by Lavoura.Clona and GenericoVO.Clona,
 * so editing the destination's lists does not touch the source's list instances.
 */
using System;
using System.Linq;

namespace Domain.dto {
  public class LavourasDoAnoSafraECulturaDTO : DTOBase {
    private int idAnoAgricola;
    /// <summary>
    /// Objetivo: O ano agrícola ao qual a safra está vinculada
    /// Tipo: int
    /// Tamanho: 
    /// Valor padrão: 0
    /// Nulo: Não
    /// </summary>
    public int IdAnoAgricola {
      get {
        return this.idAnoAgricola;
      }
      set {
        if (this.idAnoAgricola == value)
          return;
        this.idAnoAgricola = value;
        this.OnPropertyChanged("IdAnoAgricola");
      }
    }
    private string safra;
    /// <summary>
    /// Objetivo: O nome da safra
    /// Tipo: String
    /// Tamanho: 
    /// Valor padrão: 
    /// Nulo: Sim
    /// </summary>
    public string Safra {
      get {
        return this.safra;
      }
      set {
        if (string.Equals(this.safra, value, StringComparison.Ordinal))
          return;
        this.safra = value;
        this.OnPropertyChanged("Safra");
      }
    }
    private int idCultura;
    /// <summary>
    /// Objetivo: A cultura vinculada à safra
    /// Tipo: int
    /// Tamanho: 
    /// Valor padrão: 0
    /// Nulo: Não
    /// </summary>
    public int IdCultura {
      get {
        return this.idCultura;
      }
      set {
        if (this.idCultura == value)
          return;
        this.idCultura = value;
        this.OnPropertyChanged("IdCultura");
      }
    }

    private System.Collections.Generic.List<Lavoura> lavouras;
    /// <summary>
    /// Lavouras que pertencem a este ano agrícola e safra.
    /// </summary>
    public System.Collections.Generic.List<Lavoura> Lavouras {
      get {
        return this.lavouras;
      }
      set {
        // This is a reference check, so in-place changes to the list raise nothing. Copia always
        // assigns a new list here, so this notification fires before that list is filled.
        if (this.lavouras == value)
          return;
        this.lavouras = value;
        this.OnPropertyChanged("Lavouras");
      }
    }

    private System.Collections.Generic.List<Domain.vo.GenericoVO> fazendas;
    public System.Collections.Generic.List<Domain.vo.GenericoVO> Fazendas {
      get {
        return this.fazendas;
      }
      set {
        if (this.fazendas == value)
          return;
        this.fazendas = value;
        this.OnPropertyChanged("Fazendas");
      }
    }
    private System.Collections.Generic.List<Domain.vo.GenericoVO> variedades;
    public System.Collections.Generic.List<Domain.vo.GenericoVO> Variedades {
      get {
        return this.variedades;
      }
      set {
        if (this.variedades == value)
          return;
        this.variedades = value;
        this.OnPropertyChanged("Variedades");
      }
    }



    /// <summary>
    /// Serialized under a short contract name with one-letter member names. EmitDefaultValue false
    /// drops zero ids, a zero Area and null strings from the output.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Name = "DC145", Namespace = "")]
    public class Lavoura : System.ComponentModel.INotifyPropertyChanged {
      private int id;
      [System.Runtime.Serialization.DataMember(Name = "A", EmitDefaultValue = false)]
      public int Id {
        get { return this.id; }
        set {
          if (this.id == value) return;
          this.id = value;
          this.OnPropertyChanged("Id");
        }
      }
      private int idFazenda;
      [System.Runtime.Serialization.DataMember(Name = "B", EmitDefaultValue = false)]
      public int IdFazenda {
        get { return this.idFazenda; }
        set {
          if (this.idFazenda == value) return;
          this.idFazenda = value;
          OnPropertyChanged("IdFazenda");
        }
      }
      private int idTalhao;
      [System.Runtime.Serialization.DataMember(Name = "C", EmitDefaultValue = false)]
      public int IdTalhao {
        get { return this.idTalhao; }
        set {
          if (this.idTalhao == value) return;
          this.idTalhao = value;
          this.OnPropertyChanged("IdTalhao");
        }
      }
      private string codigoDoTalhao;
      [System.Runtime.Serialization.DataMember(Name = "D", EmitDefaultValue = false)]
      public string CodigoDoTalhao {
        get { return this.codigoDoTalhao; }
        set {
          if (string.Equals(this.codigoDoTalhao, value, StringComparison.Ordinal)) return;
          this.codigoDoTalhao = value;
          // The two computed properties are raised first because both read CodigoDoTalhao. The
          // field is already updated, so a listener sees the new value in each of the three
          // notifications.
          this.OnPropertyChanged("CodigoENomeDoTalhao");
          this.OnPropertyChanged("Descricao");
          this.OnPropertyChanged("CodigoDoTalhao");
        }
      }
      private string nomeDoTalhao;
      [System.Runtime.Serialization.DataMember(Name = "E", EmitDefaultValue = false)]
      public string NomeDoTalhao {
        get { return this.nomeDoTalhao; }
        set {
          if (string.Equals(this.nomeDoTalhao, value, StringComparison.Ordinal)) return;
          this.nomeDoTalhao = value;
          this.OnPropertyChanged("CodigoENomeDoTalhao");
          this.OnPropertyChanged("Descricao");
          this.OnPropertyChanged("NomeDoTalhao");
        }
      }
      private int idCentroDeCusto;
      [System.Runtime.Serialization.DataMember(Name = "F", EmitDefaultValue = false)]
      public int IdCentroDeCusto {
        get { return this.idCentroDeCusto; }
        set {
          if (this.idCentroDeCusto == value) return;
          this.idCentroDeCusto = value;
          this.OnPropertyChanged("IdCentroDeCusto");
        }
      }
      private int idEmpresa;
      [System.Runtime.Serialization.DataMember(Name = "G", EmitDefaultValue = false)]
      public int IdEmpresa {
        get { return this.idEmpresa; }
        set {
          if (this.idEmpresa == value) return;
          this.idEmpresa = value;
          this.OnPropertyChanged("IdEmpresa");
        }
      }
      private decimal area;
      [System.Runtime.Serialization.DataMember(Name = "H", EmitDefaultValue = false)]
      public decimal Area {
        get { return this.area; }
        set {
          if (decimal.Equals(this.area, value)) return;
          this.area = value;
          // Area feeds only Descricao, not CodigoENomeDoTalhao, so only that computed property is
          // signalled.
          this.OnPropertyChanged("Descricao");
          this.OnPropertyChanged("Area");
        }
      }
      private string nomeDaFazenda;
      /// <summary>
      /// This property is display-only and not serialized. Unlike NomeDaVariedade it feeds no
      /// computed property, so it raises only its own name.
      /// </summary>
      [System.Runtime.Serialization.IgnoreDataMember]
      public string NomeDaFazenda {
        get { return this.nomeDaFazenda; }
        set {
          if (string.Equals(this.nomeDaFazenda, value, StringComparison.Ordinal)) return;
          this.nomeDaFazenda = value;
          this.OnPropertyChanged("NomeDaFazenda");
        }
      }
      private string nomeDaVariedade;
      [System.Runtime.Serialization.IgnoreDataMember]
      public string NomeDaVariedade {
        get { return this.nomeDaVariedade; }
        set {
          if (string.Equals(this.nomeDaVariedade, value, StringComparison.Ordinal)) return;
          this.nomeDaVariedade = value;
          this.OnPropertyChanged("Descricao");
          this.OnPropertyChanged("NomeDaVariedade");
        }
      }
      
      private System.Nullable<int> nomeDaFazendaKey;
      /// <summary>
      /// These nullable keys use the data member names "1" and "2". With EmitDefaultValue false a
      /// null key is omitted, and Nullable.Equals treats two nulls as equal, so setting null over
      /// null raises nothing.
      /// </summary>
      [System.Runtime.Serialization.DataMember(Name = "1", EmitDefaultValue = false)]
      public System.Nullable<int> NomeDaFazendaKey {
        get { return this.nomeDaFazendaKey; }
        set {
          if (System.Nullable.Equals<int>(this.nomeDaFazendaKey, value)) return;
          this.nomeDaFazendaKey = value;
          this.OnPropertyChanged("NomeDaFazendaKey");
        }
      }

      private System.Nullable<int> nomeDaVariedadeKey;
      [System.Runtime.Serialization.DataMember(Name = "2", EmitDefaultValue = false)]
      public System.Nullable<int> NomeDaVariedadeKey {
        get { return this.nomeDaVariedadeKey; }
        set {
          if (System.Nullable.Equals<int>(this.nomeDaVariedadeKey, value)) return;
          this.nomeDaVariedadeKey = value;
          this.OnPropertyChanged("NomeDaVariedadeKey");
        }
      }
      
      
      /// <summary>
      /// Builds the plot label. An empty code gives an empty string even if a name exists, and a
      /// code without a name gives the code. Otherwise it returns the name alone when the name
      /// already contains the code (both trimmed and upper-cased in the current culture), or "code
      /// name" when it does not. Example: code "T1" with name "Norte" gives "T1 Norte"; with name
      /// "t1 norte" the name contains "T1", so "t1 norte" is returned.
      /// </summary>
      public string CodigoENomeDoTalhao {
        get {
          if (string.IsNullOrEmpty(this.CodigoDoTalhao))
            return string.Empty;
          if (string.IsNullOrEmpty(this.NomeDoTalhao))
            return this.CodigoDoTalhao;
          bool contemCodigo = NomeDoTalhao.Trim().ToUpper().Contains(CodigoDoTalhao.Trim().ToUpper());
          if (!contemCodigo) return string.Format("{0} {1}", CodigoDoTalhao, NomeDoTalhao);
          return NomeDoTalhao;
        }
      }
      public string Descricao {
        // Appends " - variety" only when NomeDaVariedade is non-null, so an empty string still
        // adds the separator. The area is always appended with two decimals and " ha". Example:
        // Area 12.5 with variety "V1" gives "T1 Norte - V1 - 12.50 ha", using the current
        // culture's decimal separator.
        get { return this.CodigoENomeDoTalhao + (NomeDaVariedade == null ? string.Empty : " - "+this.NomeDaVariedade) + " - " + this.Area.ToString("##0.00")+" ha"; }
      }

      /// <summary>
      /// Builds a separate Lavoura through the setters. The new instance has no PropertyChanged
      /// subscribers, so nothing is notified while it is being filled.
      /// </summary>
      public Lavoura Clona() {
        return new Lavoura {
          Area = this.Area,
          CodigoDoTalhao = this.CodigoDoTalhao,
          Id = this.Id,
          IdCentroDeCusto = this.IdCentroDeCusto,
          IdEmpresa = this.IdEmpresa,
          IdFazenda = this.IdFazenda,
          IdTalhao = this.IdTalhao,
          NomeDaFazenda = this.NomeDaFazenda,
          NomeDaVariedade = this.NomeDaVariedade,
          NomeDoTalhao = this.NomeDoTalhao
        };
      }

      #region INotifyPropertyChanged Members

      public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

      public virtual void OnPropertyChanged(string propertyName) {
        // Copying the delegate to a local keeps the null check and the call on the same value if a
        // handler unsubscribes between them. The method is virtual so subclasses can add
        // behaviour.
        System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChanged;
        if (handler != null)
          handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
      }

      #endregion
    }

    /// <summary>
    /// Assigns the scalars first, then replaces each destination list with a new list and fills it.
    /// Listeners of Lavouras, Fazendas or Variedades are notified while the new list is still
    /// empty, and the later Add calls raise nothing because List&lt;T&gt; has no change events.
    /// </summary>
    public static void Copia(LavourasDoAnoSafraECulturaDTO origem, LavourasDoAnoSafraECulturaDTO destino) {
      destino.IdAnoAgricola = origem.IdAnoAgricola;
      destino.IdCultura = origem.IdCultura;
      destino.Safra = origem.Safra;
      destino.Lavouras = new System.Collections.Generic.List<Lavoura>();
      // Throws NullReferenceException if origem.Lavouras is null; the same holds for Fazendas and
      // Variedades below.
      foreach (Lavoura l in origem.Lavouras) {
        destino.Lavouras.Add(l.Clona());
      }
      destino.Fazendas = new System.Collections.Generic.List<Domain.vo.GenericoVO>();
      foreach (Domain.vo.GenericoVO v in origem.Fazendas) {
        destino.Fazendas.Add(v.Clona());
      }
      destino.Variedades = new System.Collections.Generic.List<Domain.vo.GenericoVO>();
      foreach (Domain.vo.GenericoVO v in origem.Variedades) {
        destino.Variedades.Add(v.Clona());
      }
    }
  }
}

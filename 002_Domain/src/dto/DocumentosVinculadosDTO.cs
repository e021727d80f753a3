/*
 * Holds a list of linked document entries together with lookup dictionaries of document types and
 * users keyed by int. Each is exposed through a property whose setter skips an assignment of the
 * same reference and otherwise calls the inherited OnPropertyChanged.
 */
using System.Collections.Generic;
using System;
namespace Domain.dto {
  public class DocumentosVinculadosDTO : DTOBase {
    private List<Item> itens;
    public List<Item> Itens {
      get {
        return this.itens;
      }
      set {
        // This is a reference comparison, so adding to or removing from the current list raises no
        // notification; only assigning a different list instance does.
        if (this.itens == value)
          return;
        this.itens = value;
        this.OnPropertyChanged("Itens");
      }
    }
    private Dictionary<int, vo.TipoDeDocumentoVO> tipos;
    public Dictionary<int, vo.TipoDeDocumentoVO> Tipos {
      get {
        return this.tipos;
      }
      set {
        if (this.tipos == value)
          return;
        this.tipos = value;
        this.OnPropertyChanged("Tipos");
      }
    }
    private Dictionary<int, vo.UsuarioVO> usuarios;
    public Dictionary<int, vo.UsuarioVO> Usuarios {
      get {
        return this.usuarios;
      }
      set {
        if (this.usuarios == value)
          return;
        this.usuarios = value;
        this.OnPropertyChanged("Usuarios");
      }
    }

    [System.Runtime.Serialization.DataContract(Name = "DC127")]
    public class Item {
      [System.Runtime.Serialization.DataMember(Name = "A")]
      public int Id { get; set; }
      [System.Runtime.Serialization.DataMember(Name = "B")]
      public string Nome { get; set; }
      [System.Runtime.Serialization.DataMember(Name = "C")]
      public int IdTipo { get; set; }
      [System.Runtime.Serialization.DataMember(Name = "D")]
      public int Tamanho { get; set; }
      [System.Runtime.Serialization.DataMember(Name = "E")]
      public int IdUsuario { get; set; }
      private DateTime arquivadoEm;
      [System.Runtime.Serialization.DataMember(Name = "F")]
      public DateTime ArquivadoEm {
        get { return arquivadoEm; }
        // SpecifyKind relabels the value as UTC without shifting it, so 10:00 of any kind stays
        // 10:00 and becomes UTC. This also applies to values set during deserialization, because
        // the data member is this property.
        set { arquivadoEm = DateTime.SpecifyKind(value, DateTimeKind.Utc); }
      }
      [System.Runtime.Serialization.DataMember(Name = "G")]
      public string Extensao { get; set; }
      /// <summary>
      /// This property is not serialized, so after deserialization it stays null until it is
      /// assigned.
      /// </summary>
      [System.Runtime.Serialization.IgnoreDataMember]
      public string NomeDoTipo { get; set; }
      [System.Runtime.Serialization.IgnoreDataMember]
      public string NomeDoUsuario { get; set; }
    }
  }
}

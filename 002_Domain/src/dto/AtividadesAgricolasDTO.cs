/*
 * Carries a tree of activity rows for serialization. The root holds the date list, the maximum
 * activity duration and the top-level items. Each ItemDTO holds its children in Itens, a
 * back-reference to its parent in ItemMae, and per-row ColunaDTO cells that pair a date with a
 * has-activity flag. Every class uses IsReference, so the serializer writes each object once and
 * links repeated references, which lets the parent/child cycle round-trip.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Domain.type;

namespace Domain.dto
{
  [DataContract(IsReference = true)]
  public class AtividadesAgricolasDTO
  {
    #region Internal classes
    /// <summary>
    /// A row that can nest to any depth; Nivel and Ordem are plain stored numbers, and nothing in
    /// this class keeps them in step with the row's place in the tree.
    /// </summary>
    [DataContract(IsReference = true)]
    public class ItemDTO
    {
      #region Constructors
      public ItemDTO()
      {}


      /// <summary>
      /// This does not add the item to itemMae.Itens; callers add it themselves if the parent
      /// should list it.
      /// </summary>
      public ItemDTO(ItemDTO itemMae)
      {
        this.itemMae = itemMae;
      }
      #endregion

      #region Private properties
      private int nivel;
      private bool isVisible;
      private bool isCollapsed;
      /// <summary>
      /// Field initializers such as UNCHANGED state, duration 1 and an empty Itens run only for
      /// objects built with new. The data contract serializer skips constructors and initializers,
      /// so deserialized items take these values from the payload.
      /// </summary>
      private State state = State.UNCHANGED;
      private int duracao = 1;
      private int ordem;
      private int idLavoura;
      private int? idAtividade;
      private int? idAtividadeMae;
      private string descricao;
      private DateTime? dataInicio;
      private DateTime? dataTermino;
      private ItemDTO itemMae;
      private List<ItemDTO> itens = new List<ItemDTO>();
      /// <summary>
      /// Null until assigned, unlike itens, so readers of Colunas should expect null.
      /// </summary>
      private List<ColunaDTO> colunas;
      private int? idItemDeImobilizado;
      private string codigoDeFrotaDoItemDeImobilizado;
      private string nomeDoItemDeImobilizado;
      /// <summary>
      /// A second set of ItemDeImobilizado fields, independent of the first set.
      /// </summary>
      private int? idItemDeImobilizado2;
      private string codigoDeFrotaDoItemDeImobilizado2;
      private string nomeDoItemDeImobilizado2;
      private int? idOperador;
      private string nomeDoOperador;
      private bool recursoProprio;
      #endregion

      #region Properties
      [DataMember]
      public int Nivel
      {
        get { return nivel; }
        set { nivel = value; }
      }


      [DataMember]
      public bool IsCollapsed
      {
        get { return isCollapsed; }
        set { isCollapsed = value; }
      }


      [DataMember]
      public bool IsVisible
      {
        get { return isVisible; }
        set { isVisible = value; }
      }


      [DataMember]
      public State State
      {
        get { return state; }
        set { state = value; }
      }


      [DataMember]
      public int Duracao
      {
        get { return duracao; }
        set { duracao = value; }
      }


      [DataMember]
      public int Ordem
      {
        get { return ordem; }
        set { ordem = value; }
      }


      [DataMember]
      public int IdLavoura
      {
        get { return idLavoura; }
        set { idLavoura = value; }
      }


      [DataMember]
      public int? IdAtividade
      {
        get { return idAtividade; }
        set { idAtividade = value; }
      }


      [DataMember]
      public int? IdAtividadeMae
      {
        get { return idAtividadeMae; }
        set { idAtividadeMae = value; }
      }


      [DataMember]
      public string Descricao
      {
        get { return descricao; }
        set { descricao = value; }
      }


      [DataMember]
      public DateTime? DataInicio
      {
        get { return dataInicio; }
        set { dataInicio = value; }
      }


      [DataMember]
      public DateTime? DataTermino
      {
        get { return dataTermino; }
        set { dataTermino = value; }
      }
     

      /// <summary>
      /// The setter discards its value. It exists because a serialized data member needs a setter,
      /// so Caption is written out but always reads back as Descricao.
      /// </summary>
      [DataMember]
      public string Caption
      {
        get { return descricao; }
        set { }
      }


      [DataMember]
      public ItemDTO ItemMae
      {
        get { return itemMae; }
        set { itemMae = value; }
      }


      [DataMember]
      public List<ItemDTO> Itens
      {
        get { return itens; }
        set { itens = value; }
      }


      [DataMember]
      public List<ColunaDTO> Colunas
      {
        get { return colunas; }
        set { colunas = value; }
      }


      /// <summary>
      /// This is not a data member, so each side recomputes it from the ids. It is true only for a
      /// row with a positive IdLavoura and no activity ids, for example IdLavoura 7 with both ids
      /// null; any IdAtividade makes it false.
      /// </summary>
      public bool IsLavoura
      {
        get { return idLavoura > 0 && !IdAtividade.HasValue && !idAtividadeMae.HasValue; }
      }


      [DataMember]
      public int? IdItemDeImobilizado
      {
        get { return idItemDeImobilizado; }
        set { idItemDeImobilizado = value; }
      }


      [DataMember]
      public string CodigoDeFrotaDoItemDeImobilizado
      {
        get { return codigoDeFrotaDoItemDeImobilizado; }
        set { codigoDeFrotaDoItemDeImobilizado = value; }
      }


      [DataMember]
      public string NomeDoItemDeImobilizado
      {
        get { return nomeDoItemDeImobilizado; }
        set { nomeDoItemDeImobilizado = value; }
      }


      [DataMember]
      public int? IdItemDeImobilizado2
      {
        get { return idItemDeImobilizado2; }
        set { idItemDeImobilizado2 = value; }
      }


      [DataMember]
      public string CodigoDeFrotaDoItemDeImobilizado2
      {
        get { return codigoDeFrotaDoItemDeImobilizado2; }
        set { codigoDeFrotaDoItemDeImobilizado2 = value; }
      }


      [DataMember]
      public string NomeDoItemDeImobilizado2
      {
        get { return nomeDoItemDeImobilizado2; }
        set { nomeDoItemDeImobilizado2 = value; }
      }


      [DataMember]
      public int? IdOperador
      {
        get { return idOperador; }
        set { idOperador = value; }
      }


      [DataMember]
      public string NomeDoOperador
      {
        get { return nomeDoOperador; }
        set { nomeDoOperador = value; }
      }


      [DataMember]
      public bool RecursoProprio
      {
        get { return recursoProprio; }
        set { recursoProprio = value; }
      }
      #endregion
    }


    /// <summary>
    /// One cell of a row: a date and whether the row has an activity on it.
    /// </summary>
    [DataContract(IsReference = true)]
    public class ColunaDTO
    {
      #region Private properties
      private DateTime data;
      private bool hasAtividade;
      #endregion

      #region Properties
      [DataMember]
      public DateTime Data 
      {
        get { return data; }
        set { data = value; }
      }


      [DataMember]
      public bool HasAtividade 
      {
        get { return hasAtividade; }
        set { hasAtividade = value; }
      }
      #endregion
    }
    #endregion


    #region Private properties
    /// <summary>
    /// The top-level lists start null, unlike ItemDTO.Itens, so they must be assigned before use.
    /// </summary>
    private int duracaoMaximaDeAtividade;
    private List<DateTime> datas;
    private List<ItemDTO> itens;
    #endregion

    #region Properties
    [DataMember]
    public int DuracaoMaximaDeAtividade
    {
      get { return duracaoMaximaDeAtividade; }
      set { duracaoMaximaDeAtividade = value; }
    }


    [DataMember]
    public List<DateTime> Datas 
    {
      get { return datas; }
      set { datas = value; }
    }


    [DataMember]
    public List<ItemDTO> Itens 
    {
      get { return itens; }
      set { itens = value; }
    }
    #endregion
  }
}

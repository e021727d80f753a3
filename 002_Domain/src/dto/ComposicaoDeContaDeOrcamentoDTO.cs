/*
 * Describes which groups of priced items are tied to one ContaContabil within one budget version.
 * GruposDisponiveis and GruposAlocados hold GrupoDTO objects, and each GrupoDTO has a BindingList
 * of ItemDTO rows. BindingList raises change notifications on add and remove, so controls bound to
 * these lists update when groups or items are added or removed.
 */
using System.ComponentModel;

namespace Domain.dto
{
  public class ComposicaoDeContaDeOrcamentoDTO
  {
    #region Internal classes
    public class GrupoDTO
    {
      #region Private properties
      private int idGrupo;
      private string nome;
      private BindingList<ItemDTO> itens;
      #endregion


      #region Properties
      public int IdGrupo
      {
        get { return idGrupo; }
        set { idGrupo = value; }
      }


      public string Nome
      {
        get { return nome; }
        set { nome = value; }
      }


      public BindingList<ItemDTO> Itens
      {
        get { return itens; }
        set { itens = value; }
      }
      #endregion
    }


    /// <summary>
    /// IdGrupo repeats the owning GrupoDTO's IdGrupo. Nothing in these classes keeps the two equal,
    /// so code that moves an item to another group must update it.
    /// </summary>
    public class ItemDTO
    {
      #region Private properties
      private int idItem;
      private int idGrupo;
      private string descricao;
      private string unidade;
      /// <summary>
      /// A decimal price, so values keep exact decimal digits rather than binary floating-point
      /// rounding.
      /// </summary>
      private decimal preco;
      #endregion


      #region Properties
      public int IdGrupo
      {
        get { return idGrupo; }
        set { idGrupo = value; }
      }


      public int IdItem
      {
        get { return idItem; }
        set { idItem = value; }
      }


      public string Descricao
      {
        get { return descricao; }
        set { descricao = value; }
      }


      public string Unidade
      {
        get { return unidade; }
        set { unidade = value; }
      }


      public decimal Preco
      {
        get { return preco; }
        set { preco = value; }
      }
      #endregion
    }
    #endregion


    #region Private properties
    private int idVersaoDeOrcamento;
    private int idContaContabil;
    private string nomeDaContaContabil;
    /// <summary>
    /// Both group lists and each group's Itens start null and must be assigned before binding or
    /// adding.
    /// </summary>
    private BindingList<GrupoDTO> gruposDisponiveis;
    private BindingList<GrupoDTO> gruposAlocados;
    #endregion


    #region Properties
    public int IdVersaoDeOrcamento
    {
      get { return idVersaoDeOrcamento; }
      set { idVersaoDeOrcamento = value; }
    }


    public int IdContaContabil
    {
      get { return idContaContabil; }
      set { idContaContabil = value; }
    }


    public string NomeDaContaContabil
    {
      get { return nomeDaContaContabil; }
      set { nomeDaContaContabil = value; }
    }


    public BindingList<GrupoDTO> GruposDisponiveis
    {
      get { return gruposDisponiveis; }
      set { gruposDisponiveis = value; }
    }


    public BindingList<GrupoDTO> GruposAlocados
    {
      get { return gruposAlocados; }
      set { gruposAlocados = value; }
    }
    #endregion
  }
}

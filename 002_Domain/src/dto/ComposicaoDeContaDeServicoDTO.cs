/*
 * Follows the same pattern as the budget composition but is flat: for one ContaContabil and budget
 * version, OperacoesDisponiveis and OperacoesAlocadas hold OperacaoDTO rows with id, name, unit
 * and price. Both are BindingLists, so bound controls see adds and removes.
 */
using System.ComponentModel;

namespace Domain.dto
{
  public class ComposicaoDeContaDeServicoDTO
  {
    #region Inter classes
    /// <summary>
    /// Each row carries its own price, independent of any group, unlike the item rows of
    /// ComposicaoDeContaDeOrcamentoDTO.
    /// </summary>
    public class OperacaoDTO
    {
      #region Private properties
      private int idOperacao;
      private string nome;
      private string unidade;
      private decimal preco;
      #endregion

      #region Properties
      public int IdOperacao
      {
        get { return idOperacao; }
        set { idOperacao = value; }
      }


      public string Nome
      {
        get { return nome; }
        set { nome = value; }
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
    /// Both lists start null and must be assigned before binding. Nothing here stops the same
    /// IdOperacao from appearing in both.
    /// </summary>
    private BindingList<OperacaoDTO> operacoesDisponiveis;
    private BindingList<OperacaoDTO> operacoesAlocadas;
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


    public BindingList<OperacaoDTO> OperacoesDisponiveis
    {
      get { return operacoesDisponiveis; }
      set { operacoesDisponiveis = value; }
    }


    public BindingList<OperacaoDTO> OperacoesAlocadas
    {
      get { return operacoesAlocadas; }
      set { operacoesAlocadas = value; }
    }
    #endregion
  }
}

/*
 * Builds a tax-withholding Parametro for a named tax from an account given as either a
 * ContaContabilBO or a ContaContabilDTO. Both overloads copy the same fields.
 */
using Domain.bo;
using Domain.dto;

namespace Domain.factory
{
  public class ParametrosDasRetencoesDeImpostosFactory
  {
    public ParametrosDasRetencoesDeImpostos.Parametro CriaParametro(string nomeDoTributo, ContaContabilBO conta)
    {
      var parametro = new ParametrosDasRetencoesDeImpostos.Parametro();
      
      parametro.NomeDoTributo = nomeDoTributo;
      
      // With no account, the parameter carries only the tax name, and its account fields stay at
      // their defaults.
      if(conta == null)
        return parametro;
      
      parametro.IdConta = conta.Id;
      parametro.CodigoReduzidoDaConta = conta.CodigoReduzido;
      // The description joins the reduced code and the name: code 2105 and name "IRRF" give "2105
      // - IRRF".
      parametro.DescricaoDaConta = string.Format("{0} - {1}",conta.CodigoReduzido,conta.Nome);
      parametro.ExigeUnidadeDeNegocios = conta.ExigeUnidadeDeNegocios;
      parametro.ExigeCentroDeCustos = conta.ExigeCentroDeCustos;
      
      return parametro;
    }
    
    public ParametrosDasRetencoesDeImpostos.Parametro CriaParametro(string nomeDoTributo, ContaContabilDTO conta)
    {
      var parametro = new ParametrosDasRetencoesDeImpostos.Parametro();
      
      parametro.NomeDoTributo = nomeDoTributo;
      
      if(conta == null)
        return parametro;
      
      parametro.IdConta = conta.Id;
      parametro.CodigoReduzidoDaConta = conta.CodigoReduzido;
      parametro.DescricaoDaConta = string.Format("{0} - {1}",conta.CodigoReduzido,conta.Nome);
      parametro.ExigeUnidadeDeNegocios = conta.ExigeUnidadeDeNegocios;
      parametro.ExigeCentroDeCustos = conta.ExigeCentroDeCustos;
      
      return parametro;
    }
  }
}

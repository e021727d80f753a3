/*
 * Maps customer/supplier business objects onto persistence entities in two shapes: the party
 * record itself and one of its bank accounts. Each overload only assigns properties from source to
 * target and ends by passing both timestamps to the base-class Copia helper. Nothing is validated
 * or converted. The two overloads share no state and can be called in any order.
 */
#region Usings

using Domain.bo;
using Domain.entity;

#endregion

namespace Domain.adapter
{
    public class ClienteFornecedorAdapter : AdapterBase
    {
        public void Adapta(ClienteFornecedorBO bo, ClienteFornecedorEntity entity)
        {
            // Assignment order carries no meaning. Each property is copied as is, including the
            // rebate percentages, administration fee and the account and unit keys.
            entity.Ativo = bo.Ativo;
            entity.Bairro = bo.Bairro;
            entity.Cep = bo.Cep;
            entity.Cnpj = bo.Cnpj;
            entity.Complemento = bo.Complemento;
            entity.Cpf = bo.Cpf;
            entity.Email = bo.Email;
            entity.EmailNotificacaoPagamentos = bo.EmailNotificacaoPagamentos;
            entity.Fax = bo.Fax; 
            entity.Id = bo.Id; 
            entity.IdContaCliente = bo.IdContaCliente; 
            entity.IdContaFornecedor = bo.IdContaFornecedor; 
            entity.IdMunicipio = bo.IdMunicipio; 
            entity.InscricaoEstadual = bo.InscricaoEstadual; 
            entity.InscricaoMunicipal = bo.InscricaoMunicipal; 
            entity.IsCliente = bo.IsCliente; 
            entity.IsFornecedor = bo.IsFornecedor; 
            entity.Juridica = bo.Juridica; 
            entity.Logradouro = bo.Logradouro; 
            entity.Nome = bo.Nome; 
            entity.NomeFantasia = bo.NomeFantasia; 
            entity.Numero = bo.Numero; 
            entity.Rg = bo.Rg; 
            entity.Telefone = bo.Telefone;
            entity.Telefone1 = bo.Telefone1;
            entity.Telefone2 = bo.Telefone2;
            entity.FormaDeLancamentoDosRebates = bo.FormaDeLancamentoDosRebates;
            entity.PercentagemDeRebateMateriais = bo.PercentagemDeRebateMateriais;
            entity.PercentagemDeRebateServicos = bo.PercentagemDeRebateServicos;
            entity.IdModeloNFServicos = bo.IdModeloNFServicos;
            entity.TaxaDeAdministracao = bo.TaxaDeAdministracao;
            entity.FormaDeCobranca = bo.FormaDeCobranca;
            entity.IdContaDeReceita = bo.IdContaDeReceita;
            entity.IdUnidadeDeNegocio = bo.IdUnidadeDeNegocio;

            Copia(bo.TimeStamp, entity.TimeStamp);
        }

        /// <summary>
        /// In the bank-account overload, the business object's property names differ from the
        /// entity's: CodigoDaAgencia lands in CodigoAgencia, NomeDaAgencia in NomeAgencia and
        /// NumeroDaConta in Numero.
        /// </summary>
        public void Adapta(ClienteFornecedorBO.ContaCorrente bo, ContaCorrenteDeClienteFornecedor entity)
        {
            entity.CodigoAgencia = bo.CodigoDaAgencia;
            entity.Id = bo.Id;
            entity.IdBanco = bo.IdBanco;
            // The owning party's key comes from the account object itself, not from a separate
            // argument.
            entity.IdClienteFornecedor = bo.IdClienteFornecedor;
            entity.NomeAgencia = bo.NomeDaAgencia;
            entity.Numero = bo.NumeroDaConta;
            entity.TipoDeConta = bo.TipoDeConta;

            Copia(bo.TimeStamp, entity.TimeStamp);
        }
    }
}

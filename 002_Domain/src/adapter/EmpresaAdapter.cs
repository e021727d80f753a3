/*
 * Maps a company business object and its addresses onto persistence entities. The company overload
 * copies identity, tax and invoicing settings plus the logo. The address overload copies one
 * address and its usage flags. Both end by passing the timestamps to the base-class Copia helper.
 */
#region Usings

using System;
using Domain.bo;
using Domain.entity;

#endregion

namespace Domain.adapter
{
    public class EmpresaAdapter : AdapterBase
    {
        public void Adapta(EmpresaBO bo, Empresa entity)
        {
            // Property names match one to one on both sides.
            entity.Ativa = bo.Ativa;
            entity.AtividadePrincipal = bo.AtividadePrincipal;
            entity.CnpjCpf = bo.CnpjCpf;
            entity.Email = bo.Email;
            entity.Id = bo.Id;
            entity.IdNaturezaTributacaoMunicipal = bo.IdNaturezaTributacaoMunicipal;
            entity.IdRegimeTributacaoMunicipal = bo.IdRegimeTributacaoMunicipal;
            entity.IncentivadorCultural = bo.IncentivadorCultural;
            entity.MunicipioNFe = bo.MunicipioNFe;
            entity.Natureza = bo.Natureza;
            entity.Nome = bo.Nome;
            entity.NumeroCertificadoNFSe = bo.NumeroCertificadoNFSe;
            entity.OptanteSimplesNacional = bo.OptanteSimplesNacional;
            entity.RazaoSocial = bo.RazaoSocial;
            entity.SerieNFServicos = bo.SerieNFServicos;
            entity.Telefone = bo.Telefone;
            entity.Logotipo = bo.Logotipo;

            Copia(bo.TimeStamp, entity.TimeStamp);
        }

        /// <summary>
        /// The owning company's key comes from the caller in idEmpresa rather than from the
        /// address. The flags IsCobranca, IsCorrespondencia, IsEntrega, IsFaturamento and IsSede
        /// are copied independently, so one address can carry several of them.
        /// </summary>
        public void Adapta(EmpresaBO.Endereco bo, EnderecoDeEmpresa entity, Int32 idEmpresa)
        {
            entity.Bairro = bo.Bairro;
            entity.Cep = bo.Cep;
            entity.Complemento = bo.Complemento;
            entity.Id = bo.Id;
            entity.IdEmpresa = idEmpresa;
            entity.IdMunicipio = bo.IdMunicipio;
            entity.InscricaoEstadual = bo.InscricaoEstadual;
            entity.IsCobranca = bo.IsCobranca;
            entity.IsCorrespondencia = bo.IsCorrespondencia;
            entity.IsEntrega = bo.IsEntrega;
            entity.IsFaturamento = bo.IsFaturamento;
            entity.IsSede = bo.IsSede;
            entity.Logradouro = bo.Logradouro;
            entity.Numero = bo.Numero;
            entity.Roteiro = bo.Roteiro;

            Copia(bo.TimeStamp, entity.TimeStamp);
        }
    }
}

/*
 * Exposes a composable query of IRPF accounts as DTOs. Each account is self-joined to its parent
 * account and given the digit count of its grade. Nothing runs until a caller filters or
 * enumerates the query.
 */
using System.Linq;
using Domain.dto;
using Domain.entity;

namespace BusinessObjects.repository
{
    public partial class ContaIRPFRepository
    {
        /// <summary>
        /// IRPF accounts with the digits of their grade and their parent account, by
        /// classification.
        /// </summary>
        private IQueryable<ContaIRPFDTO> QueryContasDTO
        {
            get
            {
                // The self-join is a left join, so root accounts, whose IdContaMae matches no row,
                // are kept with a null parent classification and name.
                return from conta in Db.GetTable<ContaIRPFEntity>()
                       join mae in Db.GetTable<ContaIRPFEntity>() on conta.IdContaMae equals (int?)mae.Id into maes
                       from mae in maes.DefaultIfEmpty()
                       orderby conta.SequenciaClassificacao, conta.Classificacao
                       select new ContaIRPFDTO
                       {
                           // DigitosDoGrau is a correlated subquery on the grade table in the same
                           // SQL statement; a grade with no row there takes the default value of
                           // Digitos.
                           Id = conta.Id,
                           TimeStamp = conta.TimeStamp,
                           CodigoReduzido = conta.CodigoReduzido,
                           Nome = conta.Nome,
                           Natureza = conta.Natureza,
                           Classificacao = conta.Classificacao,
                           SequenciaClassificacao = conta.SequenciaClassificacao,
                           Grau = conta.Grau,
                           DigitosDoGrau = Db.GetTable<GrauDeContaContabil>().Where(g => g.Grau == conta.Grau).Select(g => g.Digitos).FirstOrDefault(),
                           Ativa = conta.Ativa,
                           GrupoDoDRE = conta.GrupoDoDRE,
                           IdContaMae = conta.IdContaMae,
                           ClassificacaoDaContaMae = mae == null ? null : mae.Classificacao,
                           NomeDaContaMae = mae == null ? null : mae.Nome
                       };
            }
        }
    }
}

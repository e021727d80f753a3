/*
 * Turns a caller-supplied query of scale rows into display objects in one database round trip. The
 * company name, the lock holder's name and the last ticket number are added through joins and
 * subqueries composed into the same SQL.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;

namespace BusinessObjects.repository
{
    public partial class BalancaRepository
    {
        /// <summary>
        /// Scales with the company name, the name of the user holding the lock and the number of
        /// the last ticket issued (0 before the first weighing). Authorised users are not filled.
        /// </summary>
        private List<Balanca> montaBalancas(IQueryable<BalancaEntity> queryBase)
        {
            // The user id is cast to int? so it can be matched with the nullable lock column; an
            // unlocked scale (null IdUsuarioBloqueador) matches no user and keeps a null name.
            var query = from balanca in queryBase
                        join usuario in Db.GetTable<Usuario>() on balanca.IdUsuarioBloqueador equals (int?)usuario.Id into usuarios
                        from usuario in usuarios.DefaultIfEmpty()
                        select new Balanca
                        {
                            // NomeDaEmpresa is null when the company row is missing. In
                            // NumeroDoUltimoTicket, the int? cast makes Max return null for a
                            // scale without weighings, which becomes 0; for tickets 7 and 12 it
                            // gives 12.
                            Id = balanca.Id,
                            IdEmpresa = balanca.IdEmpresa,
                            NomeDaEmpresa = Db.Empresas.Where(e => e.Id == balanca.IdEmpresa).Select(e => e.Nome).FirstOrDefault(),
                            Nome = balanca.Nome,
                            Prefixo = balanca.Prefixo,
                            Ativa = balanca.Ativa,
                            Porta = balanca.Porta,
                            TaxaDeTransmissao = balanca.TaxaDeTransmissao,
                            BitsDeDados = balanca.BitsDeDados,
                            Paridade = balanca.Paridade,
                            BitsDeParada = balanca.BitsDeParada,
                            ControleDeFluxo = balanca.ControleDeFluxo,
                            NomeDoComputador = balanca.NomeDoComputador,
                            Comunicacao = balanca.Comunicacao,
                            EnderecoIP = balanca.EnderecoIP,
                            NumeroDaPorta = balanca.NumeroDaPorta,
                            PadraoDeLeitura = balanca.PadraoDeLeitura,
                            NumeroDoUltimoTicket = Db.GetTable<PesagemEntity>().Where(p => p.IdBalanca == balanca.Id).Max(p => (int?)p.NumeroDoTicket) ?? 0,
                            IdUsuarioBloqueador = balanca.IdUsuarioBloqueador,
                            NomeDoUsuarioBloqueador = usuario == null ? null : usuario.Nome,
                            DataEHoraDoBloqueio = balanca.DataEHoraDoBloqueio,
                            IdBalancaAuxiliar = balanca.IdBalancaAuxiliar
                        };

            // The list is materialised here, so any later filtering happens in memory.
            return query.ToList();
        }
    }
}

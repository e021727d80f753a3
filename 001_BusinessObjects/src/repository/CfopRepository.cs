/*
 * Loads fiscal operation codes for three kinds of selection: those usable in NFSe, a set of ids,
 * or a single id. Each code is filled with its correspondences. Every public method passes a
 * filtered, unexecuted query to montaCfops. That method runs two queries: one for the codes
 * themselves, ordered by id, and one for the correspondences of all of those codes at once. The
 * second set is grouped in memory by source code and attached to each code.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Domain.bo;
using Domain.entity;

namespace BusinessObjects.repository
{
    /// <summary>
    /// Fiscal operation codes, each with the codes that correspond to it by activity and origin.
    /// </summary>
    public class CfopRepository : RepositoryBase
    {
        public List<Cfop> ListaCfopsUtilizaveisEmNFSe()
        {
            return montaCfops(Db.GetTable<CfopEntity>().Where(c => c.UtilizavelEmNFSe));
        }

        /// <summary>
        /// The ids are copied to a list first so that Contains can be translated into an IN clause
        /// of the SQL.
        /// </summary>
        public List<Cfop> Lista(IEnumerable<int> ids)
        {
            var lista = ids.ToList();
            return montaCfops(Db.GetTable<CfopEntity>().Where(c => lista.Contains(c.Id)));
        }

        /// <summary>
        /// Null when no code has this id.
        /// </summary>
        public Cfop Consulta(int id)
        {
            // Goes through the same two-query path as the lists, so the single code also arrives
            // with its correspondences filled.
            return montaCfops(Db.GetTable<CfopEntity>().Where(c => c.Id == id)).FirstOrDefault();
        }

        /// <summary>
        /// Takes an unexecuted query, so the caller's filter and the ordering run in the database;
        /// the codes are materialised before their correspondences are attached.
        /// </summary>
        private List<Cfop> montaCfops(IQueryable<CfopEntity> queryBase)
        {
            var cfops = (from cfop in queryBase
                         orderby cfop.Id
                         select new Cfop
                         {
                             Id = cfop.Id,
                             TimeStamp = cfop.TimeStamp,
                             Nome = cfop.Nome,
                             ForaDoEstado = cfop.ForaDoEstado,
                             UtilizavelEmNFSe = cfop.UtilizavelEmNFSe,
                             CreditoIcms = cfop.CreditoIcms,
                             CreditoIcmsST = cfop.CreditoIcmsST,
                             CreditoIpi = cfop.CreditoIpi,
                             Natureza = cfop.Natureza
                         }).ToList();

            // Ids of the codes just loaded, used to fetch the correspondences of all of them in
            // one round trip instead of one query per code.
            var ids = cfops.Select(c => c.Id).ToList();

            // The credit flags of a correspondence are those of the corresponding code.
            var correspondentes = (from correspondencia in Db.GetTable<CorrespondenciaCfop>()
                                   join cfop in Db.GetTable<CfopEntity>() on correspondencia.CfopCorrespondente equals cfop.Id
                                   where ids.Contains(correspondencia.Cfop)
                                   select new
                                   {
                                       // The source code id is kept as the lookup key. For
                                       // example, rows 10→20 and 10→30 both end up under key 10,
                                       // and the Id of each entry is the corresponding code, 20 or
                                       // 30.
                                       correspondencia.Cfop,
                                       Correspondente = new Cfop.CfopCorrespondente
                                       {
                                           Id = correspondencia.CfopCorrespondente,
                                           Atividade = correspondencia.Atividade,
                                           Procedencia = correspondencia.Procedencia,
                                           GeraCreditoIcms = cfop.CreditoIcms,
                                           GeraCreditoIcmsSt = cfop.CreditoIcmsST,
                                           GeraCreditoIpi = cfop.CreditoIpi
                                       }
                                   }).ToLookup(c => c.Cfop, c => c.Correspondente);

            // A lookup yields an empty sequence for a key it lacks, so a code with no
            // correspondence gets an empty BindingList, never null.
            foreach (var cfop in cfops)
                cfop.CfopsCorrespondentes = new BindingList<Cfop.CfopCorrespondente>(correspondentes[cfop.Id].ToList());

            return cfops;
        }
    }
}

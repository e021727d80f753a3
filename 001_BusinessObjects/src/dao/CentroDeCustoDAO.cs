/*
 * Reads and writes cost centres through one data context. Most list and lookup queries pass
 * through join, which copies the business unit name, the measure unit abbreviation and the
 * product's unit abbreviation onto each entity. Salva picks insert or update from the Id. Exclui
 * deletes by Id and turns a failure whose message names a dependent table into a readable message.
 * Every call shares the context taken once when the DAO is built, so entities read here are the
 * ones Salva and Exclui submit.
 */
using System;
using System.Linq;
using Domain.entity;
using Domain.type;
using RENRAVO.Infra;
using System.Collections.Generic;

namespace BusinessObjects.dao
{
    public class CentroDeCustoDAO : GenericDAO<CentroDeCusto>
    {
        /// <summary>
        /// Taken once per DAO instance, so every query, insert and delete in this class goes
        /// through the same context and its change tracking.
        /// </summary>
        readonly dataContext.AppDataContext db = dataContext.WorkingUnit.GetDb();

        /// <summary>
        /// An empty ids list matches no row and gives an empty list.
        /// </summary>
        public List<CentroDeCusto> Lista(List<int> ids)
        {
            var list = from centro in db.GetTable<CentroDeCusto>()
                       where (ids.Contains(centro.Id))
                       select centro;
            return join(list);
        }

        /// <summary>
        /// Does not go through join, so the display names stay unset. One row comes back per
        /// matching field, so a centre shared by two fields appears twice.
        /// </summary>
        public List<CentroDeCusto> ListaCentrosRelacionadosALavouras(List<int> idsLavouras)
        {
            var list = from lavoura in db.GetTable<Lavoura>()
                        join centro in db.GetTable<CentroDeCusto>() on lavoura.IdCentroDeCusto equals centro.Id
                        where idsLavouras.Contains(lavoura.Id)
                        select centro;

            return list.ToList();
        }

        public CentroDeCusto Consulta(int id)
        {
            // SingleOrDefault gives null when no centre has this Id and throws if the joined query
            // yields more than one row.
            var list = from centro in db.GetTable<CentroDeCusto>().Cast<CentroDeCusto>()
                       where centro.Id == id
                       select centro;
            return join(list).SingleOrDefault();
        }

        /// <summary>
        /// A name must be unique within its business unit. The entity's own row is left out so an
        /// edit can keep its name. A new centre with Id 0 is compared against every row. Example:
        /// centres 5 and 8 both named "Milho" in unit 3; checking centre 5 finds 8 and returns
        /// false.
        /// </summary>
        public bool IsUnique(CentroDeCusto centro)
        {
            var list = from centroDeCusto in db.GetTable<CentroDeCusto>()
                        where centro.Nome == centroDeCusto.Nome
                         && centroDeCusto.IdUnidade == centro.IdUnidade
                         && centroDeCusto.Id != centro.Id
                        select centroDeCusto;
            return list.Any() ? false : true;
        }


        /// <summary>
        /// True when at least one field points at this centre.
        /// </summary>
        public bool IsLavoura(CentroDeCusto centro)
        {
            var list = from lavoura in db.GetTable<Lavoura>()
                       where lavoura.IdCentroDeCusto == centro.Id
                       select lavoura;
            return list.Any();
        }

        /// <summary>
        /// The not-found exception is thrown inside the try, so it reaches the catch. Its text
        /// matches none of the table names there, so it is rethrown unchanged.
        /// </summary>
        public void Exclui(int id)
        {
            try
            {
                var centroDeCusto = db.GetTable<CentroDeCusto>().Cast<CentroDeCusto>().Where(c => c.Id == id).FirstOrDefault();
                if (centroDeCusto == null)
                {
                    throw new Exception("Centro de custos não encontrado!");
                }

                db.GetTable<CentroDeCusto>().DeleteOnSubmit(centroDeCusto);
                db.SubmitChanges();
            }
            catch (Exception ex)
            {
                // Each test upper-cases the message and looks for a dependent table name. The
                // first match wins, and only the friendly text is thrown. Any other failure is
                // rethrown unchanged by the bare throw.
                if (ex.Message.ToUpper().Contains("CENTRODECUSTOEMGRANJA"))
                {
                    throw new Exception("Há granjas vinculadas ao centro de custos!");
                }
                else if (ex.Message.ToUpper().Contains("FOLHADEPAGAMENTO"))
                {
                    throw new Exception("Há folhas de pagamento vinculadas ao centro de custos!");
                }
                else if (ex.Message.ToUpper().Contains("LAVOURA"))
                {
                    throw new Exception("Há lavouras vinculadas ao centro de custos!");
                }
                else if (ex.Message.ToUpper().Contains("PARTIDACONTABIL"))
                {
                    throw new Exception("Há lançamentos contábeis vinculados ao centro de custos!");
                }
                else if (ex.Message.ToUpper().Contains("REQUISICAODECOMPRA"))
                {
                    throw new Exception("Há requisições de compras vinculadas ao centro de custos!");
                }
                else if (ex.Message.ToUpper().Contains("REQUISICAODEMATERIAL"))
                {
                    throw new Exception("Há requisições de materiais vinculadas ao centro de custos!");
                }
                else
                {
                    throw;
                }
            }
        }


        #region Métodos privados

        /// <summary>
        /// An Id of 0 marks a centre never saved, so it is inserted. Any other Id is updated.
        /// </summary>
        public CentroDeCusto Salva(CentroDeCusto centro)
        {
            return ((Domain.entity.BasicEntity)centro).Id == 0 ? insert(centro) : update(centro);
        }

        private CentroDeCusto insert(CentroDeCusto centro)
        {
            db.GetTable<CentroDeCusto>().InsertOnSubmit(centro);
            db.SubmitChanges();

            ((Domain.entity.BasicEntity)centro).State = State.Live;
            return centro;
        }

        private CentroDeCusto update(CentroDeCusto centro)
        {
            // An instance this context already tracks has its changes submitted directly. An
            // instance from elsewhere is attached as modified first, so all its columns are
            // written.
            if (!isAttached(centro)) db.GetTable<CentroDeCusto>().Attach(centro, true);
            db.SubmitChanges();

            ((Domain.entity.BasicEntity)centro).State = State.Live;
            return centro;
        }

        private bool isAttached(CentroDeCusto centro)
        {
            // A null original state means the context is not tracking this instance.
            return db.GetTable<CentroDeCusto>().GetOriginalEntityState(centro) != null;
        }

        #endregion

        /// <summary>
        /// Left joins: the business unit, the unit of measure and the product are optional, and
        /// their names stay null when missing.
        /// </summary>
        private List<CentroDeCusto> join(IQueryable<CentroDeCusto> centros)
        {
            // The product's unit is reached through the stock item, so it stays null when the
            // centre has no item or the item has no unit.
            var query = from centro in centros
                        join unidade in db.GetTable<UnidadeDeNegocio>() on centro.IdUnidade equals (int?)unidade.Id into unidades
                        from unidade in unidades.DefaultIfEmpty()
                        join unidadeDeMedida in db.GetTable<UnidadeDeMedida>() on centro.IdUnidadeDeMedida equals (int?)unidadeDeMedida.Id into unidadesDeMedida
                        from unidadeDeMedida in unidadesDeMedida.DefaultIfEmpty()
                        join item in db.GetTable<ItemDeEstoque>() on centro.IdItemDeEstoque equals (int?)item.Id into itens
                        from item in itens.DefaultIfEmpty()
                        join unidadeDoProduto in db.GetTable<UnidadeDeMedida>() on item.IdUnidade equals unidadeDoProduto.Id into unidadesDoProduto
                        from unidadeDoProduto in unidadesDoProduto.DefaultIfEmpty()
                        select new
                        {
                            centro,
                            nomeDaUnidade = unidade.Nome,
                            nomeDaUnidadeDeMedida = unidadeDeMedida.Abreviatura,
                            abreviaturaDoProduto = unidadeDoProduto.Abreviatura
                        };
            var lista = new List<CentroDeCusto>();
            // Enumerating runs the query. Each centre then gets the looked-up names written onto
            // it before it is added.
            foreach (var row in query)
            {
                row.centro.NomeDaUnidade = row.nomeDaUnidade;
                row.centro.NomeDaUnidadeDeMedida = row.nomeDaUnidadeDeMedida;
                row.centro.AbreviaturaDaUnidadeDeMedidaDoProduto = row.abreviaturaDoProduto;
                lista.Add(row.centro);
            }
            return lista;
        }

        /// <summary>
        /// Every cost centre, with the names join adds.
        /// </summary>
        public List<CentroDeCusto> Lista()
        {
            return join(db.GetTable<CentroDeCusto>());
        }

        /// <summary>
        /// The cost centres of the fields of one crop in one crop year.
        /// </summary>
        public List<CentroDeCusto> Lista(int idCultura, int idAnoAgricola)
        {
            // Left as a query, not a list, so it is composed into the centre query as a subquery.
            var idsCentros = from lavoura in db.GetTable<Lavoura>()
                             where lavoura.IdCultura == idCultura && lavoura.IdAnoAgricola == idAnoAgricola
                             select lavoura.IdCentroDeCusto;
            var list = from centro in db.GetTable<CentroDeCusto>()
                       where idsCentros.Contains(centro.Id)
                       orderby centro.Nome
                       select centro;
            return join(list);
        }

        /// <summary>
        /// The flags choose active centres, inactive ones or both.
        /// </summary>
        public List<CentroDeCusto> Lista(bool ativos, bool inativos)
        {
            // Both flags false gives an empty list. Both true gives every centre.
            var list = from centro in db.GetTable<CentroDeCusto>()
                       where (ativos && centro.Ativo) || (inativos && !centro.Ativo)
                       orderby centro.Nome
                       select centro;
            return join(list);
        }

        /// <summary>
        /// The cost centres that produce the given stock item.
        /// </summary>
        public List<CentroDeCusto> ListaCentrosDoProduto(int idItemDeEstoque)
        {
            var list = from centro in db.GetTable<CentroDeCusto>()
                       where centro.IdItemDeEstoque == idItemDeEstoque
                       orderby centro.Nome
                       select centro;
            return join(list);
        }

        /// <summary>
        /// The cost centres no field (lavoura) is tied to.
        /// </summary>
        public List<CentroDeCusto> ListaCentrosNaoAgricolas()
        {
            // Not enumerated here. It becomes a subquery of the NOT-contains filter below.
            var idsCentrosAgricolas = db.GetTable<Lavoura>().Select(lavoura => lavoura.IdCentroDeCusto);
            var list = from centro in db.GetTable<CentroDeCusto>()
                       where !idsCentrosAgricolas.Contains(centro.Id)
                       orderby centro.Nome
                       select centro;
            return join(list);
        }
    }
}

/*
 * Reads and writes system parameters through a cache kept per database, which is filled on first
 * access with every row of the parameter table; lookups by id or name are answered from that
 * cache. Writes copy business-object values onto tracked entities through an adapter, submit them
 * and then update the cache. The tax-withholding methods build six tax entries (IR, PIS, COFINS,
 * CSLL, ISS, INSS) from parametrized accounts, due-day and supplier-id parameters and supplier
 * names, and save them back as eighteen named parameters. Typed value helpers fall back to a
 * freshly constructed business object when a name is unknown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;
using Domain.adapter;
using Domain.interfaces;
using BusinessObjects.cache;
using Domain.factory;

namespace BusinessObjects.repository
{
    public class ParametroDeSistemaRepository : RepositoryBase, IParametroDeSistemaRepository
    {
        /// <summary>
        /// Resolved again on every access: the cache context is fetched by the connection's
        /// database name, and its parameter cache is built from a full table read only when it is
        /// still null. The first access per database therefore pays for loading all rows, and later
        /// ones reuse what is stored.
        /// </summary>
        private ParametroDeSistemaCache cache
        {
            get
            {
                CacheContext context = CacheProvider.RecuperaCache(Db.Connection.Database);
                if (context.ParametrosDeSistema == null)
                    context.ParametrosDeSistema = new ParametroDeSistemaCache(listaParametros());
                return context.ParametrosDeSistema;
            }
        }

        /// <summary>
        /// Sorts the cached entries by Nome into a new list. The list holds the cached objects
        /// themselves rather than copies, so changing an item changes what later lookups return.
        /// </summary>
        public List<ParametroDeSistemaBO> ListaParametros()
        {
            var query = (from parametro in cache.Parametros
                         orderby parametro.Nome
                         select parametro);
            return query.ToList();
        }


        /// <summary>
        /// Returns null for an unknown id instead of throwing. Callers must check the result.
        /// </summary>
        public ParametroDeSistemaBO ConsultaParametro(int idParametro)
        {
            if (!cache.ParametrosPorId.ContainsKey(idParametro))
                return null;
            return cache.ParametrosPorId[idParametro];
        }


        /// <summary>
        /// Returns null for an unknown name. The ValorDeParametro helpers below rely on this null
        /// to substitute an empty object.
        /// </summary>
        public ParametroDeSistemaBO ConsultaParametro(string nome)
        {
            if (!cache.ParametrosPorNome.ContainsKey(nome))
                return null;
            return cache.ParametrosPorNome[nome];
        }

        public ParametrosDasRetencoesDeImpostos ConsultaParametrosDasRetencoesDeImpostos()
        {
            // Accounts come back keyed by parameter name. A name that is absent passes a null
            // account to the factory for that tax.
            Dictionary<string, ContaContabilBO> contas = new ContaContabilRepository().ListaContasParametrizadas();
            ParametrosDasRetencoesDeImpostos parametros = new ParametrosDasRetencoesDeImpostos();
            // Each tax entry is created by its own factory instance from a tax code and its
            // account, or from null. The due day, supplier id and supplier name are filled in
            // afterwards.
            parametros.ParametroIR = new ParametrosDasRetencoesDeImpostosFactory()
                                       .CriaParametro("IR", contas.ContainsKey("CONTA_CONTABIL_RETENCOES_IR") ? contas["CONTA_CONTABIL_RETENCOES_IR"] : null);
            parametros.ParametroPIS = new ParametrosDasRetencoesDeImpostosFactory()
                                       .CriaParametro("PIS", contas.ContainsKey("CONTA_CONTABIL_RETENCOES_PIS") ? contas["CONTA_CONTABIL_RETENCOES_PIS"] : null);
            parametros.ParametroCOFINS = new ParametrosDasRetencoesDeImpostosFactory()
                                       .CriaParametro("COFINS", contas.ContainsKey("CONTA_CONTABIL_RETENCOES_COFINS") ? contas["CONTA_CONTABIL_RETENCOES_COFINS"] : null);
            parametros.ParametroCSLL = new ParametrosDasRetencoesDeImpostosFactory()
                                       .CriaParametro("CSLL", contas.ContainsKey("CONTA_CONTABIL_RETENCOES_CSLL") ? contas["CONTA_CONTABIL_RETENCOES_CSLL"] : null);
            parametros.ParametroISS = new ParametrosDasRetencoesDeImpostosFactory()
                                       .CriaParametro("ISS", contas.ContainsKey("CONTA_CONTABIL_RETENCOES_ISS") ? contas["CONTA_CONTABIL_RETENCOES_ISS"] : null);
            parametros.ParametroINSS = new ParametrosDasRetencoesDeImpostosFactory()
                                       .CriaParametro("INSS", contas.ContainsKey("CONTA_CONTABIL_RETENCOES_INSS") ? contas["CONTA_CONTABIL_RETENCOES_INSS"] : null);



            // Picks only the twelve due-day and supplier-id parameters out of the cache, so the
            // dictionary below stays small.
            var queryParametros = from p in cache.Parametros
                                  where p.Nome == "DIA_VENCIMENTO_IR_RETIDO" ||
                                        p.Nome == "DIA_VENCIMENTO_PIS_RETIDO" ||
                                        p.Nome == "DIA_VENCIMENTO_COFINS_RETIDA" ||
                                        p.Nome == "DIA_VENCIMENTO_CSLL_RETIDA" ||
                                        p.Nome == "DIA_VENCIMENTO_ISS_RETIDO" ||
                                        p.Nome == "DIA_VENCIMENTO_INSS_RETIDO" ||
                                        p.Nome == "ID_FORNECEDOR_PROVISAO_IR_RETIDO" ||
                                        p.Nome == "ID_FORNECEDOR_PROVISAO_PIS_RETIDO" ||
                                        p.Nome == "ID_FORNECEDOR_PROVISAO_COFINS_RETIDA" ||
                                        p.Nome == "ID_FORNECEDOR_PROVISAO_CSLL_RETIDA" ||
                                        p.Nome == "ID_FORNECEDOR_PROVISAO_ISS_RETIDO" ||
                                        p.Nome == "ID_FORNECEDOR_PROVISAO_INSS_RETIDO"

                                  select p;

            // Keyed by Nome; if two cached entries shared a name, ToDictionary would throw
            // ArgumentException.
            Dictionary<string, ParametroDeSistemaBO> parametrosDicionario = queryParametros.ToDictionary(p => p.Nome);

            // A missing due-day parameter gives 0. For example, without DIA_VENCIMENTO_ISS_RETIDO
            // the ISS entry gets DiaDeVencimento 0.
            parametros.ParametroIR.DiaDeVencimento = parametrosDicionario.ContainsKey("DIA_VENCIMENTO_IR_RETIDO") ? parametrosDicionario["DIA_VENCIMENTO_IR_RETIDO"].ValorAsInt : 0;
            parametros.ParametroPIS.DiaDeVencimento = parametrosDicionario.ContainsKey("DIA_VENCIMENTO_PIS_RETIDO") ? parametrosDicionario["DIA_VENCIMENTO_PIS_RETIDO"].ValorAsInt : 0;
            parametros.ParametroCOFINS.DiaDeVencimento = parametrosDicionario.ContainsKey("DIA_VENCIMENTO_COFINS_RETIDA") ? parametrosDicionario["DIA_VENCIMENTO_COFINS_RETIDA"].ValorAsInt : 0;
            parametros.ParametroCSLL.DiaDeVencimento = parametrosDicionario.ContainsKey("DIA_VENCIMENTO_CSLL_RETIDA") ? parametrosDicionario["DIA_VENCIMENTO_CSLL_RETIDA"].ValorAsInt : 0;
            parametros.ParametroISS.DiaDeVencimento = parametrosDicionario.ContainsKey("DIA_VENCIMENTO_ISS_RETIDO") ? parametrosDicionario["DIA_VENCIMENTO_ISS_RETIDO"].ValorAsInt : 0;
            parametros.ParametroINSS.DiaDeVencimento = parametrosDicionario.ContainsKey("DIA_VENCIMENTO_INSS_RETIDO") ? parametrosDicionario["DIA_VENCIMENTO_INSS_RETIDO"].ValorAsInt : 0;

            // A missing supplier-id parameter gives IdFornecedor 0, and that 0 then takes part in
            // the supplier name lookup below.
            parametros.ParametroIR.IdFornecedor = parametrosDicionario.ContainsKey("ID_FORNECEDOR_PROVISAO_IR_RETIDO") ? parametrosDicionario["ID_FORNECEDOR_PROVISAO_IR_RETIDO"].ValorAsInt : 0;
            parametros.ParametroPIS.IdFornecedor = parametrosDicionario.ContainsKey("ID_FORNECEDOR_PROVISAO_PIS_RETIDO") ? parametrosDicionario["ID_FORNECEDOR_PROVISAO_PIS_RETIDO"].ValorAsInt : 0;
            parametros.ParametroCOFINS.IdFornecedor = parametrosDicionario.ContainsKey("ID_FORNECEDOR_PROVISAO_COFINS_RETIDA") ? parametrosDicionario["ID_FORNECEDOR_PROVISAO_COFINS_RETIDA"].ValorAsInt : 0;
            parametros.ParametroCSLL.IdFornecedor = parametrosDicionario.ContainsKey("ID_FORNECEDOR_PROVISAO_CSLL_RETIDA") ? parametrosDicionario["ID_FORNECEDOR_PROVISAO_CSLL_RETIDA"].ValorAsInt : 0;
            parametros.ParametroISS.IdFornecedor = parametrosDicionario.ContainsKey("ID_FORNECEDOR_PROVISAO_ISS_RETIDO") ? parametrosDicionario["ID_FORNECEDOR_PROVISAO_ISS_RETIDO"].ValorAsInt : 0;
            parametros.ParametroINSS.IdFornecedor = parametrosDicionario.ContainsKey("ID_FORNECEDOR_PROVISAO_INSS_RETIDO") ? parametrosDicionario["ID_FORNECEDOR_PROVISAO_INSS_RETIDO"].ValorAsInt : 0;



            // Loads the full supplier list and keeps only those whose Id is among the ids gathered
            // from the six entries. Each supplier is projected to its Id and Nome.
            var fornecedoresDosParametros = from f in new ClienteFornecedorRepository().ListaFornecedores()
                                            where parametros.IdsFornecedores().Contains(f.Id)
                                            select new { f.Id, f.Nome };
            // Keyed by supplier Id, so each entry below can find its name with one lookup.
            var fornecedoresDicionario = fornecedoresDosParametros.ToDictionary(f => f.Id);

            // An id with no matching supplier, such as 0 from a missing parameter, gives
            // String.Empty as the name.
            parametros.ParametroIR.NomeDoFornecedor = fornecedoresDicionario.ContainsKey(parametros.ParametroIR.IdFornecedor)
                                                        ? fornecedoresDicionario[parametros.ParametroIR.IdFornecedor].Nome : String.Empty;
            parametros.ParametroPIS.NomeDoFornecedor = fornecedoresDicionario.ContainsKey(parametros.ParametroPIS.IdFornecedor)
                                                        ? fornecedoresDicionario[parametros.ParametroPIS.IdFornecedor].Nome : String.Empty;
            parametros.ParametroCOFINS.NomeDoFornecedor = fornecedoresDicionario.ContainsKey(parametros.ParametroCOFINS.IdFornecedor)
                                                        ? fornecedoresDicionario[parametros.ParametroCOFINS.IdFornecedor].Nome : String.Empty;
            parametros.ParametroCSLL.NomeDoFornecedor = fornecedoresDicionario.ContainsKey(parametros.ParametroCSLL.IdFornecedor)
                                                        ? fornecedoresDicionario[parametros.ParametroCSLL.IdFornecedor].Nome : String.Empty;
            parametros.ParametroISS.NomeDoFornecedor = fornecedoresDicionario.ContainsKey(parametros.ParametroISS.IdFornecedor)
                                                        ? fornecedoresDicionario[parametros.ParametroISS.IdFornecedor].Nome : String.Empty;
            parametros.ParametroINSS.NomeDoFornecedor = fornecedoresDicionario.ContainsKey(parametros.ParametroINSS.IdFornecedor)
                                                        ? fornecedoresDicionario[parametros.ParametroINSS.IdFornecedor].Nome : String.Empty;
            return parametros;
        }

        /// <summary>
        /// Writes straight into the cached objects returned by ConsultaParametro before any
        /// database work. All eighteen names must exist in the cache, because a null result would
        /// be dereferenced at once. The account is stored as its CodigoReduzidoDaConta in text
        /// form.
        /// </summary>
        public void SalvaParametrosDasRetencoesDeImpostos(ParametrosDasRetencoesDeImpostos parametros)
        {
            this.ConsultaParametro("CONTA_CONTABIL_RETENCOES_IR").Valor = parametros.ParametroIR.CodigoReduzidoDaConta.ToString();
            this.ConsultaParametro("CONTA_CONTABIL_RETENCOES_PIS").Valor = parametros.ParametroPIS.CodigoReduzidoDaConta.ToString();
            this.ConsultaParametro("CONTA_CONTABIL_RETENCOES_COFINS").Valor = parametros.ParametroCOFINS.CodigoReduzidoDaConta.ToString();
            this.ConsultaParametro("CONTA_CONTABIL_RETENCOES_CSLL").Valor = parametros.ParametroCSLL.CodigoReduzidoDaConta.ToString();
            this.ConsultaParametro("CONTA_CONTABIL_RETENCOES_ISS").Valor = parametros.ParametroISS.CodigoReduzidoDaConta.ToString();
            this.ConsultaParametro("CONTA_CONTABIL_RETENCOES_INSS").Valor = parametros.ParametroINSS.CodigoReduzidoDaConta.ToString();


            this.ConsultaParametro("DIA_VENCIMENTO_IR_RETIDO").Valor = parametros.ParametroIR.DiaDeVencimento.ToString();
            this.ConsultaParametro("DIA_VENCIMENTO_PIS_RETIDO").Valor = parametros.ParametroPIS.DiaDeVencimento.ToString();
            this.ConsultaParametro("DIA_VENCIMENTO_COFINS_RETIDA").Valor = parametros.ParametroCOFINS.DiaDeVencimento.ToString();
            this.ConsultaParametro("DIA_VENCIMENTO_CSLL_RETIDA").Valor = parametros.ParametroCSLL.DiaDeVencimento.ToString();
            this.ConsultaParametro("DIA_VENCIMENTO_ISS_RETIDO").Valor = parametros.ParametroISS.DiaDeVencimento.ToString();
            this.ConsultaParametro("DIA_VENCIMENTO_INSS_RETIDO").Valor = parametros.ParametroINSS.DiaDeVencimento.ToString();


            this.ConsultaParametro("ID_FORNECEDOR_PROVISAO_IR_RETIDO").Valor = parametros.ParametroIR.IdFornecedor.ToString();
            this.ConsultaParametro("ID_FORNECEDOR_PROVISAO_PIS_RETIDO").Valor = parametros.ParametroPIS.IdFornecedor.ToString();
            this.ConsultaParametro("ID_FORNECEDOR_PROVISAO_COFINS_RETIDA").Valor = parametros.ParametroCOFINS.IdFornecedor.ToString();
            this.ConsultaParametro("ID_FORNECEDOR_PROVISAO_CSLL_RETIDA").Valor = parametros.ParametroCSLL.IdFornecedor.ToString();
            this.ConsultaParametro("ID_FORNECEDOR_PROVISAO_ISS_RETIDO").Valor = parametros.ParametroISS.IdFornecedor.ToString();
            this.ConsultaParametro("ID_FORNECEDOR_PROVISAO_INSS_RETIDO").Valor = parametros.ParametroINSS.IdFornecedor.ToString();


            // Gathers the same eighteen cached objects changed above, so they are persisted
            // together in one SalvaParametros call with a single submit.
            var parametrosParaSalvar = new List<ParametroDeSistemaBO>();

            parametrosParaSalvar.Add(this.ConsultaParametro("CONTA_CONTABIL_RETENCOES_IR"));
            parametrosParaSalvar.Add(this.ConsultaParametro("CONTA_CONTABIL_RETENCOES_PIS"));
            parametrosParaSalvar.Add(this.ConsultaParametro("CONTA_CONTABIL_RETENCOES_COFINS"));
            parametrosParaSalvar.Add(this.ConsultaParametro("CONTA_CONTABIL_RETENCOES_CSLL"));
            parametrosParaSalvar.Add(this.ConsultaParametro("CONTA_CONTABIL_RETENCOES_ISS"));
            parametrosParaSalvar.Add(this.ConsultaParametro("CONTA_CONTABIL_RETENCOES_INSS"));

            parametrosParaSalvar.Add(this.ConsultaParametro("DIA_VENCIMENTO_IR_RETIDO"));
            parametrosParaSalvar.Add(this.ConsultaParametro("DIA_VENCIMENTO_PIS_RETIDO"));
            parametrosParaSalvar.Add(this.ConsultaParametro("DIA_VENCIMENTO_COFINS_RETIDA"));
            parametrosParaSalvar.Add(this.ConsultaParametro("DIA_VENCIMENTO_CSLL_RETIDA"));
            parametrosParaSalvar.Add(this.ConsultaParametro("DIA_VENCIMENTO_ISS_RETIDO"));
            parametrosParaSalvar.Add(this.ConsultaParametro("DIA_VENCIMENTO_INSS_RETIDO"));

            parametrosParaSalvar.Add(this.ConsultaParametro("ID_FORNECEDOR_PROVISAO_IR_RETIDO"));
            parametrosParaSalvar.Add(this.ConsultaParametro("ID_FORNECEDOR_PROVISAO_PIS_RETIDO"));
            parametrosParaSalvar.Add(this.ConsultaParametro("ID_FORNECEDOR_PROVISAO_COFINS_RETIDA"));
            parametrosParaSalvar.Add(this.ConsultaParametro("ID_FORNECEDOR_PROVISAO_CSLL_RETIDA"));
            parametrosParaSalvar.Add(this.ConsultaParametro("ID_FORNECEDOR_PROVISAO_ISS_RETIDO"));
            parametrosParaSalvar.Add(this.ConsultaParametro("ID_FORNECEDOR_PROVISAO_INSS_RETIDO"));


            this.SalvaParametros(parametrosParaSalvar);
        }

        /// <summary>
        /// Turns each table row into a new business object with description, id, name, protection
        /// flag, timestamp and value. Only the cache getter calls it, to seed the cache.
        /// </summary>
        private List<ParametroDeSistemaBO> listaParametros()
        {
            IQueryable<ParametroDeSistemaBO> query = from parametro in Db.GetTable<ParametroDeSistema>()
                                                     select new ParametroDeSistemaBO()
                                                     {
                                                         Descricao = parametro.Descricao,
                                                         Id = parametro.Id,
                                                         Nome = parametro.Nome,
                                                         Protegido = parametro.Protegido,
                                                         TimeStamp = parametro.TimeStamp,
                                                         Valor = parametro.Valor
                                                     };
            return query.ToList();
        }


        /// <summary>
        /// Finds the row by Id and throws if it is absent. The adapter then copies the business
        /// object's values onto the tracked entity, and the business object's handler is subscribed
        /// to the entity's PropertyChanged. The change is submitted only when submitChanges is
        /// true, so callers can batch several saves and submit once themselves.
        /// </summary>
        public void SalvaParametro(ParametroDeSistemaBO parametro, bool submitChanges)
        {
            var entityRecuperada = from p in Db.GetTable<ParametroDeSistema>()
                                   where p.Id == parametro.Id
                                   select p;

            ParametroDeSistema entity = entityRecuperada.FirstOrDefault();

            if (entity == null)
                throw new Exception("Parâmetro de sistema não encontrado!");

            new ParametroDeSistemaAdapter().Adapta(parametro, entity);
            entity.PropertyChanged += parametro.BasicEntity_PropertyChanged;

            if (submitChanges)
                Db.SubmitChanges();
            // The cache is updated even when submitChanges is false. Readers then see the new
            // value before it is committed.
            cache.Atualiza(parametro);
        }

        /// <summary>
        /// Loads every row into a dictionary keyed by Nome, so each incoming parameter is matched
        /// by name rather than by Id. A name that is not in the table makes the indexer throw
        /// KeyNotFoundException.
        /// </summary>
        public void SalvaParametros(IEnumerable<ParametroDeSistemaBO> parametros)
        {
            var query = from p in Db.GetTable<ParametroDeSistema>()
                        select p;

            Dictionary<string, ParametroDeSistema> entitiesPorNome = query.ToDictionary(p => p.Nome);

            foreach (var parametro in parametros)
            {
                ParametroDeSistema entity = entitiesPorNome[parametro.Nome];

                if (entity == null)
                    throw new Exception("Parâmetro de sistema não encontrado!");

                new ParametroDeSistemaAdapter().Adapta(parametro, entity);
            }

            // A single SubmitChanges covers every adapted entity. Only after it does the second
            // loop touch the cache, so the cache is not updated if the submit throws.
            Db.SubmitChanges();

            // Enumerates parametros a second time, so the argument must yield the same objects on
            // each pass. Each object gets the entity's TimeStamp as it stands after the submit
            // before the cache is updated with it.
            foreach (var parametro in parametros)
            {
                ParametroDeSistema entity = entitiesPorNome[parametro.Nome];
                parametro.TimeStamp = entity.TimeStamp;
                cache.Atualiza(parametro);
            }
        }


        /// <summary>
        /// Throws when the name is not cached. Otherwise it sets Valor on the cached object itself
        /// and hands that object to SalvaParametro, which persists by Id.
        /// </summary>
        public void AtualizaParametro(string nome, string valor, bool submitChanges)
        {
            if (!cache.ParametrosPorNome.ContainsKey(nome))
                throw new Exception("Parametro de sistema não encontrado!");

            var parametro = cache.ParametrosPorNome[nome];
            parametro.Valor = valor;
            SalvaParametro(parametro, submitChanges);
        }

        /// <summary>
        /// Converts to text with Convert.ToString and delegates to the string overload.
        /// </summary>
        public void AtualizaParametro(string nome, int valor, bool submitChanges)
        {
            AtualizaParametro(nome, Convert.ToString(valor), submitChanges);
        }

        /// <summary>
        /// Convert.ToString on a decimal follows the current culture, so the decimal separator that
        /// is stored depends on the thread's culture.
        /// </summary>
        public void AtualizaParametro(string nome, decimal valor, bool submitChanges)
        {
            AtualizaParametro(nome, Convert.ToString(valor), submitChanges);
        }

        /// <summary>
        /// Stored with day first and two-digit day and month. The "/" in the custom format is
        /// replaced by the current culture's date separator.
        /// </summary>
        public void AtualizaParametro(string nome, DateTime valor, bool submitChanges)
        {
            AtualizaParametro(nome, valor.ToString("dd/MM/yyyy"), submitChanges);
        }

        /// <summary>
        /// An unknown name yields the Valor of a freshly constructed business object instead of
        /// throwing.
        /// </summary>
        public string ValorDeParametro(string nome)
        {
            var param = (ConsultaParametro(nome) ?? new ParametroDeSistemaBO());
            return param.Valor;
        }

        /// <summary>
        /// Same fallback as ValorDeParametro, with the value read through ValorAsInt.
        /// </summary>
        public int ValorDeParametroAsInt(string nome)
        {
            var param = (ConsultaParametro(nome) ?? new ParametroDeSistemaBO());
            return param.ValorAsInt;
        }

        /// <summary>
        /// Returns the same non-nullable ValorAsInt as ValorDeParametroAsInt, with the same
        /// fallback for an unknown name.
        /// </summary>
        public int ValorDeParametroAsNulableInt(string nome)
        {
            var param = (ConsultaParametro(nome) ?? new ParametroDeSistemaBO());
            return param.ValorAsInt;
        }

        /// <summary>
        /// Reads through ValorAsDecimal, with the empty-object fallback for an unknown name.
        /// </summary>
        public decimal ValorDeParametroAsDecimal(string nome)
        {
            var param = (ConsultaParametro(nome) ?? new ParametroDeSistemaBO());
            return param.ValorAsDecimal;
        }

        /// <summary>
        /// Reads through ValorAsDateTime, with the same fallback for an unknown name.
        /// </summary>
        public DateTime ValorDeParametroAsDateTime(string nome)
        {
            var param = (ConsultaParametro(nome) ?? new ParametroDeSistemaBO());
            return param.ValorAsDateTime;
        }

        /// <summary>
        /// Reads through ValorAsNullableDateTime, with the same fallback for an unknown name.
        /// </summary>
        public DateTime? ValorDeParametroAsNullableDateTime(string nome)
        {
            var param = (ConsultaParametro(nome) ?? new ParametroDeSistemaBO());
            return param.ValorAsNullableDateTime;
        }

        /// <summary>
        /// Reads through ValorAsBool, with the same fallback for an unknown name.
        /// </summary>
        public bool ValorDeParametroAsBool(string nome)
        {
            var param = (ConsultaParametro(nome) ?? new ParametroDeSistemaBO());
            return param.ValorAsBool;
        }
    }
}

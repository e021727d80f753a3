/*
 * Serves company records from a per-database in-memory cache, filters them by the current user's
 * authorization list, and writes changes back through LINQ to SQL before updating that cache. The
 * cache property builds the cache lazily with montaCache. montaCache loads every company with its
 * headquarters state and its addresses. When access control is switched on, it also loads the ids
 * of the users authorized for each company. Most reads filter the cached list in memory, while
 * ListaEmpresasComTalhoes and ExcluiEmpresa query the database. Database constraint errors are
 * turned into user-facing messages by matching constraint names in the exception text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Linq.SqlClient;

using Domain.bo;
using Domain.entity;
using Domain.interfaces;
using Domain.type;
using BusinessObjects.cache;
using Domain.view;

namespace BusinessObjects.repository
{
	public class EmpresaRepository : RepositoryBase, IEmpresaRepository
	{
		/// <summary>
		/// The cache is looked up by the connection's database name, so each database has its own.
		/// It is built in full on first access and then reused for as long as cacheContext.Empresas
		/// stays non-null.
		/// </summary>
		private EmpresaCache cache
        {
			get {
				CacheContext cacheContext = CacheProvider.RecuperaCache(Db.Connection.Database);
				if (cacheContext.Empresas == null) {
					cacheContext.Empresas = montaCache();
				}
				return cacheContext.Empresas;
			}
        }

		public EmpresaBO ConsultaEmpresa(int id)
		{
			var cache = this.cache.EmpresasPorId;
			var empresaEncontrada = cache.ContainsKey(id) ? cache[id] : null;
			if (empresaEncontrada == null) {
				return null;
			}
			// Returns null both for an unknown id and for a company whose authorization list
			// excludes the current user. An IdUsuario of 0 or less skips this check here, whereas
			// listaEmpresasPermitidas applies the list whenever it is non-null.
			if (empresaEncontrada.IdsUsuariosAutorizados != null && Db.IdUsuario > 0 && !empresaEncontrada.IdsUsuariosAutorizados.Contains(Db.IdUsuario)) {
				return null;
			}
			return empresaEncontrada;
		}

		public List<EmpresaBO> ListaEmpresas()
		{
			return listaEmpresasPermitidas();
		}

		public List<EmpresaBO> ListaEmpresas(List<int> ids)
		{
			// Ids that are unknown or not permitted to the current user are dropped silently
			// rather than reported.
			var query = 
				from empresa in listaEmpresasPermitidas()
				where ids.Contains(empresa.Id)
				select empresa;

			return query.ToList();
		}

		public List<EmpresaBO> ListaEmpresasDistintas(List<int> ids)
		{
			var query = 
				from empresa in listaEmpresasPermitidas()
				where ids.Contains(empresa.Id)
				select empresa;

			var empresasComCpnfDistinto = query.ToList();
			// Keeps the first company seen for each CnpjCpf, so two ids sharing one document yield
			// a single entry. The key is the stored CnpjCpf text, so differently formatted values
			// count as distinct.
			var listaDistinta = new Dictionary<string, EmpresaBO>();
			foreach (var empresa in empresasComCpnfDistinto) {
				if (!listaDistinta.ContainsKey(empresa.CnpjCpf)) {
					listaDistinta.Add(empresa.CnpjCpf, empresa);
				}
			}

			return listaDistinta.Values.ToList();
		}

		public List<EmpresaBO> ListaEmpresasComTalhoes()
		{
			// The inner joins to farms and plots repeat a company once per plot, so Distinct
			// collapses them before montaEmpresas. This reads the database, not the cache, and
			// applies no user permission filter.
			var query =
				from empresa in Db.Empresas
				join fazenda in Db.Fazendas on empresa.Id equals fazenda.IdEmpresa
				join talhao in Db.GetTable<Talhao>() on fazenda.Id equals talhao.IdFazenda
				select empresa;

			return montaEmpresas(query.Distinct());
		}

		public List<EmpresaBO> ListaEmpresasPeloCnpjCpf(string cnpjCpf)
		{
			if (cnpjCpf == null)
				return new List<EmpresaBO>();

			// Strips dots, dashes, slashes and spaces so the input compares with
			// CnpjApenasNumeros; for example, "123.456.789-00" becomes "12345678900".
			cnpjCpf = cnpjCpf.Replace(".", "").Replace("-", "").Replace("/", "").Replace(" ", "");
			
			// An all-zero 14-digit or 11-digit value returns an empty list instead of matching
			// companies stored with that value. Note that this search reads the whole cache, with
			// no permission filter.
			if (cnpjCpf == "00000000000000" || cnpjCpf == "00000000000")
				return new List<EmpresaBO>();

			var query =
				from empresa in this.cache.Empresas
				where empresa.CnpjApenasNumeros == cnpjCpf
				select empresa;

			return query.ToList();
		}

		public List<EmpresaBO> ListaEmpresasAtivas()
		{
			var query =
				from empresa in listaEmpresasPermitidas()
				where empresa.Ativa
				orderby empresa.Nome
				select empresa;

			return query.ToList();
		}

		public List<int> ListaIdsDasEmpresasPermitidas()
		{
			return listaEmpresasPermitidas().Select(e => e.Id).ToList();
		}

		public void SalvaEmpresa(EmpresaBO empresa)
		{
			// The order matters. salvaEmpresa assigns the new Id before salvaEnderecos uses it as
			// IdEmpresa, and the cache is updated only after both submits succeed. If the address
			// save throws, the company row is already committed but the cache is left unchanged.
			salvaEmpresa(empresa);
			salvaEnderecos(empresa);
			this.cache.Atualiza(empresa);
		}

		public void ExcluiEmpresa(int id)
		{
			try {
				Empresa empresaEncontrada = Db.Empresas.Cast<Empresa>().Where(e => e.Id == id).FirstOrDefault();

				if (empresaEncontrada == null)
					throw new Exception("Empresa não encontrada!");

				Db.GetTable<Empresa>().DeleteOnSubmit(empresaEncontrada);
				Db.SubmitChanges();

				this.cache.Exclui(id);
			} catch (Exception e) {
				// A foreign key violation on delete is reported as the company having history. The
				// not-found message contains no "_FK", so it is rethrown as is. The cache entry is
				// removed only after the delete has committed.
				if (e.Message.ToUpper().Contains("_FK")) {
					throw new Exception("Empresa possui histórico!");
				}
				throw;
			}
		}

		public bool CnpjCpfExiste(EmpresaBO empresa)
		{
			// Compares the stored CnpjCpf text against the cache, excluding the company's own Id.
			// A new company has Id 0, so it is checked against every cached company.
			var query = from e in this.cache.Empresas where e.CnpjCpf == empresa.CnpjCpf && e.Id != empresa.Id select e;
			return query.Any();
		}

		//--------------------------------------------------------------------------------------------------

		private List<EmpresaBO> montaEmpresas(IQueryable<Empresa> queryBase)
		{
			// The group join followed by DefaultIfEmpty acts as a left join. A company with no row
			// in the headquarters state view still appears, with SiglaDoEstado null, and a company
			// with several rows appears once per row.
			var query =
				from empresa in queryBase
                join estado in Db.GetTable<EstadoSedeDeEmpresaView>() on empresa.Id equals estado.IdEmpresa into estados
				select new {
					empresa,
					estados
				};
            var resultado =
                from e in query
                from s in e.estados.DefaultIfEmpty()
                select new EmpresaBO {
                    Ativa                               = e.empresa.Ativa,
                    Natureza							= e.empresa.Natureza,
                    AtividadePrincipal					= e.empresa.AtividadePrincipal,
					CnpjCpf                             = e.empresa.CnpjCpf,
					Email								= e.empresa.Email,
					Id                                  = e.empresa.Id,
                    IdNaturezaTributacaoMunicipal 	    = e.empresa.IdNaturezaTributacaoMunicipal,
					IdRegimeTributacaoMunicipal 	    = e.empresa.IdRegimeTributacaoMunicipal,
					IncentivadorCultural			    = e.empresa.IncentivadorCultural,
					MunicipioNFe                        = e.empresa.MunicipioNFe,
					Nome                                = e.empresa.Nome,
					NumeroCertificadoNFSe			    = e.empresa.NumeroCertificadoNFSe,
					OptanteSimplesNacional			    = e.empresa.OptanteSimplesNacional,
					RazaoSocial                         = e.empresa.RazaoSocial, 
					SerieNFServicos						= e.empresa.SerieNFServicos,
					SiglaDoEstado                       = s == null ? null : s.SiglaDoEstado ,
					Telefone							= e.empresa.Telefone, 
					TimeStamp                           = e.empresa.TimeStamp,
					Logotipo                            = e.empresa.Logotipo
                };

			return resultado.ToList();
		}

		private List<EmpresaBO.Endereco> montaEnderecos(IQueryable<EnderecoDeEmpresa> queryBase)
		{
			// The inner joins to Municipio and then UnidadeDaFederacao drop any address whose
			// municipality or state row is missing. NomeDoMunicipioESiglaDoEstado joins the two
			// names, for example "Campinas - SP".
			var query =
				from endereco in queryBase
				join municipio in Db.GetTable<Municipio>() on endereco.IdMunicipio equals municipio.Id
				select new {
					endereco,
					municipio
				};
			var q2 =
				from h in query
				join unidadeDaFederacao in Db.GetTable<UnidadeDaFederacao>() on h.municipio.IdEstado equals unidadeDaFederacao.Id
				select new EmpresaBO.Endereco {
					Bairro = h.endereco.Bairro,
					Cep = h.endereco.Cep, 
					CodigoIbgeDoMunicipio = h.municipio.CodigoIBGE,
					Complemento = h.endereco.Complemento,
					Id = h.endereco.Id,
					IdEmpresa = h.endereco.IdEmpresa,
					IdMunicipio = h.endereco.IdMunicipio,
					InscricaoEstadual = h.endereco.InscricaoEstadual,
					IsCobranca = h.endereco.IsCobranca,
					IsCorrespondencia = h.endereco.IsCorrespondencia,
					IsEntrega = h.endereco.IsEntrega,
					IsFaturamento = h.endereco.IsFaturamento,
					IsSede = h.endereco.IsSede,
					Logradouro = h.endereco.Logradouro,
					NomeDoMunicipio = h.municipio.Nome,
					NomeDoMunicipioESiglaDoEstado = h.municipio.Nome + " - " + unidadeDaFederacao.Sigla,
					Numero = h.endereco.Numero,
					Roteiro = h.endereco.Roteiro,
					SiglaDoEstado = unidadeDaFederacao.Sigla,
					TimeStamp = h.endereco.TimeStamp
				};

			return q2.ToList();
		}

		private EmpresaCache montaCache()
		{
			var queryEmpresas = Db.GetTable<Empresa>().OrderBy(empresa => empresa.RazaoSocial);
			var empresas = montaEmpresas(queryEmpresas);

			var queryEnderecos = Db.GetTable<EnderecoDeEmpresa>().OrderBy(endereco => endereco.Id);
			// Addresses are grouped by company id so that each company picks up its own addresses
			// in Id order. Every company gets a fresh list even when it has no addresses.
			var enderecos = montaEnderecos(queryEnderecos).ToLookup(e => e.IdEmpresa);

			foreach (var empresa in empresas) {
				empresa.Enderecos = new ExtendedBindingList<EmpresaBO.Endereco>();

				if (enderecos.Contains(empresa.Id)) {
					var enderecosDaEmpresa = enderecos[empresa.Id].ToList();
					empresa.Enderecos.Add(enderecosDaEmpresa);
				}
			}

			// When this parameter is off, IdsUsuariosAutorizados stays null, meaning the company
			// is unrestricted. When it is on, a company with no permission rows gets an empty list
			// from the lookup, so listaEmpresasPermitidas hides it from every user.
			var controlarAcesso = (new ParametroDeSistemaRepository()).ValorDeParametroAsBool("CONTROLAR_ACESSO_POR_EMPRESA");
			if (controlarAcesso) {
				var queryPermissoes =
					from p in Db.GetTable<PermissaoDeAcessoAEmpresa>()
					select p;
				var permissoesDeAcesso = queryPermissoes.ToLookup(p => p.IdEmpresa);

				foreach (var empresa in empresas) {
					empresa.IdsUsuariosAutorizados = permissoesDeAcesso[empresa.Id].Select(p => p.IdUsuario).ToList();
				}
			}

			return new EmpresaCache(empresas);
		}

		private List<EmpresaBO> listaEmpresasPermitidas()
		{
            // A null list makes a company visible to everyone. Otherwise the current Db.IdUsuario
            // must appear in the list.
            return cache.Empresas
                .Where(empresa => empresa.IdsUsuariosAutorizados == null || empresa.IdsUsuariosAutorizados.Contains(Db.IdUsuario))
                .ToList();
		}

		private void salvaEmpresa(EmpresaBO empresa)
        {
            try {
                Empresa empresaEntity;
                // Id 0 marks a new record. SubmitChanges runs right away so the database-generated
                // Id and TimeStamp can be copied back into the business object.
                if (empresa.Id == 0) {
                    // É nova
                    empresaEntity = new Empresa();
                    new Domain.adapter.EmpresaAdapter().Adapta(empresa, empresaEntity);
                    Db.GetTable<Empresa>().InsertOnSubmit(empresaEntity);
                    Db.SubmitChanges();
                    empresa.Id = empresaEntity.Id;
                    empresa.TimeStamp = empresaEntity.TimeStamp;
                } else {
                    // É alteração
                    empresaEntity = Db.GetTable<Empresa>().Cast<Empresa>().Where(e => e.Id == empresa.Id).FirstOrDefault();
                    if (empresaEntity == null)
                        throw new Exception("Empresa não encontrada!");
                    new Domain.adapter.EmpresaAdapter().Adapta(empresa, empresaEntity);
                    Db.SubmitChanges();
                    empresa.TimeStamp = empresaEntity.TimeStamp;
                }
            } catch (Exception e) {
                // Constraint names in the uppercased exception message select the user-facing
                // text. Any other error is rethrown unchanged.
                if (e.Message.ToUpper().Contains("EMPRESA_UK01")) {
                    throw new Exception("Empresa já cadastrada!");
                } else if (e.Message.ToUpper().Contains("EMPRESA_FK02")) {
					throw new Exception("Natureza de tributação municipal não cadastrada!");
                } else if (e.Message.ToUpper().Contains("EMPRESA_FK03")) {
					throw new Exception("Regime de tributação municipal não cadastrado!");
                }
                throw;
            }
        }

		private void salvaEnderecos(EmpresaBO empresa)
		{
			try {
				// Existing address rows are keyed by Id. Each row matched by an incoming address
				// is removed from the dictionary, so whatever remains at the end is absent from
				// empresa.Enderecos and gets deleted.
				var enderecosDaEmpresaEntity =
					(from i in Db.EnderecosDeEmpresas where i.IdEmpresa == empresa.Id select i).
					ToDictionary(i => i.Id);
				foreach (var endereco in empresa.Enderecos) {
					if (enderecosDaEmpresaEntity.ContainsKey(endereco.Id)) {
						// É alteração
						endereco.EnderecoEntity = enderecosDaEmpresaEntity[endereco.Id];
						enderecosDaEmpresaEntity.Remove(endereco.Id); // Este endereco foi prestigiado, não deve ser excluído.
						new Domain.adapter.EmpresaAdapter().Adapta(endereco, endereco.EnderecoEntity, empresa.Id);
					} else {
						// É novo
						endereco.EnderecoEntity = new EnderecoDeEmpresa();
						new Domain.adapter.EmpresaAdapter().Adapta(endereco, endereco.EnderecoEntity, empresa.Id);
						Db.GetTable<EnderecoDeEmpresa>().InsertOnSubmit(endereco.EnderecoEntity);
					}
				}
				if (enderecosDaEmpresaEntity.Any()) {
					Db.GetTable<EnderecoDeEmpresa>().DeleteAllOnSubmit(enderecosDaEmpresaEntity.Values);
				}
				// One SubmitChanges commits the inserts, updates and deletes together.
				Db.SubmitChanges();
				// Atualiza o Id e o TimeStamp
				foreach (var endereco in empresa.Enderecos) {
					// Only after the submit do newly inserted rows carry their generated Id and
					// TimeStamp, which are copied back so that later saves match them as updates.
					endereco.Id = endereco.EnderecoEntity.Id;
					endereco.TimeStamp = endereco.EnderecoEntity.TimeStamp;
				}
			} catch (Exception e) {
				// Constraint violations on the address table are mapped to messages about a
				// missing company or a missing municipality. Other errors are rethrown.
				if (e.Message.ToUpper().Contains("ENDERECODEEMPRESA_FK01")) {
					throw new Exception("Empresa não encontrada!");
				} else if (e.Message.ToUpper().Contains("ENDERECODEEMPRESA_FK03")) {
					throw new Exception("Município não encontrado!");
				}
				throw;
			}
		}
	}
}

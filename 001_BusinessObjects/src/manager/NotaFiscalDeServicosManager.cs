/*
 * Loads notas fiscais de serviços with their items, revenues and taxes, and saves them back. Each
 * child collection comes from its own DAO or repository class. The listing methods first get the
 * notas, then fetch each child collection in one call for all ids and group it by IdNota, so every
 * nota gets a collection and never null. Saving writes the nota before its children, because the
 * children are stored under nota.Id. The nota and RPS numbers come from a ControleNotasFiscais
 * record kept per company and series.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using BusinessObjects.dao;
using Domain.entity;
using BusinessObjects.repository;
using Domain.dto;
using Domain.type;

namespace BusinessObjects.manager
{
	public class NotaFiscalDeServicosManager
	{
        /// <summary>
        /// Passes the DAO's summary list through unchanged.
        /// </summary>
        public List<ResumoDeNotasFiscaisDeServicosDTO> ListaResumo()
        {
            var notaDAO = new NotaFiscalDeServicosDAO();
            return notaDAO.ListaResumo();
        }

        /// <summary>
        /// The child queries use the ids of the notas that the month filter returned. For example,
        /// if notas 5 and 7 come back and only nota 5 has items, nota 7 gets an empty BindingList.
        /// </summary>
        public List<NotaFiscalDeServicos> Lista(int idEmpresa, int ano, int mes)
        {
            var notaDAO = new NotaFiscalDeServicosDAO();
            var notaRepository = new NotaFiscalDeServicosRepository();
            var itemDAO = new ItemDeNotaFiscalDeServicosDAO();
            var impostoDAO = new ImpostoSobreNotaFiscalDAO();
            var listaNotas = notaDAO.Lista(idEmpresa, ano, mes);

            var idsNotas = listaNotas.Select(nota => nota.Id).ToList();
            // ToLookup groups the rows by IdNota, so each nota takes its own group in one pass
            // instead of scanning the whole list.
            var listaItens = itemDAO.Lista(idsNotas).ToLookup(item => item.IdNota);
            var listaReceitas = notaRepository.ListaReceitas(idsNotas).ToLookup(receita => receita.IdNota);
            // The "Serviços" tag limits the query to taxes of service notas. SalvaNota and
            // SalvaRPS write taxes under the same literal, so both sides have to keep the same
            // text.
            var listaImpostos = impostoDAO.Lista("Serviços", idsNotas).ToLookup(imposto => imposto.IdNota);

            foreach(var notaFiscal in listaNotas)
            {
                // When an id has no rows, a new empty collection is created for that nota, so
                // later code can bind to it or add to it without a null check.
                notaFiscal.Itens = listaItens.Contains(notaFiscal.Id) ? new BindingList<ItemDeNotaFiscalDeServicosEntity>(listaItens[notaFiscal.Id].ToList()) : new BindingList<ItemDeNotaFiscalDeServicosEntity>();
                notaFiscal.Receitas = listaReceitas.Contains(notaFiscal.Id) ? new ExtendedBindingList<NotaFiscalDeServicos.Receita>(listaReceitas[notaFiscal.Id].ToList()) : new ExtendedBindingList<NotaFiscalDeServicos.Receita>();
                notaFiscal.Impostos = listaImpostos.Contains(notaFiscal.Id) ? new BindingList<ImpostoSobreNotaFiscal>(listaImpostos[notaFiscal.Id].ToList()) : new BindingList<ImpostoSobreNotaFiscal>();
            }


            return listaNotas;
        }

		/// <summary>
		/// The child queries use the caller's ids as given. An id with no matching nota only gives
		/// a lookup group that no nota reads.
		/// </summary>
		public List<Domain.entity.NotaFiscalDeServicos> Lista(List<int> idsNotas)
		{
			var notaDAO = new NotaFiscalDeServicosDAO();
			var notaRepository = new NotaFiscalDeServicosRepository();
            var itemDAO = new ItemDeNotaFiscalDeServicosDAO();
            var impostoDAO = new ImpostoSobreNotaFiscalDAO();
            var listaNotas = notaDAO.Lista(idsNotas);

            var listaItens = itemDAO.Lista(idsNotas).ToLookup(item => item.IdNota);
            var listaReceitas = notaRepository.ListaReceitas(idsNotas).ToLookup(receita => receita.IdNota);
            var listaImpostos = impostoDAO.Lista("Serviços", idsNotas).ToLookup(imposto => imposto.IdNota);

            foreach (var notaFiscal in listaNotas)
            {
                notaFiscal.Itens = listaItens.Contains(notaFiscal.Id) ? new BindingList<ItemDeNotaFiscalDeServicosEntity>(listaItens[notaFiscal.Id].ToList()) : new BindingList<ItemDeNotaFiscalDeServicosEntity>();
                notaFiscal.Receitas = listaReceitas.Contains(notaFiscal.Id) ? new ExtendedBindingList<NotaFiscalDeServicos.Receita>(listaReceitas[notaFiscal.Id].ToList()) : new ExtendedBindingList<NotaFiscalDeServicos.Receita>();
                notaFiscal.Impostos = listaImpostos.Contains(notaFiscal.Id) ? new BindingList<ImpostoSobreNotaFiscal>(listaImpostos[notaFiscal.Id].ToList()) : new BindingList<ImpostoSobreNotaFiscal>();
            }


			return listaNotas;
		}

        /// <summary>
        /// Finds the ids of the notas linked to the given faturas, then loads them the same way as
        /// the listing by ids.
        /// </summary>
        public List<NotaFiscalDeServicos> ListaNotasVinculadasAFaturas(IEnumerable<int> idsFaturas)
        {
            var notaDAO = new NotaFiscalDeServicosDAO();
            var notaRepository = new NotaFiscalDeServicosRepository();
            var itemDAO = new ItemDeNotaFiscalDeServicosDAO();
            var impostoDAO = new ImpostoSobreNotaFiscalDAO();

            var idsNotas = notaDAO.ListaIdsDeNotasVinculadasAFaturas(idsFaturas);
            // With no linked notas, the method returns a new empty list without running the nota,
            // item, revenue or tax queries.
            if (!idsNotas.Any())
                return new List<NotaFiscalDeServicos>();

            var listaNotas = notaDAO.Lista(idsNotas);

            var listaItens = itemDAO.Lista(idsNotas).ToLookup(item => item.IdNota);
            var listaReceitas = notaRepository.ListaReceitas(idsNotas).ToLookup(receita => receita.IdNota);
            var listaImpostos = impostoDAO.Lista("Serviços", idsNotas).ToLookup(imposto => imposto.IdNota);

            foreach (var notaFiscal in listaNotas)
            {
                notaFiscal.Itens = listaItens.Contains(notaFiscal.Id) ? new BindingList<ItemDeNotaFiscalDeServicosEntity>(listaItens[notaFiscal.Id].ToList()) : new BindingList<ItemDeNotaFiscalDeServicosEntity>();
                notaFiscal.Receitas = listaReceitas.Contains(notaFiscal.Id) ? new ExtendedBindingList<NotaFiscalDeServicos.Receita>(listaReceitas[notaFiscal.Id].ToList()) : new ExtendedBindingList<NotaFiscalDeServicos.Receita>();
                notaFiscal.Impostos = listaImpostos.Contains(notaFiscal.Id) ? new BindingList<ImpostoSobreNotaFiscal>(listaImpostos[notaFiscal.Id].ToList()) : new BindingList<ImpostoSobreNotaFiscal>();
            }

            return listaNotas;
        }

        /// <summary>
        /// Items and revenues are queried with idNota and taxes with nota.Id. These are the same
        /// value once the nota has loaded.
        /// </summary>
        public NotaFiscalDeServicos Consulta(int idNota)
        {
            var notaDAO = new NotaFiscalDeServicosDAO();
            var notaRepository = new NotaFiscalDeServicosRepository();
            var itemDAO = new ItemDeNotaFiscalDeServicosDAO();
            var impostoDAO = new ImpostoSobreNotaFiscalDAO();

            var nota = notaDAO.Consulta(idNota);

            var listaItens = itemDAO.Lista(idNota);
            var listaReceitas = notaRepository.ListaReceitas(idNota);
            var listaImpostos = impostoDAO.Lista("Serviços", nota.Id);

            nota.Itens = new BindingList<ItemDeNotaFiscalDeServicosEntity>(listaItens);
            nota.Receitas = new ExtendedBindingList<NotaFiscalDeServicos.Receita>(listaReceitas);
            nota.Impostos = new BindingList<ImpostoSobreNotaFiscal>(listaImpostos);

            return nota;
        }

        /// <summary>
        /// Unlike the lookup by id, a verification code that matches no nota ends in an Exception
        /// with a message before any child query runs.
        /// </summary>
        public NotaFiscalDeServicos Consulta(string codigoDeVerificacao)
        {
            var notaDAO = new NotaFiscalDeServicosDAO();
            var notaRepository = new NotaFiscalDeServicosRepository();
            var itemDAO = new ItemDeNotaFiscalDeServicosDAO();
            var impostoDAO = new ImpostoSobreNotaFiscalDAO();

            var nota = notaDAO.Consulta(codigoDeVerificacao);
            if(nota == null) {
                throw new Exception("Nota não encontrada!");
            }
            var listaItens = itemDAO.Lista(nota.Id);
            var listaReceitas = notaRepository.ListaReceitas(nota.Id);
            var listaImpostos = impostoDAO.Lista("Serviços", nota.Id);

            nota.Itens = new BindingList<ItemDeNotaFiscalDeServicosEntity>(listaItens);
            nota.Receitas = new ExtendedBindingList<NotaFiscalDeServicos.Receita>(listaReceitas);
            nota.Impostos = new BindingList<ImpostoSobreNotaFiscal>(listaImpostos);

            return nota;
        }

		/// <summary>
		/// Each call takes the next nota number, even if the nota already has one. For example, a
		/// control at 41 gives the nota 42 and is saved back as 42. A series with no control record
		/// starts at zero, so its first nota is 1.
		/// </summary>
		public Domain.entity.NotaFiscalDeServicos SalvaNota(Domain.entity.NotaFiscalDeServicos nota)
		{
			var notaDAO = new NotaFiscalDeServicosDAO();
			var notaRepository = new NotaFiscalDeServicosRepository();
			var itemDAO = new ItemDeNotaFiscalDeServicosDAO();
			var impostoDAO = new ImpostoSobreNotaFiscalDAO();
            var controleDAO = new ControleNotasFiscaisDAO();

            var controle = controleDAO.Consulta(nota.IdEmpresa, "Serviços", nota.Serie);
            if(controle == null) {
                controle = new ControleNotasFiscais {
                    IdEmpresa = nota.IdEmpresa,
                    Serie = nota.Serie,
                    TipoDeNota = "Serviços",
                    NumeroDaUltimaNota = 0,
                    NumeroDoUltimoRPS = 0
                };
            }
            controle.NumeroDaUltimaNota += 1;
            nota.NumeroDaNota = controle.NumeroDaUltimaNota;
            // The incremented control record is saved before the nota and its children.
            DAO<ControleNotasFiscais>.Save(controle);

			// The nota is saved first so that nota.Id is available to the item, tax and revenue
			// saves that follow.
			notaDAO.Salva(nota);
			itemDAO.Salva(nota.Itens, nota.Id);
			// Items in ItensExcluidos are deleted after the items still in the list are saved.
			itemDAO.Exclui(nota.ItensExcluidos);
            impostoDAO.Salva(nota.Impostos, "Serviços", nota.Id);
			notaRepository.SalvaReceitas(nota.Receitas, nota.Id);

			return nota;
		}

        /// <summary>
        /// An RPS number is given only when NumeroDoRPS is null, so saving an RPS again keeps its
        /// number. It uses the NumeroDoUltimoRPS counter on the same control record and leaves the
        /// nota counter alone. For example, a last RPS of 9 gives this one 10.
        /// </summary>
        public Domain.entity.NotaFiscalDeServicos SalvaRPS(Domain.entity.NotaFiscalDeServicos nota)
        {
            var notaDAO = new NotaFiscalDeServicosDAO();
            var notaRepository = new NotaFiscalDeServicosRepository();
            var itemDAO = new ItemDeNotaFiscalDeServicosDAO();
            var impostoDAO = new ImpostoSobreNotaFiscalDAO();
            var controleDAO = new ControleNotasFiscaisDAO();

            if (nota.NumeroDoRPS == null)
            {
                var controle = controleDAO.Consulta(nota.IdEmpresa, "Serviços", nota.Serie);
                if (controle == null)
                {
                    controle = new ControleNotasFiscais
                    {
                        IdEmpresa = nota.IdEmpresa,
                        Serie = nota.Serie,
                        TipoDeNota = "Serviços",
                        NumeroDaUltimaNota = 0,
                        NumeroDoUltimoRPS = 0
                    };
                }
                controle.NumeroDoUltimoRPS += 1;
                nota.NumeroDoRPS = controle.NumeroDoUltimoRPS;
                DAO<ControleNotasFiscais>.Save(controle);
            }

            notaDAO.Salva(nota);
            itemDAO.Salva(nota.Itens, nota.Id);
            itemDAO.Exclui(nota.ItensExcluidos);
            impostoDAO.Salva(nota.Impostos, "Serviços", nota.Id);
            notaRepository.SalvaReceitas(nota.Receitas, nota.Id);

            return nota;
        }

        /// <summary>
        /// Deletes the accounting entries tied to this nota under both the revenue tag and the tax
        /// tag. It then stamps today's date as the cancellation date and returns what the nota
        /// DAO's Salva gives back.
        /// </summary>
        public Domain.entity.NotaFiscalDeServicos CancelaNota(Domain.entity.NotaFiscalDeServicos nota)
		{
            var lancamentoContabilDao = new LancamentoContabilRepository();

            lancamentoContabilDao.Exclui("NotaFiscalDeServicosReceita", nota.Id);
            lancamentoContabilDao.Exclui("NotaFiscalDeServicosImpostos", nota.Id);

			nota.DataDoCancelamento = DateTime.Today;
			var notaDAO = new NotaFiscalDeServicosDAO();
			return notaDAO.Salva(nota);
		}

    }
}

/*
 * Manages RPS lots for a company and keeps the lot number in step with the company's
 * service-invoice control record, which is read by company id, the "Serviços" kind and the
 * company's service series. CriaLote proposes the next number without advancing the control.
 * RegistraEnvio later writes that number into the control, saves the lot and links its notes to
 * it. Consulta rebuilds a lot with its notes and each note's items, revenues and taxes. Atualiza
 * saves the lot, and saves its notes too when the lot's Situacao is 4.
 */
using System;
using System.Collections.Generic;
using Domain.bo;
using Domain.entity;
using Domain.type;
using BusinessObjects.dao;
using BusinessObjects.repository;
using System.Linq;
using System.ComponentModel;

namespace BusinessObjects.manager
{
    public class LoteDeRPSManager
    {

        /// <summary>
        /// Reads the control record without changing it. It throws if the company or its control
        /// record is missing.
        /// </summary>
        public int ConsultaNumeroDoUltimoLote(int idEmpresa)
        {
            EmpresaBO empresa = new EmpresaRepository().ConsultaEmpresa(idEmpresa);
            if (empresa == null)
            {
                throw new Exception("Empresa não cadastrada!");
            }
            // The control is found by company, the fixed kind "Serviços" and the company's service
            // series, so a company with no row for that series fails here.
            ControleNotasFiscais controle = new ControleNotasFiscaisDAO().Consulta(idEmpresa, "Serviços", empresa.SerieNFServicos);
            if (controle == null)
            {
                throw new Exception("Falha ao recuperar o controle de notas fiscais da empresa!");
            }
            return controle.NumeroDoUltimoLoteDeRPS;
        }

        public LoteDeRPS CriaLote(int idEmpresa)
        {
            EmpresaBO empresa = new EmpresaRepository().ConsultaEmpresa(idEmpresa);
            if (empresa == null)
            {
                throw new Exception("Empresa não cadastrada!");
            }
            ControleNotasFiscais controle = new ControleNotasFiscaisDAO().Consulta(idEmpresa, "Serviços", empresa.SerieNFServicos);
            if (controle == null)
            {
                throw new Exception("Falha ao recuperar o controle de notas fiscais da empresa!");
            }
            LoteDeRPS lote = new LoteDeRPS();
            // The new number is one past the last recorded lot. For example, a last lot of 41
            // gives 42. The control counter stays at 41 until RegistraEnvio stores 42, so two
            // calls before a send both propose 42.
            lote.NumeroDoLote = controle.NumeroDoUltimoLoteDeRPS  + 1;
            lote.IdEmpresa = idEmpresa;
            lote.NomeDaEmpresa = empresa.Nome;
            lote = DAO<LoteDeRPS>.Save(lote);
            // The control is saved with its counter unchanged; only RegistraEnvio advances
            // NumeroDoUltimoLoteDeRPS.
            DAO<ControleNotasFiscais>.Save(controle);

            return lote;
        }

        public LoteDeRPS Consulta(int idLote)
        {
            LoteDeRPS lote = new LoteDeRPSDAO().Consulta(idLote);
            if (lote == null) 
            {
                return null;
            }

            // Replaces whatever Notas the loaded lot held with the notes whose lot id matches.
            lote.Notas = new BindingList<NotaFiscalDeServicos>(new NotaFiscalDeServicosDAO().Lista(lote.Id));

            List<int> idsNotas = lote.Notas.Select(nota => nota.Id).ToList();

            // Items, revenues and taxes are each fetched in one query for all note ids and grouped
            // by IdNota, instead of one query per note.
            var lookupItens = new ItemDeNotaFiscalDeServicosDAO().Lista(idsNotas).ToLookup(item => item.IdNota);
            var lookupReceitas = new NotaFiscalDeServicosRepository().ListaReceitas(idsNotas).ToLookup(receita => receita.IdNota);
            var lookupImpostos = new ImpostoSobreNotaFiscalDAO().Lista("Serviços", idsNotas).ToLookup(imposto => imposto.IdNota);

            foreach (var nota in lote.Notas)
            {
                // A note with no grouped rows gets an empty list rather than null. For example, if
                // items exist only for note 10, then note 11 gets an empty Itens.
                nota.Itens = lookupItens.Contains(nota.Id) ? new BindingList<ItemDeNotaFiscalDeServicosEntity>(lookupItens[nota.Id].ToList()) : new BindingList<ItemDeNotaFiscalDeServicosEntity>();
                nota.Receitas = lookupReceitas.Contains(nota.Id) ? new ExtendedBindingList<NotaFiscalDeServicos.Receita>(lookupReceitas[nota.Id].ToList()) : new ExtendedBindingList<NotaFiscalDeServicos.Receita>();
                nota.Impostos = lookupImpostos.Contains(nota.Id) ? new BindingList<ImpostoSobreNotaFiscal>(lookupImpostos[nota.Id].ToList()) : new BindingList<ImpostoSobreNotaFiscal>();
            }

            return lote;
        }

        public LoteDeRPS RegistraEnvio(LoteDeRPS lote)
        {
            EmpresaBO empresa = new EmpresaRepository().ConsultaEmpresa(lote.IdEmpresa);
            if (empresa == null)
            {
                throw new Exception("Empresa não cadastrada!");
            }
            ControleNotasFiscais controle = new ControleNotasFiscaisDAO().Consulta(empresa.Id, "Serviços", empresa.SerieNFServicos);
            if (controle == null)
            {
                throw new Exception("Falha ao recuperar o controle de notas fiscais da empresa!");
            }
            // The control counter takes the lot's own number, not last plus one. It is saved
            // before the lot, so the counter moves even if saving the lot later fails.
            controle.NumeroDoUltimoLoteDeRPS = lote.NumeroDoLote;
            DAO<ControleNotasFiscais>.Save(controle);

            lote = new LoteDeRPSDAO().Salva(lote);

            // Uses the lot returned by Salva, so each note is stamped with that lot's Id before
            // all notes are saved in one call.
            foreach (NotaFiscalDeServicos nota in lote.Notas)
            {
                nota.IdLoteDeRPS = lote.Id;
            }

            new NotaFiscalDeServicosDAO().Salva(lote.Notas.ToList());
            
            return lote;
        }

        public void Atualiza(LoteDeRPS lote)
        {
            new LoteDeRPSDAO().Salva(lote);
            // The notes are persisted only when Situacao equals 4; any other state saves the lot
            // record alone.
            if (lote.Situacao != 4)
            {
                return;
            }
            
            new NotaFiscalDeServicosDAO().Salva(lote.Notas.ToList());
        }
    }
}
